/*
 * Shows a purchase dialog for one item and, once the purchase is confirmed, hands off to
 * ChallengeDungeonJudgeItemBuyEnterWindow. Create builds the UI object and Init stores the
 * callback, item number and floor, then starts the base InfoUpdate coroutine. ItemBuyEnterExec
 * passes the product ids and floor to the enter window and relays that window's outcome as OK or
 * Cancel.
 */
using UnityEngine;


public class ChallengeDungeonJudgeItemBuyDialog : IndividualWebItemBuyDialog
{
	// 現在選択中の購入対象情報
	private int m_FloorNo;

	public static ChallengeDungeonJudgeItemBuyDialog Create(System.Action<GameConstants.WindowResult> in_result, int in_JudgeItemNo, int in_FloorNo)
	{
		ChallengeDungeonJudgeItemBuyDialog judgeItemBuy = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ChallengeDungeonJudgeItemBuyDialog").GetComponent<ChallengeDungeonJudgeItemBuyDialog>();
		judgeItemBuy.Init(in_result, in_JudgeItemNo, in_FloorNo);

		return judgeItemBuy;
	}

	private void Init(System.Action<GameConstants.WindowResult> in_result, int in_JudgeItemNo, int in_FloorNo)
	{
		m_Result = in_result;
		m_ItemNo = in_JudgeItemNo;
		base.StartCoroutine(InfoUpdate());

		m_FloorNo = in_FloorNo;
	}

	protected override void ItemBuyEnterExec()
	{
		// The dialog is only hidden, not destroyed, so the callback below can still report through
		// m_Result and destroy this object once the enter window closes.
		this.gameObject.SetActive(false);

		ChallengeDungeonJudgeItemBuyEnterWindow.Create(res =>
		{
			if (res == GameConstants.WindowResult.OK)
			{
				m_Result(GameConstants.WindowResult.OK);
				GameObject.Destroy(this.gameObject);
			}
			else
			{
				m_Result(GameConstants.WindowResult.Cancel);
				GameObject.Destroy(this.gameObject);
			}
		}, m_ProductItem.product_id, m_ProductItem.game_id, m_FloorNo);
	}
}
