/*
 * Runs one gacha spin as a coroutine. It first reloads an incomplete prize list, then checks the
 * ticket or gem balance for paid spins and asks the player to confirm a cost summary. It then
 * sends the purchase and branches on the server's result. On success it refreshes coin data,
 * decides whether a follow-up spin may be offered, and starts the normal or continued result
 * direction. On failure it shows an error dialog or opens the gem-adding flow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;
using UGUI;
using SystemExtension.Text.StringBuilder;

namespace PaidShop
{
	using DirData = GachaDirection.GachaDirection.DispData;

	public partial class PaidShopManager : MonoBehaviour
	{
		/// <summary>抽選を実施して演出を開始する</summary>
		public IEnumerator SpinExec( GachaSpinData spinData, bool isContinue)
		{
			// isBusy is raised for the whole run and lowered before the early returns for
			// shortages or a declined confirmation, and again at the normal end.
			isBusy = true;

			//景品リストが未取得、または揃っていない場合は取得し直す
			if( spinData.info.gacha_prize == null || spinData.info.gacha_prize.Length < spinData.info.gacha_prize_count)
			{
				CommonUtilBase.CreateConnectDialog();
				yield return PaidShopUtil.GetGachaPrizeList(
					( list, res ) =>
					{
						spinData.info.gacha_prize = list;
					},
					spinData.info.gacha_id,
					0,
					true,
					this);

				CommonUtilBase.DeleteConnectDialog();
			}

			string purchaseKey = string.Empty;
			string unitText = string.Empty;

			// purchaseKey stays empty on every branch, and only unitText differs between ticket
			// and gem spins.
			if( spinData.type == SpinType.Free)
			{
				purchaseKey = "";
			}
			else if( spinData.type == SpinType.Real)
			{
				//チケットが足りない
				if( gemData.ticket < spinData.set.price)
				{
					var ticketDialog = UGUI.OkDialog.Create( null, StringTable.GetStringTable(StringTable.TableData.SHOP_PURCHASE_ERR),
						StringTable.GetStringTable(StringTable.TableData.GACHA_TICKET_SHORTAGE), UGUI.DialogBase.BackgroundType.BACK_CLOSE);

					// The lambda returns the dialog itself, so the coroutine resumes once that
					// object converts to false after the dialog closes.
					yield return new WaitWhile(() => ticketDialog);

					isBusy = false;
					yield break;
				}

				purchaseKey = "";
				unitText = StringTable.GetStringTable(StringTable.TableData.SHOP_UNIT_TICKET);
			}
			else
			{
				//Gemが足りない
				if( gemData.gem < spinData.set.price)
				{
					// isBusy is cleared before the AddGem coroutine starts, because this run ends
					// here.
					isBusy = false;
					StartCoroutine( AddGem());
					yield break;
				}

				purchaseKey = "";
				unitText = StringTable.GetStringTable(StringTable.TableData.SHOP_UNIT_GEM);
			}

			//無料ガチャ以外は購入確認を行う
			if( spinData.type != SpinType.Free)
			{
				var body = new StringBuilder();

				// The highest coin_expense_type_id over all sets picks the notice text. For sets
				// with 1 and 3 the result is 3. Any value other than 2 or 3, including 0 for an
				// empty set list, falls back to the type 1 text.
				int expenseType = 0;
				foreach( var gachaSet in spinData.info.gacha_set)
				{
					expenseType = Math.Max( expenseType, gachaSet.coin_expense_type_id);
				}

				switch( expenseType)
				{
					case 2:
						body.AppendLine( StringTable.GetStringTable(StringTable.TableData.GACHA_EXPENSE_TYPE_2));
						break;
					case 3:
						body.AppendLine( StringTable.GetStringTable(StringTable.TableData.GACHA_EXPENSE_TYPE_3));
						break;
					default:
						body.AppendLine( StringTable.GetStringTable(StringTable.TableData.GACHA_EXPENSE_TYPE_1));
						break;
				}

				body.AppendLine( spinData.info.name);
				// Fills the confirmation line with the label, price, unit text, stack count and
				// the times suffix.
				body.AppendLineFormat( StringTable.GetStringTable(StringTable.TableData.GACHA_PURCHASE_CONFIRM_FORMAT),
					new object[] { StringTable.GetStringTable(StringTable.TableData.GACHA_PURCHASE_CONFIRM_LABEL), spinData.set.price, unitText,
						spinData.set.stack, StringTable.GetStringTable(StringTable.TableData.SYSTEM_TIMES_OPEN) });
				body.AppendLine();
				body.AppendLineFormat( StringTable.GetStringTable(StringTable.TableData.GACHA_GEM_HOLDING_FORMAT),
					new object[] { gemData.gem, gemData.paidGem, gemData.freeGem });

				bool result = false;
				// result only changes through the callback, so a dialog closed without an answer
				// leaves it false and counts as a decline.
				var yesNodialog = UGUI.YesNoDialog.Create( ( bool res)=>
				{
					result = res;
				}, StringTable.GetStringTable(StringTable.TableData.GACHA_PURCHASE_CONFIRM),
				body.ToString(), UGUI.DialogBase.BackgroundType.BACK_CLOSE);

				yield return new WaitWhile(() => yesNodialog);

				if( result == false)
				{
					isBusy = false;
					yield break;
				}
			}

			//ガチャの抽選を行う
			CommonUtilBase.CreateConnectDialog();
			GachaPurchaseInfo resultInfo = null;

			yield return PaidShopUtil.PurchaseExec(
				( res ) =>
				{
					resultInfo = res;
				},
				spinData.info.gacha_id,
				spinData.set,
				purchaseKey,
				this);

			// Price-switching gachas are queried again after the purchase, and both windows
			// refresh their prices.
			if( spinData.info.switch_prices)
			{
				yield return IsGachaOpen( spinData.info, null);
				window.UpdatePrice();
				detailWindow.UpdatePrice();
			}

			string errorMessage = string.Empty;
			GachaPurchaseInfo.PurchaseResult purchaseResult = resultInfo.GetPurchaseResult();
			bool isNotMoneyDialog = false;

			// エラー処理
			switch( purchaseResult)
			{
				case GachaPurchaseInfo.PurchaseResult.PurchaseOk:
				{
					// 成立
					bool getCoinOk = false;
					// The balance is reloaded after a successful purchase. If it fails, the
					// connect dialog closes and the init-failure close task takes over.
					yield return UpdateCoinInfo( ( gem,ticket,okay) =>
					{
						getCoinOk = okay;
					});

					if( getCoinOk == false)
					{
						CommonUtilBase.DeleteConnectDialog();
						StartCoroutine( InitFailCloseTask( InitResult.Fail_GetGem));
						yield break;
					}

					bool continueOk = true;

					if( spinData.info.box_flg)
					{
						int closeCount = 0;
						yield return GetGachaAcquired(spinData.info, ( count) => {
							closeCount = count;
						});

						//残りの数が指定のセット数以下の場合は次へ進めない。
						continueOk = ( spinData.info.gacha_prize_count - closeCount) >= spinData.set.stack;
					}

					if( spinData.type == SpinType.Free)
					{
						// A free spin refreshes its remaining count from the server and never
						// offers a continue.
						yield return IsGachaOpen( spinData.info, null);
						freeGachaRemainData.remainCount = spinData.info.free_remaining;
						continueOk = false;
					}
					else if( spinData.info.switch_prices)
					{
						continueOk = false;
					}

					lastSpinGacha = spinData;

					detailWindow.UpdateTag();

					DirData dispData = default(DirData);
					dispData.continueOk = continueOk;
					dispData.gemOk = true;
					// Tickets are offered only if the platform enables them and at least one set
					// accepts tickets.
					dispData.ticketOk = TorrelixSetting.Instance.GetDataOnPlatform().EnableGachaTicket
						&& Array.Find( spinData.info.gacha_set, gachaSet => gachaSet.is_ticket_available) != null;
					// The movie is skipped when there is at most one prize or no rare prize
					// exists.
					dispData.skipMovie = ( spinData.info.gacha_prize_count <= 1 || spinData.info.isRareExist == false);

					//演出開始
					if( isContinue)
					{
						// The running direction must reach its sleep state before the continued
						// direction starts.
						yield return direction.SleepDirectionTask();
						direction.StartContinueDirection( resultInfo, dispData);
					}
					else
					{
						direction.StartDirection( resultInfo, dispData);
					}
					break;
				}
				case GachaPurchaseInfo.PurchaseResult.SaleNot:
				case GachaPurchaseInfo.PurchaseResult.GachaTicketNot:
				case GachaPurchaseInfo.PurchaseResult.GachaTicketShortage:
				case GachaPurchaseInfo.PurchaseResult.FreeGachaNonExecutable:
				case GachaPurchaseInfo.PurchaseResult.GetProductImpossible:
				// Listed server errors and any unknown result share the generic gacha error text.
				default:
					// サーバー側のエラー
					errorMessage = StringTable.GetStringTable(StringTable.TableData.SYSTEM_GACHA_ERROR);
					break;
				case GachaPurchaseInfo.PurchaseResult.PointShortage:
					// A point shortage shows no error text and opens AddGem after isBusy is
					// cleared.
					isNotMoneyDialog = true;
					break;
				case GachaPurchaseInfo.PurchaseResult.FreeGachaNot:
					if( spinData.type == SpinType.Free)
					{
						yield return IsGachaOpen( spinData.info, null);
						freeGachaRemainData.remainCount = spinData.info.free_remaining;
					}
					errorMessage = StringTable.GetStringTable(StringTable.TableData.GACHA_FREE_NOT);
					break;
				case GachaPurchaseInfo.PurchaseResult.PurchaseLimitOver:
					errorMessage = StringTable.GetStringTable(StringTable.TableData.GACHA_PURCHANSE_LIMIT);
					break;
				case GachaPurchaseInfo.PurchaseResult.IpAddressBlocked:
					errorMessage = StringTable.GetStringTable(StringTable.TableData.GACHA_IP_ADDRESS_BLOCKED);
					break;
			}

			CommonUtilBase.DeleteConnectDialog();

			// Only results that set a message show the error dialog, which is waited on before the
			// flag is cleared.
			if( errorMessage != string.Empty)
			{
				var errorDialog = UGUI.OkDialog.Create( null, StringTable.GetStringTable(StringTable.TableData.SHOP_PURCHASE_ERR),
					errorMessage, UGUI.DialogBase.BackgroundType.BACK_CLOSE);

				yield return new WaitWhile(() => errorDialog);
			}

			isBusy = false;

			if( isNotMoneyDialog)
			{
				StartCoroutine( AddGem());
			}
		}
	}

}
