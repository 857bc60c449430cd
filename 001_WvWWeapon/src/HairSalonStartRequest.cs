/// <summary>
/// Starts a hair salon session. The request has no fields and an empty body.
/// </summary>
public class HairSalonStartRequest : RequestPacket  {

    public HairSalonStartRequest() 
    {
        
    }

    public PacketType packetType {
        get {
            return PacketType.PACKET_TYPE_HAIR_SALON_START;
        }
    }

    public void WriteRequestBody(BinaryOutputStream request) {
    }
}
