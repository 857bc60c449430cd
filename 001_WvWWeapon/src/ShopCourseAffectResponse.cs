/*
 * Reads one 32-bit result code from the reply and casts it to ServerApiResult.
 */
using UnityEngine;

public class ShopCourseAffectResponse : ResponsePacket
{
    public ServerApiResult result;

    public ShopCourseAffectResponse()
    {
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();
        return true;
    }
}
