/// <summary>
/// 重複許可アルファベット.
/// </summary>
public class WordOKElement
{
	//!> 重複許可アルファベット
	public string OKWord;
	
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public WordOKElement()
	{
	}
}
