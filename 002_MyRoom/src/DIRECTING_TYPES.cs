/// <summary>
/// NPC の台詞の演出の種類 (NPC テキストの特殊条件).
/// </summary>
public static class DIRECTING_TYPES
{
	/// <summary>選択肢を出す前の台詞.</summary>
	public const byte SELECT = 1;
	/// <summary>終わった後の台詞.</summary>
	public const byte FINISH = 2;
}
