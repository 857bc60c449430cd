namespace SerifTester
{
	/** タグポップアップ */
	public class TagPopup : SerifTesterBase
	{
	}

}
