/// <summary>
/// Class of a character or monster that an item description names; NONE when it names none.
/// </summary>
public enum CharacterClass
{
	NONE,
}
