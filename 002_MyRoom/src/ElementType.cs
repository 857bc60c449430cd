/// <summary>
/// 属性タイプ. 一の位が属性、十の位が段階(0 で 1 段階目).
/// </summary>
public enum ElementType
{
	/// <summary>属性なし.</summary>
	None = 0,
	Fire = 1,
	Water = 2,
	Earth = 3,
	Thunder = 4,
	Wind = 5,
	Dark = 6,
	/// <summary>属性なし(2 段階目).</summary>
	ELEMENT_10 = 10,
	/// <summary>属性なし(3 段階目).</summary>
	ELEMENT_20 = 20,
	/// <summary>属性なし(4 段階目).</summary>
	ELEMENT_30 = 30,
}
