/// <summary>
/// Reads two ints, the old inspection value first and then the current one, and always returns
/// true.
/// </summary>
public class InspectionNotifyResponsePacket : ResponsePacket {
	/* public Member Functions */
	public InspectionNotifyResponsePacket(){
	}

	/* public Member Variables */
	public int oldInspection;

	public int nowInspection;

	public override bool ReadResponse(BinaryInputStream response) {
		this.oldInspection = response.ReadInt();
		this.nowInspection = response.ReadInt();
		return true;
	}
}
