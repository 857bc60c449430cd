/*
 * Shows one pet row in a selection list. Assigning PetData looks up the pet's master entry, which
 * fills in the name and level, the icon, the material EXP value and the rank stars. Awake has to
 * run before any assignment, because it collects the star sprites that the Element setter indexes.
 * ChangeColor tints the row white or gray, and DisableSelect and EnableSelect add or hide a reason
 * label on top of that tint. NotExist and ChangeNormal switch the row between a text-only notice
 * and its normal display.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// しょこあくセレクトバー
/// </summary>
public class MaterialPetBar : MonoBehaviour
{
	public static readonly string BAR_RES_PATH = "COMMON_UI/ItemBars/PetBar";

	[SerializeField]
	private UILabel m_NameLabel;

	[SerializeField]
	private UILabel m_ExpLabel;

	[SerializeField]
	private UISprite m_IconSprite;

	[SerializeField]
	private UISprite m_IconWaku;

	[SerializeField]
	private UISprite m_KeySprite;

	[SerializeField]
	private UISprite m_BackSprite;

	[SerializeField]
	private UIGrid m_RankRoot;

	[SerializeField]
	private UILabel m_DescLabel;

	private List<UISprite> m_StarIconList;

	private PetsElement m_Element;
	private PetData m_PetData;

	private ItemBarCommonParts commonParts;

	/// <summary>
	/// しょこあくデータ
	/// </summary>
	/// <value>The pet element.</value>
	public PetsElement Element
	{
		get
		{
			return this.m_Element;
		}

		set
		{
			this.m_Element = value;

			int totalExp = 0;
			if(this.m_Element != null)
			{
				// This reads m_PetData, so PetData has to be set first; the PetData setter does
				// that before it assigns Element.
				this.m_NameLabel.text = m_Element.pet_name+"\nLv"+m_PetData.st_lv;
				this.m_IconSprite.spriteName = m_Element.icon_path;

				// これまで集めた経験値
				PetLevelsElement petLevelInfo =
					GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(m_Element.exp_table_no, (short)m_PetData.st_lv);
				if(petLevelInfo != null)
				{
					// The total is the level's cumulative threshold plus the progress within that
					// level, and a third of it, truncated, is added to the base material EXP. For
					// example, base 100 with st_exp 30 and total_exp 270 gives 100 + 300/3 =
					// "200EXP". If there is no level entry, only the base is shown.
					totalExp = m_PetData.st_exp + petLevelInfo.total_exp;
				}

				this.m_ExpLabel.text = string.Format("{0}EXP", m_Element.material_exp + (totalExp/3));

				int lank = ItemData.CalcRankIconIndex(m_Element.rank);
				// The rank is split into an icon tier and a star count within that tier. The first
				// rank stars are shown with the tier's sprite, and the rest are hidden.
				int rank = m_Element.rank - (ItemData.LankDispMax * lank);
				for(int i = 0; i < this.m_StarIconList.Count; ++i)
				{
					if(i < rank)
					{
						this.m_StarIconList[i].gameObject.SetActive(true);
						this.m_StarIconList[i].enabled = true;
						this.m_StarIconList[i].spriteName = ItemData.LankIconName[lank];
					}
					else
					{
						this.m_StarIconList[i].enabled = false;
						this.m_StarIconList[i].gameObject.SetActive(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// しょこあくデータ
	/// </summary>
	/// <value>The pet data.</value>
	public PetData PetData
	{
		get
		{
			return this.m_PetData;
		}

		set
		{
			this.m_PetData = value;
			// A pet_no of zero or less skips the lookup, so the previous Element and its labels
			// stay in place, but the lock icon is still updated.
			if(0 < this.m_PetData.pet_no)
			{
				this.Element = GlobalResources.GLOBAL_RESOURCES.petsData.find(this.m_PetData.pet_no);
			}
			this.m_KeySprite.enabled = this.m_PetData.lock_flg;
		}
	}

	/// <summary>
	/// 開始
	/// </summary>
	void Awake()
	{
		this.m_StarIconList = new List<UISprite>();
		// 星
		for(int i = 0; i <this.m_RankRoot.transform.childCount; ++i)
		{
			GameObject iconStar = this.m_RankRoot.transform.GetChild(i).gameObject;
			UISprite iconSprite = iconStar.GetComponent<UISprite>();
			this.m_StarIconList.Add(iconSprite);
			// Stars start hidden, and the Element setter turns on as many as the rank needs.
			iconStar.SetActive(false);
		}
		this.commonParts.GetRankIcon( this.m_RankRoot, null );
	}

	/// <summary>
	/// 選択されている。
	/// </summary>
	/// <param name="isSelect">If set to <c>true</c> is select.</param>
	public void ChangeColor(bool isSelect)
	{

		if(isSelect == true)
		{
			m_IconSprite.color =
				this.m_ExpLabel.color =
				this.m_NameLabel.color =
				this.m_KeySprite.color =
				this.m_IconWaku.color =  Color.white;
			this.commonParts.ChangeColor( Color.white );
		}
		else
		{
			m_IconSprite.color =
				this.m_ExpLabel.color =
				this.m_NameLabel.color =
				this.m_KeySprite.color =
				this.m_IconWaku.color = Color.gray;
			this.commonParts.ChangeColor( Color.gray );
		}
	}

	/// <summary>
	/// 選択不可。
	/// </summary>
	public void DisableSelect(string reason)
	{
		this.ChangeColor(false);
		this.m_DescLabel.enabled = true;
		this.m_DescLabel.text = reason;
		this.m_DescLabel.color = Color.cyan;
	}

	/// <summary>
	/// 選択可能。
	/// </summary>
	public void EnableSelect()
	{
		this.ChangeColor(true);
		this.m_DescLabel.enabled = false;
	}
	
	/// <summary>
	/// もういませんよ〜
	/// </summary>
	/// <param name="desc"> 表示文字 </param>
	public void NotExist(string desc)
	{
		this.EnebleObjct(false);
		this.m_DescLabel.text = desc;
	}
	
	/// <summary>
	/// もういませんよ〜から戻す
	/// </summary>
	public void ChangeNormal()
	{
		this.EnebleObjct(true);
		// Assigning the same data again reruns the lookup, which refreshes the labels and the lock
		// icon after EnebleObjct has turned them back on.
		this.PetData = this.m_PetData;
		this.ChangeColor(true);
		this.m_DescLabel.color = Color.white;
		GetComponent<Collider>().enabled = true;
	}

	/// <summary>
	/// オブジェクトの表示変更
	/// </summary>
	/// <param name="enable"> 有効 </param>
	private void EnebleObjct(bool enable)
	{
		this.m_DescLabel.enabled = !enable;
		this.m_NameLabel.enabled = enable;
		this.m_ExpLabel.enabled = enable;
		this.m_IconSprite.enabled = enable;
		// The lock icon appears only when the row is visible and the pet is locked.
		this.m_KeySprite.enabled = enable&&this.m_PetData.lock_flg;
		this.m_IconWaku.enabled = enable;
		this.m_RankRoot.enabled = enable;
	}
}
