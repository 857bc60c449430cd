/// <summary>
/// Reads a 64-bit count and then that many ranking records. Each record holds a character number,
/// rank, name and inspection value.
/// </summary>
public class InspectionRankingBoardOrderResponsePacket : ResponsePacket {
	/* public Member Functions */
	public InspectionRankingBoardOrderResponsePacket(){
	}

	/* public Member Variables */
	public InspectionRankingBoardOrderResponsePacket.RankingData[] rankingInfo = new InspectionRankingBoardOrderResponsePacket.RankingData[0];

	public override bool ReadResponse(BinaryInputStream response) {
		long num = response.ReadLongLong();
		// A count of zero returns early, leaving rankingInfo as it was, which is an empty array on
		// a new instance.
		if (num == 0L) {
			return true;
		}
		// The 64-bit count is used directly as the array length, and the loop compares the int
		// index against it.
		this.rankingInfo = new InspectionRankingBoardOrderResponsePacket.RankingData[num];
		for (int i = 0; i < num; i++) {
			this.rankingInfo[i].characterNo = response.ReadInt();
			this.rankingInfo[i].rank = response.ReadInt();
			this.rankingInfo[i].characterName = response.ReadStdString(false);
			this.rankingInfo[i].inspection = response.ReadInt();
		}
		return true;
	}

	/* public Embedded Classes */
	public struct RankingData {
		/* public Member Variables */
		public int characterNo;

		public int rank;

		public string characterName;

		public int inspection;

	}
}
