namespace SerifTester
{
	/** 敬称タグ */
	public class HonorificsTags : SerifTesterBase
	{
	}

}
