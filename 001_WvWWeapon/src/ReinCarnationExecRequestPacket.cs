/// <summary>
/// Executes reincarnation, sending ReinItemCount as one short; the parameterless constructor sends
/// 0.
/// </summary>
public class ReinCarnationExecRequestPacket : RequestPacket
{
	public ReinCarnationExecRequestPacket()
	{
		this.ReinItemCount = 0;
	}

	public ReinCarnationExecRequestPacket(short reinItemCount)
	{
		this.ReinItemCount = reinItemCount;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_REINCARNATION_EXEC;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteShort(this.ReinItemCount);
	}

	public short ReinItemCount;
}
