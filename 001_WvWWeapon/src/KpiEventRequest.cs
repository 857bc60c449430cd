/// <summary>
/// Reports a KPI event. KpiType starts at 1, so GameSetup is 1, MakingSetup 2 and TitleSetup 3, and
/// it is sent as one byte.
/// </summary>
public class KpiEventRequest : RequestPacket
{
	public enum KpiType
	{
		GameSetup = 1,
		MakingSetup,
		TitleSetup
	}

	private KpiType type;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_KPIEVENT;
		}
	}

	public KpiEventRequest(KpiType type)
	{
		this.type = type;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteByte((byte)type);
	}
}
