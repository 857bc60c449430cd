/// <summary>
/// 禁止名称.
/// </summary>
/// 
/// <remarks>空行は、$</remarks>

public class WordNGNameElement
{
	/// <summary>禁止名称</summary>
	public string NGName;
	
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public WordNGNameElement()
	{
	}
}
