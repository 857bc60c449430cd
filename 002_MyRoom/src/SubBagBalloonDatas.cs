/// <summary>
/// Names of the ConstData rows that control the tutorial movie icon and its balloon.
/// </summary>
public static class SubBagBalloonDatas
{
	public const string IOS_TUTORIAL_VIDEO = "IOS_TUTORIAL_VIDEO";
	public const string IOS_TUTORIAL_VIDEO_IOS10 = "IOS_TUTORIAL_VIDEO_IOS10";
	public const string IOS_TUTORIAL_BUTTON_VISIBLE_ON = "IOS_TUTORIAL_BUTTON_VISIBLE_ON";
}
