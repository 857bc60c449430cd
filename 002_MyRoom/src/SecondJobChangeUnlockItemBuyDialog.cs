/*
 * Offers the item that unlocks a second job change for purchase, picking which item from a
 * constant-data entry by how many jobs are already unlocked. Create loads the prefab and calls
 * Init. Init stores the result callback, sets the product situation and starts the inherited
 * InfoUpdate coroutine. Entering the purchase opens the confirm window and forwards its result to
 * this dialog's caller.
 */
using UnityEngine;

public class SecondJobChangeUnlockItemBuyDialog : IndividualWebItemBuyDialog
{
	public static SecondJobChangeUnlockItemBuyDialog Create(System.Action<GameConstants.WindowResult> res, int unlockJobCnt)
	{
		var transform = (CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "SecondJobChangeMenu/SecondJobChangeUnlockItemBuyDialog")).GetComponent<SecondJobChangeUnlockItemBuyDialog>();

		transform.Init(res, unlockJobCnt);

		return transform;
	}

	protected void Init(System.Action<GameConstants.WindowResult> res, int unlockJobCnt)
	{
		m_Result = res;
		this.transform.localPosition = new Vector3(0, 0, -5);

		var data = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.SECOND_JOBCHANGE_UNLOCK_ITEM_NO);
		// A count of 0 uses the entry's first value, and any other count, such as 2, uses the
		// second. If the entry is missing, m_ItemNo is left unchanged.
		if (unlockJobCnt == 0)
		{
			if (data != null)
			{
				m_ItemNo = int.Parse(data.value [0]);
			}
		}
		else if (data != null)
		{
			m_ItemNo = int.Parse(data.value [1]);
		}

		SetStuetion(ProductSituationCodeType.second_job_change);

		StartCoroutine(InfoUpdate());
	}

	protected override void ItemBuyEnterExec()
	{
		// The dialog is only hidden here, because the confirm callback below still calls m_Result
		// and destroys this object. OK and Other are passed on as they are; any other result
		// becomes Cancel.
		this.gameObject.SetActive(false);

		// アイテム購入確認ウィンドウを生成
		SecondJobChangeUnlockItemBuyEnterWindow.Create((GameConstants.WindowResult res) => {

			//生成された画面が終了する時のコールバック
			if (res == GameConstants.WindowResult.OK) // アイテム購入処理を実行
			{
				m_Result(GameConstants.WindowResult.OK);
				Destroy(this.gameObject);
			}
			else if (res == GameConstants.WindowResult.Other) // その他の処理を実行
			{
				m_Result(GameConstants.WindowResult.Other);
				Destroy(this.gameObject);
			}
			else
			{
				//購入キャンセルor閉じる
				m_Result(GameConstants.WindowResult.Cancel);
				Destroy(this.gameObject);
			}

		}, m_ProductItem.product_id, m_ProductItem.game_id, m_ProductItem);
	}
}
