/**
 * エモーションショートカット要素: 位置, エモーション ID.
 */
public interface IEmotionShortcutElement {
	byte index { get; }

	int emoId { get; }
}
