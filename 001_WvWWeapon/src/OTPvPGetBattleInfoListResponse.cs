/// <summary>
/// Reads an int count and then that many battle records. Each record holds a combination number, a
/// round number, a room-created flag, and start and finish values.
/// </summary>
public class OTPvPGetBattleInfoListResponse : ResponsePacket {
	/* public Member Functions */
	public OTPvPGetBattleInfoListResponse(){
	}

	/* public Member Variables */
	public OTPvPGetBattleInfoListResponse.BattleInfo[] battleInfoList;

	public override bool ReadResponse(BinaryInputStream response) {
		int num = response.ReadInt();
		// battleInfoList has no initializer, so it is null until ReadResponse has run.
		this.battleInfoList = new OTPvPGetBattleInfoListResponse.BattleInfo[num];
		for (int i = 0; i < this.battleInfoList.Length; i++) {
			this.battleInfoList[i].combination_no = response.ReadInt();
			this.battleInfoList[i].round_no = response.ReadInt();
			this.battleInfoList[i].room_create_flg = response.ReadBool();
			// Start and finish are kept as raw 64-bit values and are not converted to DateTime
			// here.
			this.battleInfoList[i].start_date = response.ReadLongLong();
			this.battleInfoList[i].finish_date = response.ReadLongLong();
		}
		return true;
	}

	/* public Embedded Classes */
	public struct BattleInfo {
		/* public Member Variables */
		public int combination_no;

		public int round_no;

		public bool room_create_flg;

		public long start_date;

		public long finish_date;

	}
}
