/// <summary>
/// An emotion shortcut slot from the default shortcut table: the slot and the emotion it holds.
/// </summary>
public interface IEmotionShortcutElement
{
	byte index { get; }
	int emoId { get; }
}
