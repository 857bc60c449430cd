namespace SerifTester
{
	/** セリフマスタデータ作成ファイル */
	public class SerifGenerator : SerifTesterBase
	{
	}

}
