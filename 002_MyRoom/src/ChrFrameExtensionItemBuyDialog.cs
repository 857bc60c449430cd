/*
 * A purchase dialog for the character frame extension item, built on IndividualWebItemBuyDialog.
 * Create instantiates the prefab and calls Init, which stores the result callback, centres the
 * dialog and stretches a collider-backed sprite past the screen edges to block input to UI
 * beneath. Init then reads the item number from constant data and starts the base InfoUpdate
 * coroutine. ItemBuyEnterExec sets m_IsItemBuy and sends the consume request. Its callback shows
 * an OK window whose button reports Success or Cancel and destroys the dialog. While the flag is
 * set, ItemAvailableCheck returns without waiting on ItemBuyTask.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public partial class ChrFrameExtensionItemBuyDialog : IndividualWebItemBuyDialog
{
	/// <summary>
	/// Assigned in the prefab; Init resizes it and adds its BoxCollider.
	/// </summary>
	[SerializeField]
	UISprite m_BackFrameSprite; // パネルを黒くぬるやつ


	/// <summary>
	/// True from the start of ItemBuyEnterExec until the server callback runs.
	/// </summary>
	private bool m_IsItemBuy; // アイテム購入確定したかどうかのフラグ

	
	//------------------------------------
	// 生成
	public static ChrFrameExtensionItemBuyDialog Create(Action<GameConstants.WindowResult> res)
	{
		// The prefab must have this component, or Init is called on null and throws.
		ChrFrameExtensionItemBuyDialog dialog = CommonApi.CreateUi( GameConstants.UI_ROOT_PATH, "InGame/Prefab/ChrFrameExtensionItemBuyWindow").GetComponent<ChrFrameExtensionItemBuyDialog>();

		dialog.Init(res);

		return dialog;
	}

	//------------------------------------
	// 初期化
	protected void Init(Action<GameConstants.WindowResult> res)
	{
		// 結果コールバック登録
		m_Result = res;

		// ポジションを設定
		this.transform.localPosition = new Vector3(0.0f,0.0f,-50);

		// BGサイズの設定
		m_BackFrameSprite.transform.localScale = new UnityEngine.Vector3(GameSystemBase.UIRootWidth + 10.0f, GameSystemBase.UIRootHeight + 10.0f, 0.0f); // 画面よりすこーしフチを作る

		// 黒くぬるやつが下のボタンたちをさえぎっちゃうので、コライダー付けて押せないようにする
		m_BackFrameSprite.gameObject.AddComponent<BoxCollider>();

		// 値チェック
		ConstElement constData = GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.CHR_FRAME_EXTENSION_ITEM_NO );
		// If the constant is missing, m_ItemNo keeps its inherited value. int.Parse throws
		// FormatException if value[0] is not numeric.
		if( constData != null )
		{
			// 衣装枠追加はItemNoを定数で持つようになっているので使う
			m_ItemNo = int.Parse(constData.value[0]);
		}

		// 情報の更新開始
		StartCoroutine(InfoUpdate());
	}
	//------------------------------------
	// 購入所持判定で使用
	override protected IEnumerator ItemAvailableCheck()
	{
		// 購入確定済みなら待たない
		if (!m_IsItemBuy)
		{
			yield return ItemBuyTask();
		}
	}

	//------------------------------------
	// 購入処理開始
	override protected void ItemBuyEnterExec ()
	{
		// Set before the request so ItemAvailableCheck skips ItemBuyTask while a purchase is in
		// progress.
		m_IsItemBuy = true;

		// ネットワーク待機開始
		CommonUtilBase.CreateConnectDialog();

		// The callback clears m_IsItemBuy right after creating the OK window, before the user
		// presses OK.
		CommonApi.ShopProductConsumeAtTitleStartByGameProductId( (dst) => 
			{
				// 購入成功
				if (dst == ServerApiResult.GAMEAPIRESULT_OK)
				{
					
					// ネットワーク解除
					CommonUtilBase.DeleteConnectDialog();

					// ダイアログの起動
					OkWindowExec.Create(( bool res )=>
						{
							// ブランド選択メニューに移行
							m_Result(GameConstants.WindowResult.Success);

							// 購入ウィンドウを削除
							UnityEngine.Object.Destroy(this.gameObject);
						},StringTable.GetStringTable(StringTable.TableData.SYS_ITEM_BUY_YES),StringTable.GetStringTable(StringTable.TableData.SYS_ITEM_BUY_YES_TEXT), true, false);
				}
				// 他のエラーその他エラー(失敗)
				else
				{
					// 購入失敗　メッセージ表示してOKをおすと終了
					
					// ネットワーク解除
					CommonUtilBase.DeleteConnectDialog();

					// Windowの生成
					OkWindowExec.Create((bool res )=>
						{
							// Any result other than GAMEAPIRESULT_OK is reported to the caller as
							// Cancel.
							m_Result(GameConstants.WindowResult.Cancel);

							// 購入ウィンドウを削除
							UnityEngine.Object.Destroy(this.gameObject);
						},
						StringTable.GetStringTable(StringTable.TableData.SYS_ITEM_BUY_NO),
						StringTable.GetStringTable(StringTable.TableData.SYS_ITEM_BUY_NO_TEXT), true, false);
				}

				// 購入処理の終了
				m_IsItemBuy = false;
			},AccountInfo.inst, m_ProductItem.game_product_id, 0);
	}									   
}
