/*
 * Plain data holder pairing an atlas and sprite name with a loading flag, so an item image can be
 * described without a scene object.
 */
using UnityEngine;

/// <summary>
/// アイテム画像クラス
/// </summary>
public class ACShopImageClass
{
	///============================================================
	/// 変数
	///============================================================
	private UIAtlas m_Atlas;		// アトラス
	/// <summary>
	/// This is the sprite name inside Atlas, and the two together identify the image.
	/// </summary>
	private string m_SpriteName;	// 画像名
	private bool m_IsLoading;		// ローディング中か
	
	// getter/setter
	public UIAtlas Atlas
	{
		get{ return m_Atlas; }
		set{ m_Atlas = value; }
	}
	public string SpriteName
	{
		get{ return m_SpriteName; }
		set{ m_SpriteName = value; }
	}
	public bool IsLoading
	{
		get{ return m_IsLoading; }
		set{ m_IsLoading = value; }
	}
}
