/*
 * Holds an item image sprite together with a flag telling whether that image is still loading.
 */
using UnityEngine;

/// <summary>
/// アイテム画像保持クラス
/// </summary>
public class ACShopImage : MonoBehaviour
{
	[SerializeField] UISprite m_Image;	// アイテム画像
	/// <summary>
	/// Caller-managed state that nothing in this class sets.
	/// </summary>
	private bool m_IsLoading;			// ローディング中か
	
	// getter/setter
	public UISprite Image
	{
		get{ return m_Image; }
		set{ m_Image = value; }
	}
	public bool IsLoading
	{
		get{ return m_IsLoading; }
		set{ m_IsLoading = value; }
	}
}
