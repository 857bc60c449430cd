using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ペット簡易情報バー
/// </summary>
public class PetSimpleBar : MonoBehaviour
{
	/// <summary>
	/// バープレファブパス
	/// </summary>
	public static readonly string BAR_RES_PATH =
		"UI/CmnPets/PetSimpleBar_Prefab";

	/// <summary>
	/// 名前ラベル
	/// </summary>
	[SerializeField]
	private UILabel m_NameLabel = null;

	/// <summary>
	/// レベルラベル
	/// </summary>
	[SerializeField]
	private UILabel m_LvLabel = null;

	/// <summary>
	/// ランク表示オブジェクト
	/// </summary>
	[SerializeField]
	private UIGrid m_RankRoot = null;

	/// <summary>
	/// ランクアイコンリスト
	/// </summary>
	private List<UISprite> m_StarIconList = null;

	/// <summary>
	/// レベルラベルプロパティ
	/// </summary>
	public UILabel LvLabel { get { return m_LvLabel; } set { m_LvLabel = value; } }

	/// <summary>
	/// オブジェクト
	/// </summary>
	private PetData m_PetData;

	/// <summary>
	/// オブジェクトプロパティ
	/// </summary>
	public PetData PetData
	{
		get
		{
			return m_PetData;
		}
		set
		{
			m_PetData = value;

			// The name and stars are left unchanged if the pet number has no entry, but the level
			// below is always set.
			PetsElement element = GlobalResources.GLOBAL_RESOURCES.petsData.find(m_PetData.pet_no);

			if(element != null)
			{
				//名前
				m_NameLabel.text = element.pet_name;

				//ランク
				int rankIcon = ItemData.CalcRankIconIndex(element.rank);
				// Rank is split into an icon style and a star count; e.g. with a display max of 5
				// and icon index 1, rank 7 shows 2 stars of the second style. The count must not
				// exceed the star icons under the rank grid.
				int dispRankNum = element.rank - ItemData.LankDispMax * rankIcon;

				//ランクアイコンを初期化
				for(int i = 0; i < m_StarIconList.Count; i++)
				{
					// Bars can be reused, so all stars are hidden before the new count is shown.
					m_StarIconList[i].gameObject.SetActive(false);
				}

				//ランクアイコンを設定
				for(int i = 0; i < dispRankNum; i++)
				{
					//ランクマーク表示
					m_StarIconList[i].gameObject.SetActive(true);
					//対応アイコン画像
					m_StarIconList[i].spriteName = ItemData.LankIconName[rankIcon];
				}
			}

			//レベル
			m_LvLabel.text = string.Format("Lv.{0}", value.st_lv);
		}
	}

	/// <summary>
	/// Awake. 
	/// </summary>
	private void Awake()
	{
		// Built in Awake, so it is ready before the PetData setter uses it.
		m_StarIconList = new List<UISprite>();
		for(int i = 0; i < m_RankRoot.transform.childCount; i++)
		{
			//ランクアイコンオブジェクト
			var rankIcon = m_RankRoot.transform.GetChild(i).gameObject;
			var sprite = rankIcon.GetComponent<UISprite>();
			m_StarIconList.Add(sprite);
			//ランクオブジェクト非表示
			rankIcon.SetActive(false);
		}
	}
}
