/**
 * ショートカット要素(既定).
 */
public class DefaultShortcutElement : IShortcutElement, IEmotionShortcutElement {
	/**
	 * [コンストラクタ]
	 */
	public DefaultShortcutElement() {
	}

	/// <summary>
	/// Auto-properties with no checks; index and kind are bytes, so each holds only 0 to 255.
	/// </summary>
	public byte index {
		get;
		set;
	}

	public byte kind {
		get;
		set;
	}

	public int id {
		get;
		set;
	}

	public int emoId {
		get;
		set;
	}
}
