/// <summary>
/// Asks for the random character list. Nothing is stored, and the body is empty.
/// </summary>
public class RandomCharaListGetRequest : RequestPacket
{
    public RandomCharaListGetRequest()
    {
    }

    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_RANDOM_CHAR_LOAD;
        }
    }

    public void WriteRequestBody(BinaryOutputStream request)
    {
    }
}
