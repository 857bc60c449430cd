/*
 * Holds one category bar's number, label and background sprite, and keeps a bar marked inactive
 * hidden: Awake marks it active, and each later enable turns the object off again while MyActive
 * is false.
 */
using UnityEngine;

/// <summary>
/// 露店購入絞り込み画面カテゴリーバー
/// </summary>
public class StStallCatBar : MonoBehaviour
{
	//各バーの表示
	private int m_CatNo;
	[SerializeField]
	private UILabel m_Label = null;
	[SerializeField]
	private UISlicedSprite m_BackSprite = null;

	private bool m_Select;

	private bool m_isActive;

	//-------------------------------------------------
	//アクセスメソッド
	//-------------------------------------------------
	public int CatNo
	{
		set { m_CatNo = value; }
		get { return m_CatNo; }
	}

	public bool MyActive
	{
		set { m_isActive = value; }
		get { return m_isActive; }
	}

	public UILabel Label { get { return m_Label; } }
	public UISlicedSprite sprite { get { return m_BackSprite; } }
	/// <summary>起動</summary>
	void Awake()
	{
		//初期起動時はオンで初期化
		m_isActive = true;
	}
	// 起動
	void OnEnable()
	{
		//無効になっているのはもどしておく
		if (m_isActive == false)
		{
			// Setting MyActive to false does not hide the bar by itself; it takes effect on the
			// next enable.
			gameObject.SetActive(false);
		}
	}
}
