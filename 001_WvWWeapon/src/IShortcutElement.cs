/// <summary>
/// A shortcut slot from the default shortcut tables: the slot, what kind of shortcut it holds
/// (skill, item, emotion, special) and the id of what it holds.
/// </summary>
public interface IShortcutElement
{
	byte index { get; }
	byte kind { get; }
	int id { get; }
}
