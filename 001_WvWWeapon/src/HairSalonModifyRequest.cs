/// <summary>
/// Builds the hair salon change request from the chosen hair style, hair color, skin color, face
/// type and whether a makeup stone is used. The body mixes byte, short and bool fields in a fixed
/// order that the receiver reads by position.
/// </summary>
public class HairSalonModifyRequest : RequestPacket  {

	private byte hair_type;
	private byte color_type;
    private byte skin_color_type;
    private short face_type;
    private bool  use_makeup_stone;
	private ushort new_hair_type;

    public HairSalonModifyRequest(ushort new_hair_type, byte new_color_type, byte skin_color_type, short face_type, bool use_makeup_stone)
    {
		// hair_type is always sent as 1. The chosen style itself travels in new_hair_type.
		this.hair_type = 1;

		this.color_type = new_color_type;
        this.skin_color_type    = skin_color_type;
        this.face_type  = face_type;
		this.use_makeup_stone   = use_makeup_stone;
		this.new_hair_type = new_hair_type;
    }

    public PacketType packetType {
        get {
            return PacketType.PACKET_TYPE_HAIR_SALON_MODIFY;
        }
    }

	/// <summary>
	/// new_hair_type is written last, after the makeup flag, even though it is the first
	/// constructor parameter.
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request) {
		request.WriteByte(hair_type);
		request.WriteByte(color_type);
        request.WriteByte(skin_color_type);
        request.WriteShort(face_type);
        request.WriteBool(use_makeup_stone);
		request.WriteShort(new_hair_type);
    }
}
