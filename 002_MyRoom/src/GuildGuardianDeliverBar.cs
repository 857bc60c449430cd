/*
 * A scrolling-list row for handing over one item: SetParameter fills the name and icon from item
 * data and limits the counter to 0..maxAmount, and ItemNo and ItemAmount then report the choice.
 */
using UnityEngine;

public class GuildGuardianDeliverBar : ScrollBarBase
{
	//アイテムの増減
	[SerializeField] private CountInput m_CountInput;
	//アイテムアイコン
	[SerializeField] private UISprite m_IconSprite;
	//受け渡し物の管理No
	private int m_ItemNo;

	public int ItemNo { get { return m_ItemNo; } }

	/// <summary>
	/// Read live from the counter, so it gives the current choice, from 0 up to maxAmount.
	/// </summary>
	public int ItemAmount { get { return m_CountInput.NowCnt; } }

	public GameObject GetUpArrow { get { return m_CountInput.UpArrowObj; } }
	public GameObject GetDownArrow { get { return m_CountInput.DownArrowObj; } }

	public static string ResPath { get { return "GuildGuardian/GuildGuardianDeliverBar"; } }

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
		this.GetPanelRange();
	}
	/// <summary>
	/// セットアップ
	/// </summary>
	public void SetParameter(int itemNo, int maxAmount)
	{
		//アイテムデータ取得
		ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);

		// An unknown itemNo leaves the bar untouched, so ItemNo keeps its previous value (0 on a
		// fresh bar).
		if (item != null)
		{
			//名前設定
			m_NameLabel.text = item.jpName;
			//アイコン画像設定
			AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, item.iconPath);
			//アイテムの増減数初期化
			m_CountInput.NowCnt = 0;
			//アイテムの増減数の最小値
			m_CountInput.MinCnt = 0;
			//アイテムの増減数の最大値
			m_CountInput.MaxCnt = maxAmount;
			//受け渡し物の管理No
			m_ItemNo = itemNo;
		}
	}
}
