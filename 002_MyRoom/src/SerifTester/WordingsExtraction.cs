namespace SerifTester
{
	/** 言い回し抽出 */
	public class WordingsExtraction : SerifTesterBase
	{
	}

}
