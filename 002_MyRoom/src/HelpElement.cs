/// <summary>
/// ヘルプの項目.
/// </summary>
public class HelpElement
{
	/// <summary>ヘルプの番号.</summary>
	public static class HelpType
	{
		/// <summary>レベル 5 から開くヘルプ.</summary>
		public const byte Open = 3;
	}
}
