/*
 * A selectable gasha row. Its label mirrors the name of the assigned gasha element, and its
 * background swaps sprite and tint when the row is selected.
 */
using UnityEngine;

public class CopperCoinGashaGashaBar : MonoBehaviour {

	/// <summary>ガシャバー表示位置データのパス</summary>
	public static readonly string BAR_RES_PATH = "Share/Prefab/CopperCoinGasha/CopperCoinGashaBarData";

	/// <summary>背景スプライト</summary>
	[SerializeField]
	private UISprite m_back_sprite;

	/// <summary>名前ラベル</summary>
	[SerializeField]
	private UILabel m_label;

	/// <summary>要素情報</summary>
	private GameGachasElement m_element;


	public UILabel label
	{
		get { return m_label; }
	}

	public GameGachasElement element
	{
		get { return m_element; }
		// Assigning null keeps the previous label text; only a non-null element rewrites it.
		set {
			m_element = value;
			if (m_element != null)
			{
				m_label.text = m_element.name;
			}
		}
	}


	public void ChangeColor(bool is_select)
	{
		// Selected uses the last UiMat2_Sprite entry with a translucent green tint; unselected
		// uses the first entry with opaque white.
		if (is_select == true)
		{
			m_back_sprite.spriteName = GameData.UiMat2_Sprite[GameData.UiMat2_Sprite.Length - 1];
			m_back_sprite.color = new Color32(84, 255, 0, 80);
		} else {
			m_back_sprite.spriteName = GameData.UiMat2_Sprite[0];
			m_back_sprite.color = new Color32(255, 255, 255, 255);
		}
	}
}
