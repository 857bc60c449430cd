/*
 * Runs as coroutines that fetch the equipment list and the bag contents into fields, and that
 * handle a shortcut button press by checking materials, then either sending extra creation
 * requests or cancelling the press and showing a message. CreateButton marks the pressed button in
 * m_CreatingButtonNo until its result is handled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ショートカットの管理
/// </summary>
public partial class ShortCutManager : MonoBehaviour
{
	/// <summary>
	/// 装備リスト更新処理
	/// </summary>
	/// <returns></returns>
	private IEnumerator EqListUpdate()
	{
		// リスト取得
		m_EqListUpdate = false;
		// The update flag stays false until the list has arrived and the coroutine resumes, so it
		// marks a fetch that is still pending; the interval restarts only after that.
		yield return CommonUtil.GetEquipList(new Action<EquipListResponsePacket>((EquipListResponsePacket list) => { m_EqListPacket = list; }));
		m_EqListUpdateInterval = EQLIST_UPDATE_INTERVAL;
		m_EqListUpdate = true;
	}

	/// <summary>
	/// 保持アイテムリスト更新
	/// </summary>
	/// <returns></returns>
	private IEnumerator HoldListUpdate()
	{
		// Only the bag part of the response is kept, replacing the whole previous m_ItemList.
		yield return CommonApi.GetInventoryItemListStart(new Action<InventoryListResponsePacket>((InventoryListResponsePacket list) => { m_ItemList = list.inBag; }));
	}

	/// <summary>
	/// 作成ボタン処理
	/// </summary>
	/// <param name="in_shortcutButton">ショートカットボタン</param>
	/// <returns></returns>
	private IEnumerator CreateButton(UGUI.SkillTouchButtonController in_shortcutButton)
	{
		// 素材足りてるかチェック
		CreateSkillResult result = CreateSkillResult.Failed;
		int create_count = 0;
		int recipe_no = 0;
		long[] material_uid = null;

		m_CreatingButtonNo = in_shortcutButton.priority;

		// The callback copies its four values into the locals; if it never runs they stay Failed,
		// 0, 0 and null.
		yield return CreateMaterialCheck((CreateSkillResult res, int count, int r_no, long[] uids) => { result = res; create_count = count; recipe_no = r_no; material_uid = uids; }, in_shortcutButton.skillInstance.normalSkill);

		if (result == CreateSkillResult.OK) {
			in_shortcutButton.ChargeEffectReset();
			// 複数作成可能なら残りの分を作成
			if (create_count > 1 && material_uid != null) {
				// The loop sends count minus one requests, fired without waiting; their responses
				// are ignored.
				for (int i = 0; i < create_count - 1; i++) {
					// With a count of 3, two requests go out, each reusing the same recipe and
					// material uids.
					CommonApi.CreationStart((CreationResponsePacket res) => { }, false, recipe_no, material_uid);
				}
			}
		} else if (result == CreateSkillResult.Not_Possess) {
			// 作成物未所持
			in_shortcutButton.pressCancel = true;
			// Every result other than OK cancels the press; only an unlisted result does so
			// without a message.
			UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.SYSTEM_1162), true);
		} else if (result == CreateSkillResult.Stack_Over) {
			// 作成物所持数オーバー
			in_shortcutButton.pressCancel = true;
			UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.SYSTEM_1165), true);
		} else if (result == CreateSkillResult.Inventory_Over) {
			// 倉庫がいっぱい
			in_shortcutButton.pressCancel = true;
			UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.COM_ERR_PROCESS_INVENTORY_FULL_SKILL), true);
		} else if (result == CreateSkillResult.Material_Lock) {
			// 素材不足＆作成不可
			in_shortcutButton.pressCancel = true;
			UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.SYSTEM_1167), true);
		} else {
			// エラー
			in_shortcutButton.pressCancel = true;
		}

		// Reset to 0 after every outcome, success or failure.
		m_CreatingButtonNo = 0;

		yield break;
	}
}
