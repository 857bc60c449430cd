/// <summary>
/// 名前 ("quest.transfer" など) で引く文言.
/// </summary>
public class StringValueAssetLoader
{
	private static readonly StringValueAssetLoader s_Instance = new StringValueAssetLoader();

	public static StringValueAssetLoader Instance
	{
		get { return s_Instance; }
	}

	/// <summary>その名前の文言 (文言に無い名前はその名前のまま).</summary>
	public string this[string name]
	{
		get { return StringTable.StringTableGetValue(name); }
	}
}
