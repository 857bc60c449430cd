/// <summary>
/// Reads the player's ranking entry in fixed order: an int rank, a name string and an int
/// inspection value.
/// </summary>
public class InspectionRankingBoardMyRankResponsePacket : ResponsePacket {
	/* public Member Functions */
	public InspectionRankingBoardMyRankResponsePacket(){
	}

	/* public Member Variables */
	public int rank;

	public string characterName;

	public int inspection;

	public override bool ReadResponse(BinaryInputStream response) {
		this.rank = response.ReadInt();
		this.characterName = response.ReadStdString(false);
		this.inspection = response.ReadInt();
		return true;
	}
}
