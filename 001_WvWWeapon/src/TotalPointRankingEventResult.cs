/// <summary>
/// The result of a total-point ranking event battle.
/// </summary>
public struct TotalPointRankingEventResult
{
	public struct PointRewardItem
	{
		public int id;
		public int cnt;
		public bool sendBag;
		public bool sendGarage;
		public bool sendMail;
	}

	public float damageRate;
	public int rankingPoint;
	public int addRankingPoint;
	public int totalRankingPoint;
	public bool isPointRewardGet;
	public PointRewardItem[] pointRewardItemS;
	public int pointRewardShopCoin;
	public int pointRewardID;
}
