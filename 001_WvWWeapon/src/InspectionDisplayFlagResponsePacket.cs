/// <summary>
/// Reads a single bool into a private field that is exposed only through the read-only IsRelease
/// property.
/// </summary>
public class InspectionDisplayFlagResponsePacket : ResponsePacket {
	/* public Member Functions */
	public InspectionDisplayFlagResponsePacket(){
	}

	public bool IsRelease {
		get {
			return this.isRelease;
		}
	}

	public override bool ReadResponse(BinaryInputStream response) {
		this.isRelease = response.ReadBool();
		return true;
	}

	/* private Member Variables */
	private bool isRelease;

}
