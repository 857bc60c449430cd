/// <summary>
/// プルダウン等のリストの一項目. 表示する文字とその項目のデータ.
/// </summary>
public class UiListlItemParam
{
	/// <summary>
	/// metaData is stored as object, so readers cast it back to its own type.
	/// </summary>
	public string labelText;
	public object metaData;

	public UiListlItemParam(string labelText, object metaData)
	{
		this.labelText = labelText;
		this.metaData = metaData;
	}
}
