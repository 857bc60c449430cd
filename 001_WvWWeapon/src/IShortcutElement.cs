/**
 * ショートカット要素: 位置, 種類 (ShortcutKind), ID.
 */
public interface IShortcutElement {
	byte index { get; }

	byte kind { get; }

	int id { get; }
}
