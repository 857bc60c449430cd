/// <summary>
/// Today's login bonuses, the daily one and the total one, each as whether it was given, the
/// count so far and whether it was sent by mail.
/// </summary>
public class LoginBonusGetResponsePacket : ResponsePacket
{
	public struct BonusInfo
	{
		public bool isGetBonus;
		public int chainGainCount;
		public bool isSendMailBonus;
	}

	public BonusInfo dailyLoginBonusInfo;

	public BonusInfo totalLoginBonusInfo;

	public override bool ReadResponse(BinaryInputStream response)
	{
		dailyLoginBonusInfo = ReadBonus(response);
		totalLoginBonusInfo = ReadBonus(response);
		return true;
	}

	private static BonusInfo ReadBonus(BinaryInputStream response)
	{
		BonusInfo info = new BonusInfo();
		info.isGetBonus = response.ReadBool();
		info.chainGainCount = response.ReadInt();
		info.isSendMailBonus = response.ReadBool();
		return info;
	}
}
