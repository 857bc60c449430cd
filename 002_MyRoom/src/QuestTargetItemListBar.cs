/*
 * Draws one row of the target item list and reports clicks to whoever created it. InfoUpdate
 * stores the click receiver, the item data and the quest kind flags. It picks the world or
 * event-collection effect text or the normal effect text, sets the icons and frame, and names the
 * GameObject after the item's unique ID. ChangeColor highlights the row matching a selected ID.
 * OnClick passes this bar to the receiver, which can read the public properties.
 */
using UnityEngine;

/// <summary>
/// 目標アイテム一覧のバー
/// </summary>
public class QuestTargetItemListBar : MonoBehaviour
{
	[SerializeField] private UILabel m_itemNameLabel;
	[SerializeField] private UILabel m_itemEffectLabel;
	[SerializeField] private UISlicedSprite m_backSprite;

	[SerializeField] private UISprite m_itemSprite;

	[SerializeField] private UISprite m_frameSprite;

	[SerializeField] private UISprite m_elementIcon;

	[SerializeField] private UIGrid m_rankRoot;

	[SerializeField] private UILabel m_slashLabel;

	private GameObject m_eventObj;
	/// <summary>
	/// Only m_eventObj is checked before sending, so an empty name still reaches SendMessage.
	/// </summary>
	private string m_eventName = string.Empty;
	private ItemElement m_itemElement;
	private QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo m_uniqueInfo;

	private bool m_worldQuest;
	private bool m_eventColQuest;

	protected ItemBarCommonParts CommonParts;

	//アイテム要素取得
	public ItemElement ItemElement
	{
		get { return m_itemElement; }
	}
	//UniqueID情報
	public QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo BagUniqueInfo
	{
		get { return m_uniqueInfo; }
	}

	//ワールドクエストかどうか取得
	public bool isWorldQuest
	{
		get { return m_worldQuest; }
	}

	//イベント収集クエストかどうかの取得
	public bool isEventColQuest
	{
		get { return m_eventColQuest; }
	}

	//スクリプト有効時処理
	void Awake()
	{
		//アイテム階級
		CommonParts.GetRankIcon(m_rankRoot, m_slashLabel);
	}

	//情報の更新
	public void InfoUpdate(GameObject _eventObj, string _eventName, ItemElement _itemElement, QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo _uniqueInfo, QuestElement _questElement, QuestAcceptInfo? _acceptQuestInfo)
	{
		m_eventObj = _eventObj;
		m_eventName = _eventName;
		m_itemElement = _itemElement;
		m_uniqueInfo = _uniqueInfo;
		m_worldQuest = _questElement.isWorldQuest;
		m_eventColQuest = _questElement.isEventColQuest;

		//アイテムの所持数名称
		m_itemNameLabel.text = QuestUtil.ConvertTargetItemName(m_itemElement, m_uniqueInfo);

		//アイテムの所持数効果
		if(m_worldQuest || m_eventColQuest)
		{
			m_itemEffectLabel.text =  QuestUtil.ConvertWorldTargetItemListEffect(m_itemElement, m_uniqueInfo, _questElement, _acceptQuestInfo);
		}
        else
        {
			m_itemEffectLabel.text = QuestUtil.ConvertTargetItemListEffect(m_itemElement, m_uniqueInfo);
		}
	
		//アイテムの画像
		AtlasResources.inst.SetItemSpriteAtlas(m_itemSprite, m_itemElement.iconPath);

		//属性アイコンがない場合は描画を行わない
		m_elementIcon.enabled = m_uniqueInfo.ElementIconPath != string.Empty;

		//属性アイコンを描画する
		m_elementIcon.spriteName = m_uniqueInfo.ElementIconPath;

		 
		if (m_itemElement.isAvatarWeapon || m_itemElement.isAvatarArmor)	//機種依存の場合は機種フレームを描画
        {
			m_frameSprite.spriteName = "txtr_item_equip_frame";
		}
        else
        {
			m_frameSprite.spriteName = "txtr_item_common_frame";
		}

		//スロットのカスタムパラメータ取得
		CommonParts.SetInfoEx(m_uniqueInfo);
		//オブジェクト名を指定したアイテムの固有番号にしておく
		gameObject.name = (m_uniqueInfo.isGarage ? "QuestTargetItemListBarGarage_" : "QuestTargetItemListBar_") + m_uniqueInfo.UniqueID.ToString("d");
	}


	//バーの色情報を更新する
	public void ChangeColor(long _selectUniqueID)
	{
		//選択状態の追加
		QuestUtil.ChangeBarSpriteColor(m_uniqueInfo.UniqueID == _selectUniqueID, m_backSprite);
	}


	//OnClickイベント
	void OnClick()
	{
		// Before InfoUpdate there is no receiver, so clicks are ignored; DontRequireReceiver also
		// avoids an error when no method has that name.
		if (m_eventObj != null)
		{
			m_eventObj.SendMessage(m_eventName, this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
