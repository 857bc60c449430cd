/*
 * Handles the gacha window's button presses and loads the account's character list from the
 * server. ButtonClickExec is a coroutine that branches on the pressed object's name. m_IsClick
 * works as a re-entry lock, and every branch has to clear it, either at once or inside a dialog or
 * purchase callback; if a branch leaves it set, every later press is ignored. Pull buttons check
 * the ban level and the balance before calling GachaWindowManager.PurchaseExec. SetPlayerData
 * authenticates, gathers the character list and avatar packets through a packet event handler,
 * fills the static m_PlayerInfo, then unsubscribes and ends auth.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GachaWindow : UiPanelControl
{
	/// <summary>ボタンを押した時の挙動</summary>
	/// <param name="component">押されたボタン</param>
	IEnumerator ButtonClickExec(GameObject component)
	{
		// A press that arrives while an earlier one is still being handled is dropped.
		if (m_IsClick)
		{
			yield break;
		}
		m_IsClick = true;

		switch (component.name)
		{
			// The lock is released before the coin buy page opens, so this window stays clickable
			// while the page is shown.
			case "Pr_GachaDetailCtrl":
				//クリック可能に戻す
				m_IsClick = false;
				// ゼニー購入置き場生成
				GachaWindowManager.inst.CreateCoinBuyPage(gameObject, "coin_buy");
				break;

			case "Pr_GachaDayLineup":
				// １回引く
				if (NON_BUY_BANLV <= NetManager.inst.banLv)
				{
					// Accounts whose banLv is at or above NON_BUY_BANLV cannot buy. The model
					// preview is hidden while the error dialog is up, and dismissing the dialog
					// restores the preview and releases the lock.
					m_PreviewControl.ModelDisp = false;
					OkWindowExec.Create((res) => {
						m_PreviewControl.ModelDisp = true;
						//クリック可能に戻す
						m_IsClick = false;
					},
					StringTable.GetStringTable(StringTable.TableData.CommonWindow_Error),
					StringTable.GetStringTable(StringTable.TableData.GachaWindow_NonBuyBanLv),
					true, false);
				}
				else
				{
					// Entry 0 of gacha_set is the single pull; entry 1 serves both the ten pull
					// and the gacha point pull.
					GachaSet oneGachaSet = m_GachaDetailInfo.gacha_set[0];
					// For example, a price of 300 with 200 coins is too little. The OK button of
					// the shortage dialog opens the coin buy page instead of restoring the
					// preview.
					if (m_NowCoinNum < oneGachaSet.price)
					{
						m_PreviewControl.ModelDisp = false;
						// ゼニー不足を通知する
						OkWindowExec.Create((o_res) => {
							// ゼニー購入置き場生成
							GachaWindowManager.inst.CreateCoinBuyPage(gameObject, GachaWindowManager.inst.NON_BUY_ERROR_MESSAGE);
							//クリック可能に戻す
							m_IsClick = false;
						},
						StringTable.GetStringTable(StringTable.TableData.CommonWindow_Error),
						StringTable.GetStringTable(StringTable.TableData.GachaWindow_NoZere),
						true, false);
					}
					else
					{
						//決済する
						CommonUtilBase.CreateConnectDialog();
						// The coroutine waits on PurchaseExec. The lock stays set until its
						// callback closes the connect dialog and hands the result to
						// PurchaseResultExec.
						yield return GachaWindowManager.PurchaseExec((info) => {
							CommonUtilBase.DeleteConnectDialog();
							PurchaseResultExec(info);
							m_IsClick = false;
						}, m_GachaDetailInfo.gacha_id, oneGachaSet,
							GameConstants.BUY_COIN, this);
					}
				}
				break;

			case "Pr_GachaPickUpLineup":
				// 10回引く
				if (NON_BUY_BANLV <= NetManager.inst.banLv)
				{
					m_PreviewControl.ModelDisp = false;
					OkWindowExec.Create((res) => {
						m_PreviewControl.ModelDisp = true;
						//クリック可能に戻す
						m_IsClick = false;
					},
					StringTable.GetStringTable(StringTable.TableData.CommonWindow_Error),
					StringTable.GetStringTable(StringTable.TableData.GachaWindow_NonBuyBanLv),
					true, false);
				}
				else
				{
					GachaSet tenGachaSet = m_GachaDetailInfo.gacha_set[1];
					// An equal balance is enough here, so a price of 3000 with 3000 coins goes
					// ahead to payment.
					if (m_NowCoinNum >= tenGachaSet.price)
					{
						//決済する
						CommonUtilBase.CreateConnectDialog();
						yield return GachaWindowManager.PurchaseExec((info) => {
							CommonUtilBase.DeleteConnectDialog();
							PurchaseResultExec(info);
							m_IsClick = false;
						}, m_GachaDetailInfo.gacha_id, tenGachaSet,
							GameConstants.BUY_COIN, this);
					}
					else
					{
						m_PreviewControl.ModelDisp = false;
						// ゼニー不足を通知する
						OkWindowExec.Create((o_res) => {
							// ゼニー購入置き場生成
							GachaWindowManager.inst.CreateCoinBuyPage(gameObject, GachaWindowManager.inst.NON_BUY_ERROR_MESSAGE);
							//クリック可能に戻す
							m_IsClick = false;
						},
						StringTable.GetStringTable(StringTable.TableData.CommonWindow_Error),
						StringTable.GetStringTable(StringTable.TableData.GachaWindow_NoZere),
						true, false);
					}
				}
				break;

			case "Pr_GachaPerform_Normal":
				// ガチャポイントで引く
				if (NON_BUY_BANLV > NetManager.inst.banLv)
				{
					// This pull also uses gacha_set[1], but it compares and pays with gacha points
					// instead of coins.
					GachaSet pointGachaSet = m_GachaDetailInfo.gacha_set[1];
					if (m_NowGachaPoint >= pointGachaSet.price)
					{
						//決済する
						CommonUtilBase.CreateConnectDialog();
						yield return GachaWindowManager.PurchaseExec((info) => {
							CommonUtilBase.DeleteConnectDialog();
							PurchaseResultExec(info);
							m_IsClick = false;
						}, m_GachaDetailInfo.gacha_id, pointGachaSet, "gacha_point", this);
					}
					else
					{
						m_PreviewControl.ModelDisp = false;
						// ガチャポイント不足を通知する
						OkWindowExec.Create((o_res) => {
							m_PreviewControl.ModelDisp = true;
							//クリック可能に戻す
							m_IsClick = false;
						},
						StringTable.GetStringTable(StringTable.TableData.CommonWindow_Error),
						StringTable.GetStringTable(StringTable.TableData.GachaWindow_NoGachaPoint),
						true, false);
					}
				}
				else
				{
					// Same ban rule as the coin pulls, written with the condition reversed.
					m_PreviewControl.ModelDisp = false;
					OkWindowExec.Create((res) => {
						m_PreviewControl.ModelDisp = true;
						//クリック可能に戻す
						m_IsClick = false;
					},
					StringTable.GetStringTable(StringTable.TableData.CommonWindow_Error),
					StringTable.GetStringTable(StringTable.TableData.GachaWindow_NonBuyBanLv),
					true, false);
				}
				break;

			case "Pr_GachaPerform_Resalt":
				// ガチャ表示モードをラインナップページに設定
				yield return WindowChange(WindowMode.LineUp);
				// The lock is released only after the mode change has finished.
				m_IsClick = false;
				break;

			case "RiddleShop_Top":
				// ガチャ表示モードをプレビューに設定
				yield return WindowChange(WindowMode.Preview);
				m_IsClick = false;
				break;

			case "Gacha_RandomAvatarPage":
				/// 性別切り替え
				SexChangeExec();
				m_IsClick = false;
				break;

			case "ShopRatePoint_Top":
				// 選択されたキャラクター情報を切り替える
				if (m_PlayerInfo != null && m_PlayerInfo.Length > 0)
				{
					// Steps through the characters and wraps around: with 3 characters, index 2
					// goes back to 0.
					m_PlayerInfoNo = (m_PlayerInfoNo + 1) % m_PlayerInfo.Length;
					Character_Change(m_PlayerInfoNo);
				}
				m_IsClick = false;
				break;

			case "Gacha_LawPage":
				// The avatar set index wraps in the same way. An empty list leaves the selection
				// as it is.
				if (m_AvatarItemSetList.Count > 0)
				{
					//選択番号を進める
					m_AvatarItemSetSelectNo += 1;

					// アバター情報のリストのサイズ分繰り返す
					m_AvatarItemSetSelectNo %= m_AvatarItemSetList.Count;

					// 選択中のアバターセットを変更
					yield return AvatarChange(m_AvatarItemSetSelectNo);
				}
				m_IsClick = false;
				break;

			case "Gacha_ReturnButton":
				// On the top page the caller receives Close and the window is destroyed. On any
				// other page it goes back to AvatarTop for the Avatar category, otherwise to
				// GachaTop.
				if (m_NowWindowMode == WindowMode.GachaTop)
				{
					// 呼び出し元へ結果を返して画面を閉じる
					m_Result.Invoke(GameConstants.WindowResult.Close);
					m_IsClick = false;
					Destroy(gameObject);
				}
				else
				{
					//ガチャ表示モード設定
					WindowMode mode = (m_SelectGachaCategory == GachaWindowManager.GachaCategory.Avatar) ? WindowMode.AvatarTop : WindowMode.GachaTop;
					yield return WindowChange(mode);
					m_IsClick = false;
				}
				break;

			default:
				// Unrecognised names only release the lock.
				m_IsClick = false;
				break;
		}
	}

	/// <summary>キャラ情報をサーバーから受け取ってセットする</summary>
	public static IEnumerator SetPlayerData()
	{
		ChrListResponsePacket chrListPacket = null;
		NetManager netManager = NetManager.inst;

		// Paired with EndAuth at the end of the method.
		yield return netManager.StartAuth();

		List<ChrAvatar2ResponsePacket> chrAvatar2Packets = new List<ChrAvatar2ResponsePacket>();
		PacketRecieveHandler recieveHandler = null;

		//コールバック制御
		recieveHandler = (packetType, packet) =>
		{
			// The handler keeps the list packet and appends every avatar packet in arrival order,
			// whichever request produced it.
			if (packet is ChrListResponsePacket)
			{
				chrListPacket = (ChrListResponsePacket)packet;
			}
			else if (packet is ChrAvatar2ResponsePacket)
			{
				chrAvatar2Packets.Add((ChrAvatar2ResponsePacket)packet);
			}
		};
		// The handler is subscribed before the request is sent, so packets that arrive during the
		// exchange are not lost.
		netManager.packetRecieveEvent += recieveHandler;
		//プレイヤーのリストリクエスト送る
		yield return NetManager.inst.ExchangePacket<ChrListResponsePacket>((tmp) => { }, new ChrListRequestPacket());

		// With no list packet the count is 0, and m_PlayerInfo stays null.
		int playerCount = chrListPacket?.inChrNum ?? 0;
		m_PlayerInfo = null;
		if (playerCount > 0)
		{
			//プレイヤー情報配列を作る
			m_PlayerInfo = new CharacterSelectWindow.LoginCharaInfo[playerCount];

			for (var i = 0; i < playerCount; i++)
			{
				m_PlayerInfo[i].info.SetInfo(chrListPacket.inCharaInfo[i]);
			}

			//プレイヤーアバター情報が揃うまで待つ
			while (chrAvatar2Packets.Count < playerCount)
			{
				// Waits one frame at a time until there is one avatar packet per character.
				yield return null;
			}

			for (var i = 0; i < playerCount; i++)
			{
				// Avatar packets are matched to characters by their position in arrival order.
				var chrAvatarPacket = chrAvatar2Packets[i];
				m_PlayerInfo[i].info.SetInfo(chrAvatarPacket);
			}
		}

		//リクエスト登録解除
		netManager.packetRecieveEvent -= recieveHandler;

		netManager.EndAuth();
	}
}
