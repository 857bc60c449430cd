using UnityEngine;

/// <summary>
/// 対象アイテムがいないことを表すバー
/// </summary>
public class AvatarRecycle2NotExitBar : MonoBehaviour
{
	[SerializeField]
	private UILabel	m_name_label	= null;

	/// <summary>
	/// Initializes avatar recycle 2 avatar bar.
	/// </summary>
	private void Awake()
	{
		// Only the text is set here; whether this bar is shown is decided elsewhere.
		this.m_name_label.text	= StringTable.GetStringTable(2330);
	}
}
