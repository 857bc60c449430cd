/// <summary>
/// Reads a short-counted list of forces, each with a force number, a total score and today's score.
/// </summary>
public class WvWGetforceInfoResponse : ResponsePacket
{
	public WvWForceInfo[] infoS = new WvWForceInfo[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		infoS = new WvWForceInfo[response.ReadShortAsInt()];
		for (int i = 0; i < infoS.Length; i++)
		{
			infoS[i].force_no = response.ReadInt();
			infoS[i].total_score = response.ReadInt();
			infoS[i].today_score = response.ReadInt();
		}
		return true;
	}
}
