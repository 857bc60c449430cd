/*
 * Handles buying the item that opens a quest. Create instantiates the prefab, and Init takes the
 * item number from the quest element's open_item_id, sets the quest_open situation and starts
 * InfoUpdate. On confirm, the dialog hides itself and opens a confirmation window. That window's
 * result is passed on to the caller's callback, and the dialog is then destroyed.
 */
using UnityEngine;

public class QuestOpenItemBuyDialog : IndividualWebItemBuyDialog
{
	private QuestElement m_questElement;

	public static QuestOpenItemBuyDialog Create(System.Action<GameConstants.WindowResult> res,QuestElement _questElement)
	{
		var dialog = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameResourcePath.QUEST_OPEN_ITEM_BUY_DIALOG).GetComponent<QuestOpenItemBuyDialog>();
		dialog.Init(res, _questElement);
		return dialog;
	}

	protected void Init(System.Action<GameConstants.WindowResult> res, QuestElement _questElement)
	{
		m_Result = res;
		m_questElement = _questElement;
		this.transform.localPosition = new Vector3(0f, 0f, -5f);
		m_ItemNo = m_questElement.open_item_id;
		SetStuetion(ProductSituationCodeType.quest_open);
		StartCoroutine(InfoUpdate());
	}

	protected override void ItemBuyEnterExec()
	{
		// Deactivated, not destroyed, so this object stays alive until the confirmation callback
		// reports the result and destroys it.
		this.gameObject.SetActive(false);
		SecondJobChangeUnlockItemBuyEnterWindow.Create((res) =>
		{
			if (res == GameConstants.WindowResult.YES)
			{
				m_Result.Invoke(GameConstants.WindowResult.YES);
				Destroy(this.gameObject);
			}
			else if (res == GameConstants.WindowResult.NO)
			{
				m_Result.Invoke(GameConstants.WindowResult.NO);
				Destroy(this.gameObject);
			}
			else
			{
				m_Result.Invoke(GameConstants.WindowResult.YES_BUY_TICKET);
				Destroy(this.gameObject);
			}
		}, m_ProductItem.product_id, m_ProductItem.game_id, m_ProductItem);
	}
}
