/*
 * Shows a purchase dialog for one shop item: Create instantiates the prefab and Init stores the
 * result callback, position and item number, while pressing buy hides the dialog, opens a
 * confirmation window and reports that window's answer through the callback before destroying
 * itself.
 */
using UnityEngine;
using System;


public class AcShopItemBuyDialog : IndividualWebItemBuyDialog
{
	//コンストラクタ
	public AcShopItemBuyDialog()
	{
	}

	public static AcShopItemBuyDialog Create(Action<GameConstants.WindowResult> res, IndividualWebItemBuyDialog.ProductSituationCodeType _situationCodeType, int _item_no)
	{
		//prefabの生成
		AcShopItemBuyDialog acShopitemBuyDialog = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "AcShopItemBuyDialog").GetComponent<AcShopItemBuyDialog>();

		// Init must run before the dialog is used, because the buy handler calls the callback that
		// Init stores.
		acShopitemBuyDialog.Init(res, _situationCodeType, _item_no);
		return acShopitemBuyDialog;
	}

	//初期設定する時はInitの後、ない時はCreateの後
	protected void Init(Action<GameConstants.WindowResult> res, IndividualWebItemBuyDialog.ProductSituationCodeType _situationCodeType, int _item_no)
	{
		//結果
		m_Result = res;

		//位置の初期化
		transform.localPosition = new Vector3(0f, 0f, -5f);

		//商品の情報を更新
		StartCoroutine(InfoUpdate());

		m_ItemNo = _item_no;

		SetStuetion(_situationCodeType);
	}

	//購入ボタン押下処理
	protected override void ItemBuyEnterExec()
	{
		gameObject.SetActive(false);

		// Every answer ends by destroying this dialog; YES and Cancel are passed through
		// unchanged, and any other result is reported as ForceYes.
		SecondJobChangeUnlockItemBuyEnterWindow.Create((res) =>
		{
			if (res == GameConstants.WindowResult.YES)
			{
				m_Result(GameConstants.WindowResult.YES);
				Destroy(gameObject);
			}
			else if (res == GameConstants.WindowResult.Cancel)
			{
				m_Result(GameConstants.WindowResult.Cancel);
				Destroy(gameObject);
			}
			else
			{
				m_Result(GameConstants.WindowResult.ForceYes);
				Destroy(gameObject);
			}
		}, m_ProductItem.product_id, m_ProductItem.game_id, m_ProductItem);
	}
}
