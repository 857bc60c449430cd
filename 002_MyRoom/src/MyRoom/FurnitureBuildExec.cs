/*
 * Runs the flow for spending time-shortening items on a furniture build slot. A static factory
 * makes an empty host GameObject that carries this component and a manager. StartExec then reads
 * the shortening item id from constant data, loads bag and warehouse contents, and opens the
 * shortening menu with its callbacks bound. If the chosen count is more than the player holds, a
 * direct purchase window opens first. The bought items are then collected from a system mail
 * before the shortening request is sent. Cancel, failed setup and a successful request all call
 * the stored callback and destroy the host, and OnDestroy then removes the menu and purchase
 * window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GuildRoomField;

namespace MyRoom
{
	/// <summary>
	/// 家具アイテム生成実行クラス.
	/// </summary>
	public class FurnitureBuildExec : MonoBehaviour
	{
		/// <summary>終了時の表示先コールバック.</summary>
		private Action dst = null;

		/// <summary>家具アイテム生成管理クラス.</summary>
		private FurnitureBuildManager manager = null;

		/// <summary>時短アイテムメニュー.</summary>
		private FurnitureBuildShorteningMenu shorteningMenu = null;

		/// <summary>時短アイテムメニュー生成プレハブパス.</summary>
		private const string ShorteningMenuPrefasPath = "ui/MyRoom/FurnitureBuild/FurnitureBuildShorteningMenu";

		/// <summary>時短アイテム購入メニュー.</summary>
		private ACShopDirectPurchaseWindow shorteningItemBuyMenu = null;

		/// <summary>
		/// The callback res is stored in dst and is invoked when the flow ends. The request later
		/// sends manager.selectSlotIdx, which only SetSelectFurnitureBuildInfo sets here.
		/// </summary>
		public static FurnitureBuildExec CreateExecObj(Action res)
		{
			GameObject obj = new GameObject();

			FurnitureBuildExec exec = obj.AddComponent<FurnitureBuildExec>();

			exec.dst = res;

			exec.manager = new FurnitureBuildManager();

			return exec;
		}

		/// <summary>
		/// The returned Coroutine completes once the menu has been shown or setup has failed, not
		/// when the player finishes with the menu.
		/// </summary>
		public Coroutine StartExec()
		{
			return this.StartCoroutine(this.Exec());
		}

		private IEnumerator Exec()
		{
			bool initResult = false;
			// initResult stays false unless InitManager reports success through the lambda.
			yield return this.StartCoroutine(this.InitManager((bool complete) =>
			{
				initResult = complete;
			}));

			if (initResult)
			{
				this.CreateShorteningExec();
			}
			else
			{
				// Setup failed, so the flow ends at once: the caller is notified and the host is
				// destroyed without any menu being created.
				this.manager = null;
				this.dst();

				Destroy(this.gameObject);
			}
		}

		private IEnumerator InitManager(System.Action<bool> result)
		{
			// GetIntValueTry gives a nullable; if the constant is missing, InitManager reports
			// failure and no connection is made.
			var shorteningItemId = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry(GameConstants.MY_ROOM_SHORTENING_ITEM);

			if (shorteningItemId.HasValue)
			{
				// 時短アイテムアイテム信報取得.
				ItemElement shorteningItemInfo = GlobalResources.GLOBAL_RESOURCES.itemData.find(shorteningItemId.Value);

				this.manager.shorteningItemInfo = shorteningItemInfo;

				// The connecting dialog stays up for the whole bag and warehouse fetch and is
				// removed only after both lists arrive.
				CommonUtilBase.CreateConnectDialog();

				yield return this.StartCoroutine(this.UpdateInventryInfo());

				CommonUtilBase.DeleteConnectDialog();

				// 成功.
				result(true);
			}
			else
			{
				// 失敗.
				result(false);
			}
		}

		/// <summary>
		/// 所持アイテム情報を更新する.
		/// </summary>
		/// <returns>処理.</returns>
		private IEnumerator UpdateInventryInfo()
		{
			// 所持アイテム取得判定フラグ.
			bool isUpdateBagEnd = false;

			// Both list requests are started before waiting, so they run at the same time and each
			// sets its own flag.
			bool isUpdateWarehouseEnd = false;

			// 鞄情報取得.
			CommonApi.ListupBagStart((InventoryListResponsePacket.Bag[] bagInfo, int cap) =>
			{
				// 鞄情報を格納する.
				this.manager.bagList.AddRange(bagInfo);
				isUpdateBagEnd = true;
			});

			// 倉庫情報取得.
			CommonApi.ListupGarageStart((InventoryListResponsePacket.Bag[] warehouseInfo, int cap) =>
			{
				// 倉庫情報を格納する.
				this.manager.warehouseList.AddRange(warehouseInfo);
				isUpdateWarehouseEnd = true;
			});

			// 鞄と倉庫の情報取得が終わるまで待つ.
			while (!isUpdateBagEnd || !isUpdateWarehouseEnd)
			{
				// Polls once per frame until both callbacks have set their flags.
				yield return null;
			}
		}

		private void CreateShorteningExec()
		{
			// The available count is used as both the starting and the maximum value. For example,
			// with 3 available the counter starts at 3 and cannot go above 3.
			int num = manager.GetAvailableShorteningItemNum();

			this.shorteningMenu = this.CreateShorteningMenu();
			this.SetShorteningMenuText(this.shorteningMenu);
			// Labels are filled before the callbacks are bound. The callbacks include updateExec,
			// which fills the two time labels.
			this.SetShorteningMenuExec(this.shorteningMenu);

			this.shorteningMenu.countNowValue = num;
			this.shorteningMenu.countMaxValue = num;
			this.shorteningMenu.useNumLabelText = num.ToString();
		}

		private FurnitureBuildShorteningMenu CreateShorteningMenu()
		{
			var buildShorteningMenu = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/MyRoom/FurnitureBuild/FurnitureBuildShorteningMenu");

			var returnMenu = buildShorteningMenu.GetComponent<FurnitureBuildShorteningMenu>();

			return returnMenu;
		}

		/// <summary>
		/// Both ref parameters are only read and copied into the manager.
		/// </summary>
		public void SetSelectFurnitureBuildInfo(ref int slotIdx, ref System.DateTime finishTime)
		{
			this.manager.selectSlotIdx = slotIdx;
			this.manager.selectFinishTime = finishTime;
		}

		private void SetShorteningMenuText(FurnitureBuildShorteningMenu menu)
		{
			menu.titleLabelText = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_MYROOM_SHORTENING_TITLE);

			// The before and after rows both show the same item name. Only the time labels differ,
			// and they stay empty until updateExec runs.
			menu.beforNameLabelText = manager.shorteningItemInfo.jpName;
			menu.afterNameLabelText = manager.shorteningItemInfo.jpName;

			menu.msgLabelText = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_MYROOM_SHORTENING_MSG), manager.shorteningItemInfo.jpName);

			menu.beforTimeLabelText = string.Empty;
			menu.afterTimeLabelText = string.Empty;

			menu.possessionTextLabelText = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_MYROOM_SHORTENING_POSSESSION);
			// Shows the count held in bag and warehouse together. ShorteningMenuClickUse compares
			// the chosen count against this value.
			menu.possessionNumLabelText = this.manager.GetPossessionShorteningItemNum().ToString();

			menu.useTextLabelText = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_MYROOM_SHORTENING_USE_TEXT);
			menu.useNumLabelText = string.Empty;

			menu.useButtonLabelText = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_MYROOM_SHORTENING_USE_BUTTON);
			menu.cancelButtonLabelText = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_DEFAULT_CANCEL);
		}

		private void SetShorteningMenuExec(FurnitureBuildShorteningMenu menu)
		{
			menu.ClickBackExec = this.ShorteningMenuClickBack;
			menu.ClickBackKey = this.ShorteningMenuClickBackKey;
			menu.ClickUseExec = this.ShorteningMenuClickUse;
			menu.CountUpdateExec = this.ShorteningMenuUpdateCountNum;
			menu.updateExec = this.ShorteningMenuUpdateDispTime;
		}

		/// <summary>
		/// Unbinding the callbacks makes further menu input do nothing while a purchase or request
		/// is pending. Each path that returns to the menu binds them again.
		/// </summary>
		private void ResetShorteningMenuExec(FurnitureBuildShorteningMenu menu)
		{
			menu.ClickBackExec = null;
			menu.ClickBackKey = null;
			menu.ClickUseExec = null;
			menu.CountUpdateExec = null;
			menu.updateExec = null;
		}

		private void ShorteningMenuClickBack()
		{
			this.ResetShorteningMenuExec(this.shorteningMenu);

			this.dst();

			Destroy(this.gameObject);
		}

		private void ShorteningMenuClickBackKey()
		{
			this.ShorteningMenuClickBack();
		}

		private void ShorteningMenuClickUse()
		{
			this.ResetShorteningMenuExec(this.shorteningMenu);

			int possessionNum = this.manager.GetPossessionShorteningItemNum();

			// Worked example: with 5 chosen and 3 held, buyUseShorteningAmount becomes 2 and the
			// purchase window asks for 2. With 3 or fewer chosen, the held items are used
			// directly.
			if (this.shorteningMenu.countNowValue > possessionNum)
			{
				// 使用アイテム個数を設定しておく.
				this.manager.buyUseShorteningAmount = this.shorteningMenu.countNowValue - possessionNum;

				// The menu is hidden rather than destroyed, so ACShopShorteningExec can show it
				// again if the purchase is cancelled.
				this.shorteningMenu.gameObject.SetActive(false);

				this.shorteningItemBuyMenu = ACShopDirectPurchaseWindow.Create((res) =>
				{
					this.ACShopShorteningExec(res == GameConstants.WindowResult.OK);
				}, IndividualWebItemBuyDialog.ProductSituationCodeType.furniture_create, this.manager.shorteningItemInfo.itemNo, this.shorteningMenu.countNowValue - possessionNum);
			}
			else
			{
				this.StartCoroutine(this.useShorteningItem());
			}
		}

		private void ShorteningMenuUpdateCountNum(int count)
		{
			this.shorteningMenu.useNumLabelText = count.ToString();

			// The count goes to the manager, and the next ShorteningMenuUpdateDispTime reads the
			// manager's usedRemainingTime.
			this.manager.SetUseShorteningNum(count);
		}

		/// <summary>
		/// Runs as the menu's per-update callback. It shows the remaining time now and the
		/// remaining time if the chosen items are used.
		/// </summary>
		private void ShorteningMenuUpdateDispTime()
		{
			// 現在の制作終了残日時.
			TimeSpan beforTime = this.manager.remainingTime;

			// 時短アイテムを使用した際の残り日時.
			TimeSpan afterTime = new TimeSpan();

			// 制作終了時間が経過していれば時短アイテムの UI を操作できないようにする.
			if (beforTime.TotalSeconds <= 0)
			{
				afterTime = new TimeSpan();

				string restTimeText = CommonApi.GetRestTimeText(afterTime, false);
				this.shorteningMenu.afterTimeLabelText = restTimeText;
				this.shorteningMenu.beforTimeLabelText = restTimeText;

				// Once the build has already finished, the use button is disabled and greyed, and
				// both labels show zero.
				this.shorteningMenu.useButtonColliderEnable = false;
				this.shorteningMenu.useButtonTextColor = Color.gray;
				this.shorteningMenu.useButtonColor = Color.gray;

				// 表示の更新はこれ以上必要ないのでメソッドをヌルにしておく.
				this.shorteningMenu.updateExec = null;
				return;
			}

			// 時短アイテム適応前の表示.
			this.shorteningMenu.beforTimeLabelText = CommonApi.GetRestTimeText(beforTime, false);

			// 時短アイテム使用時の制作終了予測時間.
			afterTime = this.manager.usedRemainingTime - System.DateTime.Now;

			// 制作終了時間が経過していれば.
			if (afterTime.TotalSeconds <= 0)
			{
				// A predicted finish in the past is shown as zero. For example, an end time 30
				// seconds ago displays as a zero rest time, not as a negative one.
				afterTime = new TimeSpan();
			}

			// 時短アイテム適応後の表示.
			this.shorteningMenu.afterTimeLabelText = CommonApi.GetRestTimeText(afterTime, false);
		}

		private IEnumerator TransferShorteningExec(System.Action<ServerApiResult> dst)
		{
			// The result stays FAIL unless the response callback runs and overwrites it.
			ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;

			// Sends the selected slot, the item number and countNowValue. That count is the full
			// chosen count, including any items just bought.
			yield return NetManager.inst.ExchangePacket<MyRoomFurnitureBuildShorteningResponsePacket>((MyRoomFurnitureBuildShorteningResponsePacket res) => 
			{
				result = res.Result;
			},new MyRoomFurnitureBuildShorteningRequestPacket(this.manager.selectSlotIdx, this.manager.shorteningItemInfo.itemNo, this.shorteningMenu.countNowValue));

			dst(result);
		}

		private IEnumerator DrawerShorteningItemShopBox(System.Action<bool> dst)
		{
			// メール一覧.
			List<MailInfo> mailList = new List<MailInfo>();

			// 時短アイテムが添付されたメール.
			MailInfo? shorteningMail = null;

			// メール一覧取得.
			yield return CommonApi.MailLoadListStart((MailInfo[] res) =>
			{
				mailList.AddRange(res);
			}, MailGroup.SYSTEM);

			// 時短アイテムが添付されたメールを探す.
			for (int i = 0; i < mailList.Count; i++)
			{
				// Takes the first system mail that has attachments and whose attached item number
				// is the shortening item.
				if (mailList[i].appended_item_count > 0 && mailList[i].appended_item_no == this.manager.shorteningItemInfo.itemNo)
				{
					shorteningMail = mailList[i];
					break;
				}
			}

			// With no matching mail, false is reported and buyShorteningItemExec ends the flow.
			if (!shorteningMail.HasValue)
			{
				dst(false);
				yield break;
			}

			// 添付アイテムの受け取り.
			yield return CommonApi.MailGainItemStart((ServerApiResult res) =>
			{
			}, MailGroup.SYSTEM, shorteningMail.Value.mail_no, this.manager.buyUseShorteningAmount);

			// The gain callback is empty. Reaching this line means a matching mail was found and
			// the gain request for buyUseShorteningAmount items finished.
			dst(true);
		}

		private void ACShopShorteningExec(bool isBuy)
		{
			if (isBuy)
			{
				// The purchase succeeded. A result window is shown, and closing it starts
				// collecting the items and sending the request.
				GameObject obj = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, ShorteningItemBuyResultWindow.kResourcePath, false);
				var resultWindow = obj.GetComponent<ShorteningItemBuyResultWindow>();

				resultWindow.SetCommodity(shorteningItemBuyMenu.product_name, shorteningItemBuyMenu.product_stack, shorteningItemBuyMenu.product_buy_amount, manager.shorteningItemInfo.itemNo);
				// Total bought is stack size times purchase count; for example, a stack of 1
				// bought 2 times gives 2. It is passed with the amount needed for this use.
				resultWindow.SetAmount(shorteningItemBuyMenu.product_stack * shorteningItemBuyMenu.product_buy_amount, manager.buyUseShorteningAmount);

				resultWindow.callback = () =>
				{
					this.StartCoroutine(this.buyShorteningItemExec());
				};

				return;
			}

			// The purchase was cancelled. The hidden menu is shown again and its callbacks are
			// rebound so the player can choose again.
			this.shorteningMenu.gameObject.SetActive(true);
			this.SetShorteningMenuExec(this.shorteningMenu);
		}

		private IEnumerator useShorteningItem()
		{
			// 通信中アイコン.
			CommonUtilBase.CreateConnectDialog();

			ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;

			yield return this.StartCoroutine(this.TransferShorteningExec((ServerApiResult res) =>
			{
				result = res;
			}));

			// 通信中アイコン終了.
			CommonUtilBase.DeleteConnectDialog();

			if (result == ServerApiResult.GAMEAPIRESULT_OK)
			{
				// フォームに戻る.
				dst();

				Destroy(this.gameObject);
			}
			else
			{
				// The request was refused. The menu stays open with its callbacks rebound so the
				// player can retry or cancel, and the error dialog is shown.
				this.SetShorteningMenuExec(this.shorteningMenu);
				yield return this.StartCoroutine(this.ErrorDialogDisp(result));
			}
		}

		private IEnumerator buyShorteningItemExec()
		{
			bool isOK = false;

			// 通信中アイコン.
			CommonUtilBase.CreateConnectDialog();

			yield return this.StartCoroutine(this.DrawerShorteningItemShopBox((bool res) =>
			{
				isOK = res;
			}));

			// No matching mail was found. The connecting dialog is removed and the flow ends
			// without sending the request.
			if (!isOK)
			{
				// 通信中アイコン終了.
				CommonUtilBase.DeleteConnectDialog();

				dst();

				Destroy(this.gameObject);
				yield break;
			}

			// The purchased items are now held, so the pending purchase amount is cleared before
			// the request is sent.
			this.manager.buyUseShorteningAmount = 0;

			ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;

			yield return this.StartCoroutine(this.TransferShorteningExec((ServerApiResult res) =>
			{
				result = res;
			}));

			// 通信中アイコン終了.
			CommonUtilBase.DeleteConnectDialog();

			if (result == ServerApiResult.GAMEAPIRESULT_OK)
			{
				// フォームに戻る.
				dst();

				Destroy(this.gameObject);
			}
			else
			{
				yield return this.StartCoroutine(this.ErrorDialogDisp(result));

				// The menu stays hidden after a purchase, so a refused request ends the flow too.
				dst();

				Destroy(this.gameObject);
			}
		}

		/// <summary>エラーダイアログ表示.</summary>
		private IEnumerator ErrorDialogDisp(ServerApiResult result)
		{
			string errMsg = string.Empty;

			// Only these two results get a specific message; any other failure shows the title
			// with an empty message.
			if (result == ServerApiResult.GAMEAPIRESULT_NOSUCH_BUILDUP_DATA || result == ServerApiResult.GAMEAPIRESULT_TOO_LOW_COSTITEM)
			{
				errMsg = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_MYROOM_SHORTENING_ERR_002);
			}

			// The dialog's close callback is empty and the coroutine ends at once, so callers do
			// not wait for the player to close it.
			var dialog = OkWindowExec.Create((isOk) =>
			{
			}, StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_MYROOM_SHORTENING_ERR_TITLE), errMsg);

			yield break;
		}

		/// <summary>
		/// The menu and purchase window are created under the UI root, so they are destroyed here
		/// explicitly when the host goes away.
		/// </summary>
		private void OnDestroy()
		{
			manager = null;

			if (this.shorteningMenu != null)
			{
				Destroy(this.shorteningMenu.gameObject);
			}

			if (shorteningItemBuyMenu != null)
			{
				Destroy(this.shorteningItemBuyMenu.gameObject);
			}
		}
	}
}
