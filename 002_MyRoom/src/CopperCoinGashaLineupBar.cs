/*
 * One row of the copper coin gasha lineup: it holds the item element, the row kind, and widgets
 * that the bar initializers fill through the exposed labels, star list and icon setters. Awake
 * gathers the rank stars and creates the item icon, so it has to run before any initializer
 * touches star_icon_list, SetItemIcon or SetPetIcon. ShowStarIcon turns a rank into a count of
 * visible stars and their sprite, and ChangeColor tints the background for selection.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ラインナップのやつだね
/// </summary>
public class CopperCoinGashaLineupBar : MonoBehaviour 
{

	//**********************************************************
	//リソース系定数
	//**********************************************************
	public static readonly string BAR_RES_PATH = "Share/Prefab/CopperCoinGasha/CopperCoinGashaLineupBar";

	public static readonly string NORMAL_WAKU_ICON = "ExpStaticArtwork";

	public static readonly string AVATER_WAKU_ICON = "ACBaseFrame";


	//**********************************************************
	//メンバ変数
	//**********************************************************

	/// <summary>背景スプライト</summary>
	[SerializeField]
	private UISprite m_back_sprite;

	/// <summary>アイテム名</summary>
	[SerializeField]
	private UILabel m_name_label;

	/// <summary>パラメータ1</summary>
	[SerializeField]
	private UILabel m_status_label1;

	/// <summary>パラメータ2</summary>
	[SerializeField]
	private UILabel m_status_label2;

	/// <summary>レアリティ</summary>
	[SerializeField]
	private UILabel m_rarity_label;

	/// <summary>ランクアイコン</summary>
	[SerializeField]
	private UIGrid m_rank_root;

	/// <summary>NEWアイコン</summary>
	[SerializeField]
	private UISprite m_new_belt_sprite;

	/// <summary>ItemIconを描画する場所</summary>
	[SerializeField]
	private GameObject m_ItemIconRoot;

	/// <summary>ランクアイコンのリスト</summary>
	private List<UISprite> m_star_icon_list;

	/// <summary>アイテムデータ</summary>
	private ItemElement m_element = null;

	/// <summary>特殊素材の場合はかぶりアイテム、それ以外（アバター除く）は武器防具表示出来る</summary>
	private CopperCoinGashaWindow.LineupBarKind m_kind;

	/// <summary>アイテムアイコン</summary>
	private ItemIcon itemIcon;


	//**********************************************************
	//プロパティ
	//**********************************************************
	public UILabel name_label
	{
		get { return m_name_label; }
	}

	public UILabel status_label1
	{
		get { return m_status_label1; }
	}

	public UILabel status_label2
	{
		get { return m_status_label2; }
	}

	public UILabel rarity_label
	{
		get { return m_rarity_label; }
	}

	public List<UISprite> star_icon_list
	{
		get { return m_star_icon_list; }
	}
	public ItemElement element
	{
		get { return m_element; }
		set { m_element = value; }
	}
	public CopperCoinGashaWindow.LineupBarKind kind
	{
		get { return m_kind; }
		set { m_kind = value; }
	}
	/// <summary>NEWかしら</summary>
	public bool is_new
	{
		// Write-only: it toggles the visibility of the NEW belt, and there is no getter.
		set { m_new_belt_sprite.gameObject.SetActive(value); }
	}

	//**********************************************************
	//メンバ関数
	//**********************************************************
	private void Awake() {

		// Rebuilt on each Awake; if the rank grid has no children the list is empty, and
		// ShowStarIcon and the initializers' star loops then do nothing.
		m_star_icon_list = new List<UISprite>();

		for (int i = 0; i < m_rank_root.transform.childCount; i++)
		{
			//子のスプライトを取得して非表示にします
			GameObject star_waku_icon = m_rank_root.transform.GetChild(i).gameObject;

			// List order follows child order, so star i in ShowStarIcon is the i-th child of the
			// grid.
			m_star_icon_list.Add(star_waku_icon.GetComponent<UISprite>());

			// Every star starts hidden until ShowStarIcon or an initializer decides which ones to
			// show.
			star_waku_icon.SetActive(false);

		}

		// The icon is created once under the icon root and reused by SetItemIcon and SetPetIcon.
		itemIcon = ItemIcon.Create(m_ItemIconRoot.transform);
	}

	//===========================================================
	//カラーチェンジ
	//===========================================================
	/// <summary>
	/// 選択状態で色を変える
	/// </summary>
	/// <param name="is_select">If set to <c>true</c> is_select.</param>
	public void ChangeColor(bool is_select)
	{
		// Same look as the gasha bar rows: the last UiMat2_Sprite entry with translucent green
		// when selected, the first entry with opaque white otherwise.
		if (is_select == true)
		{
			m_back_sprite.spriteName = GameData.UiMat2_Sprite[GameData.UiMat2_Sprite.Length - 1];
			m_back_sprite.color = new Color32(84, 255, 0, 80);
		} else {
			m_back_sprite.spriteName = GameData.UiMat2_Sprite[0];
			m_back_sprite.color = new Color32(255, 255, 255, 255);
		}
	}

	//===========================================================
	//表示する系
	//===========================================================
	public void ShowStarIcon(int rank)
	{
		// index picks the star sprite tier from LankIconName; rest is how many stars remain after
		// removing LankDispMax for each tier below it.
		int index = ItemData.CalcRankIconIndex(rank);
		int rest = rank - ItemData.LankDispMax * index;

		for (int i = 0; i < m_star_icon_list.Count; i++)
		{
			// Rank 0 hides all stars. Otherwise the first rest stars show with the tier sprite;
			// for example, if LankDispMax were 5 and index came out 1, rank 7 gives rest 2, so
			// stars 0 and 1 show.
			if (rank != 0 && i < rest)
			{
				m_star_icon_list[i].gameObject.SetActive(true);
				m_star_icon_list[i].spriteName = ItemData.LankIconName[index];
			} else {
				m_star_icon_list[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// アイテムアイコン作る
	/// </summary>
	///
	/// <param name="itemInfo">アイテム情報</param>
	public void SetItemIcon(ItemElement itemInfo)
	{
		itemIcon.SetItemInfo(itemInfo);
	}

	public void SetPetIcon(PetsElement petInfo)
	{
		itemIcon.SetPetIcon(petInfo);
	}
}
