/// <summary>
/// Element of an item, skill or monster (as the data numbers it: 1 to 6 the six elements, the
/// tens marking special kinds).
/// </summary>
public enum ElementType
{
	None = 0,
	Fire = 1,
	Water = 2,
	Earth = 3,
	Thunder = 4,
	Wind = 5,
	Dark = 6,
	ELEMENT_10 = 10,
	ELEMENT_20 = 20,
	ELEMENT_30 = 30,
}
