/// <summary>
/// A packet from the server. ReadResponse reads the body (after the frame header and the packet
/// type) and returns whether it was understood.
/// </summary>
public abstract class ResponsePacket
{
	public abstract bool ReadResponse(BinaryInputStream response);
}
