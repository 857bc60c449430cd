namespace SerifTester
{
	/** 特殊タグの分解 */
	public class SerifDisassembly : SerifTesterBase
	{
	}

}
