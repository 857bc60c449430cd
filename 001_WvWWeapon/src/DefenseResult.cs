/// <summary>
/// The result of a defense battle: score, rank, rewards and missions.
/// </summary>
public struct DefenseResult
{
	public struct RewardItem
	{
		public int id;
		public int cnt;
		public bool sendBag;
		public bool sendGarage;
		public bool sendMail;
	}

	public struct Mission
	{
		public int id;
		public int score;
		public bool clear;
	}

	public int score;
	public int baseScore;
	public byte rank;
	public int reward_exp;
	public int reward_jexp;
	public RewardItem[] reward_itemS;
	public Mission[] missionS;
}
