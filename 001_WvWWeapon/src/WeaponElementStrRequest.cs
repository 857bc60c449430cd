/// <summary>
/// Builds the weapon element str request. It sends the weapon uid as a 64-bit value, then the
/// inserted item number as an int.
/// </summary>
public class WeaponElementStrRequest : RequestPacket
{
    public long wepon_uid;
    public int insitem_no;
    public WeaponElementStrRequest(long w_uid, int in_no)
    {
        wepon_uid = w_uid;
        insitem_no = in_no;
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_WEAPON_ELEMENT_STR;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteLongLong(wepon_uid);
        request.WriteInt(insitem_no);
    }
}
