/*
 * Switches the gacha window between display modes by toggling which UI groups are visible, and
 * loads the data each mode needs. WindowChange runs as a coroutine. Entering the final, fallback
 * mode saves the scroll panel's position and clip range before resetting it, and going from
 * line-up back to either top mode restores them. Preview mode runs PreviewWindowUpdate, which
 * fetches prizes when absent, resolves each to an item and waits for every lookup before sorting.
 * Focus parts are rebuilt after each actual change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GachaWindow : UiPanelControl
{
	private IEnumerator WindowChange(WindowMode mode)
	{
		// Requesting the current mode again does nothing, so the focus parts are not rebuilt
		// either.
		if (m_NowWindowMode == mode)
		{
			yield break;
		}
		WindowMode prevMode = m_NowWindowMode;
		m_NowWindowMode = mode;
		if (m_NowWindowMode == WindowMode.AvatarTop)
		{
			m_DetailFrameSprite.gameObject.SetActive(true);
			m_DetailModeObj.SetActive(true);
			CommonUtilBase.SetActiveRecursively(m_PreviewModeObj, false);
			m_LineUpModeObj.SetActive(false);
			m_LineUpButtonObj.SetActive(false);
			if (prevMode == WindowMode.LineUp)
			{
				InfoUpdate();
				m_ScrollBarPanel.ScrollReset();
				m_ScrollBarPanel.draggablePanel.transform.localPosition = m_TempScrollPanelPos;
				m_ScrollBarPanel.draggablePanel.panel.clipRange = m_TempScrollPanelRange;
			}
		}
		else if (m_NowWindowMode == WindowMode.GachaTop)
		{
			m_DetailFrameSprite.gameObject.SetActive(false);
			CommonUtilBase.SetActiveRecursively(m_PreviewModeObj, false);
			m_DetailModeObj.SetActive(false);
			m_LineUpModeObj.SetActive(true);
			m_LineUpButtonObj.SetActive(true);
			if (prevMode == WindowMode.LineUp)
			{
				InfoUpdate();
				m_ScrollBarPanel.ScrollReset();
				m_ScrollBarPanel.draggablePanel.transform.localPosition = m_TempScrollPanelPos;
				m_ScrollBarPanel.draggablePanel.panel.clipRange = m_TempScrollPanelRange;
			}
		}
		else if (m_NowWindowMode == WindowMode.Preview)
		{
			m_DetailFrameSprite.gameObject.SetActive(true);
			m_DetailModeObj.SetActive(false);
			CommonUtilBase.SetActiveRecursively(m_PreviewModeObj, true);
			m_LineUpModeObj.SetActive(false);
			m_LineUpButtonObj.SetActive(false);
			yield return PreviewWindowUpdate();
		}
		else
		{
			m_DetailFrameSprite.gameObject.SetActive(false);
			m_DetailModeObj.SetActive(false);
			CommonUtilBase.SetActiveRecursively(m_PreviewModeObj, false);
			m_LineUpModeObj.SetActive(true);
			m_LineUpButtonObj.SetActive(false);
			// The position and clip range are stored here so that going from line-up back to a top
			// mode can return the list to where it was; ScrollReset alone would leave it at the
			// start.
			m_TempScrollPanelPos = m_ScrollBarPanel.draggablePanel.transform.localPosition;
			m_TempScrollPanelRange = m_ScrollBarPanel.draggablePanel.panel.clipRange;
			m_ScrollBarPanel.ScrollReset();
			yield return GetGachaDetailInfo();
		}
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	private IEnumerator PreviewWindowUpdate()
	{
		CommonUtilBase.CreateConnectDialog();
		m_PreviewControl.ModelDisp = false;
		AvatarItemList_Clear();
		// Prizes are fetched only when missing or empty. If the fetch fails, an OK dialog returns
		// Cancel and destroys the window.
		if (m_GachaDetailInfo.gacha_prize == null || m_GachaDetailInfo.gacha_prize.Count <= 0)
		{
			bool isResult = true;
			yield return GachaGetPrize(res => isResult = res);
			if (!isResult)
			{
				CommonUtilBase.DeleteConnectDialog();
				OkWindowExec.Create(res =>
				{
					m_Result(GameConstants.WindowResult.Cancel);
					Destroy(gameObject);
				}, StringTable.SystemUI38, StringTable.SystemUI1, true, false);
				yield break;
			}
			GachaWindowManager.inst.SaveGachaData();
		}
		// end_count counts finished prizes. Local hits add to it at once, and shop lookups add to
		// it in their callback, so the loop below polls every frame until all callbacks arrive. A
		// lookup that returns null still counts but adds no item.
		int end_count = 0;
		foreach (GachaPrize prize in m_GachaDetailInfo.gacha_prize)
		{
			ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(prize.game_id);
			if (item == null)
			{
				GetShopItemDetailInfo(i_ele =>
				{
					end_count++;
					if (i_ele != null)
					{
						AvatarItemList_Add(i_ele);
					}
				}, prize.product_id);
			}
			else
			{
				AvatarItemList_Add(item);
				end_count++;
			}
		}
		while (end_count < m_GachaDetailInfo.gacha_prize.Count)
		{
			yield return null;
		}
		if (m_AvatarItemSetList.Count > 0)
		{
			// Sorts by set index, with a missing setData counted as 0; for example, indexes 3, 0,
			// 2 come out as 0, 2, 3. The selected set is then shown.
			m_AvatarItemSetList.Sort((item1, item2) =>
			{
				int index1 = (item1.setData != null) ? item1.setData.index : 0;
				int index2 = (item2.setData != null) ? item2.setData.index : 0;
				return index1 - index2;
			});
			yield return AvatarChange(m_AvatarItemSetSelectNo);
		}
		CommonUtilBase.DeleteConnectDialog();
	}
}
