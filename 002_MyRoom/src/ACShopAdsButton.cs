/*
 * Shop button that switches its background between a selected and an unselected look, and carries
 * an ID and a label reference for its caller. Both states set the sprite name and then the tint.
 */
using UnityEngine;

/// <summary>
/// ADS用のボタン
/// </summary>
public class ACShopAdsButton : MonoBehaviour
{
	// スプライト
	private const string NON_SELECT_SPRITE = "windowFrameWhite";	// 非選択時
	/// <summary>
	/// Both constants hold the same sprite name, so the two states differ only in tint.
	/// </summary>
	private const string SELECT_SPRITE = "windowFrameWhite";		// 選択時

	// カラーパターン
	private readonly Color32 NON_SELECT_COLOR = new Color32( 255, 255, 255, 255 );	// 非選択
	/// <summary>
	/// An alpha of 80 makes the selected tint translucent over what lies behind the background.
	/// </summary>
	private readonly Color32 SELECT_COLOR = new Color32( 84, 255, 0, 80 );			// 選択

	// 変数
	private int m_ID;			// ID

	// prefabに登録するやつ
	[SerializeField] private UILabel m_Label;			// ラベル
	[SerializeField] private UISprite m_BackSprite;		// 背景

	public UILabel Label
	{
		get{ return m_Label; }
		set{ m_Label = value; }
	}
	public UISprite Sprite
	{
		get{ return m_BackSprite; }
		set{ m_BackSprite = value; }
	}

	public int ID
	{
		get{ return m_ID; }
		set{ m_ID = value; }
	}

	/// <summary>
	/// 選択処理
	/// </summary>
	public void Select()
	{
		// m_BackSprite comes from the prefab, so Select and NonSelect need it assigned there.
		m_BackSprite.spriteName = SELECT_SPRITE;
		m_BackSprite.color = SELECT_COLOR;
	}

	/// <summary>
	/// 非選択処理
	/// </summary>
	public void NonSelect()
	{
		m_BackSprite.spriteName = NON_SELECT_SPRITE;
		m_BackSprite.color = NON_SELECT_COLOR;
	}
}
