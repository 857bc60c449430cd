/*
 * Coroutines for the gacha window that preview an avatar set and look up shop products.
 * AvatarChange turns the chosen set into item numbers for each equipment slot, then waits for the
 * preview model to load while a connect dialog is shown. GetStyleBook and GetGachaProduct each
 * fetch a product from the shop web API and match it to local item data by its game id. They hand
 * their result to a callback. GetGachaProduct also stores the item on the bar and may select that
 * bar.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Match = System.Text.RegularExpressions.Match;
using Regex = System.Text.RegularExpressions.Regex;
using System;

// ガシャ画面ウィンドウ.
public partial class GachaWindow : UiPanelControl
{
	/// <summary>
	/// An index outside the list leaves the preview untouched. A slot value of zero means the slot
	/// is empty.
	/// </summary>
	public System.Collections.IEnumerator AvatarChange(int selectNo)
	{
		if (selectNo >= 0 && this.m_AvatarItemSetList.Count > selectNo)
		{
			GachaWindow.AvatarItemSet avatarItemSet = this.m_AvatarItemSetList[selectNo];
			int head = 0;
			int handR = 0;
			int handL = 0;
			int bottoms = 0;
			int tops = 0;
			int acce1 = 0;
			int acce2 = 0;
			int acce3 = 0;
			int acce4 = 0;
			var setData = avatarItemSet.setData;
			// Without setData, the slots come from the set's own fields, and only this branch can
			// fill acce3 and acce4.
			if (setData == null)
			{
				if (avatarItemSet.head != null)
				{
					head = this.m_AvatarItemSetList[selectNo].head.itemNo;
				}
				if (avatarItemSet.handR != null)
				{
					handR = this.m_AvatarItemSetList[selectNo].handR.itemNo;
				}
				if (avatarItemSet.handL != null)
				{
					handL = this.m_AvatarItemSetList[selectNo].handL.itemNo;
				}
				if (avatarItemSet.tops != null)
				{
					tops = this.m_AvatarItemSetList[selectNo].tops.itemNo;
				}
				if (avatarItemSet.bottoms != null)
				{
					bottoms = this.m_AvatarItemSetList[selectNo].bottoms.itemNo;
				}
				if (avatarItemSet.acce1 != null)
				{
					acce1 = this.m_AvatarItemSetList[selectNo].acce1.itemNo;
				}
				if (avatarItemSet.acce2 != null)
				{
					acce2 = this.m_AvatarItemSetList[selectNo].acce2.itemNo;
				}
				if (avatarItemSet.acce3 != null)
				{
					acce3 = this.m_AvatarItemSetList[selectNo].acce3.itemNo;
				}
				if (avatarItemSet.acce4 != null)
				{
					acce4 = this.m_AvatarItemSetList[selectNo].acce4.itemNo;
				}
			}
			else
			{
				int i;
				// Items that are zero or missing from item data are skipped. Each remaining item
				// goes to the first matching branch below.
				for (i = 0; i < setData.itemNo.Length; i++)
				{
					int itemNo = setData.itemNo[i];
					if (itemNo == 0)
					{
						continue;
					}
					ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
					if (itemElement == null)
					{
						continue;
					}
					// Hand items fill handR first, then handL, and a third one overwrites handL.
					// For example, items A, B, C give handR=A and handL=C.
					if (itemElement.itemKind == 2 || itemElement.itemKind == 6)
					{
						if (handR != 0)
						{
							handL = itemNo;
						}
						else
						{
							handR = itemNo;
						}
					}
					else if (itemElement.itemsubKind == 1)
					{
						head = itemNo;
					}
					else if (itemElement.itemsubKind == 2)
					{
						tops = itemNo;
					}
					else if (itemElement.itemsubKind == 3)
					{
						bottoms = itemNo;
					}
					else if (itemElement.itemKind == 7 && itemElement.itemsubKind == 4)
					{
						// Accessories fill acce1 first, then acce2, and a third one overwrites
						// acce2.
						if (acce1 != 0)
						{
							acce2 = itemNo;
						}
						else
						{
							acce1 = itemNo;
						}
					}
					else if (itemElement.itemsubKind == 52)
					{
						handL = itemNo;
					}
					else if (itemElement.isCompositeArmor)
					{
						tops = itemNo;
					}
				}
			}
			this.m_AvatarChangeButtonLabel.text = avatarItemSet.setName;
			// The model is hidden while it loads and is shown again once ModelLoadEnd is true. The
			// dialog is removed at the same moment.
			this.m_PreviewControl.ModelDisp = false;
			CommonUtilBase.CreateConnectDialog();
			this.m_PreviewControl.PreviewStart(handR, handL, head, tops, bottoms, acce1, acce2, acce3, acce4);
			// This checks once per frame until the load ends.
			while (!this.m_PreviewControl.ModelLoadEnd)
			{
				yield return null;
			}
			CommonUtilBase.DeleteConnectDialog();
			this.m_PreviewControl.ModelDisp = true;
		}
		yield break;
	}

	// アバター情報取得.
	public System.Collections.IEnumerator GetStyleBook(int product_id, System.Action<ItemElement> obj)
	{
		// サーバから商品情報を取得する.
		string url = WWWUtil.GetWebAPIRequestParamBase() + "item/" + product_id;
		string _wwwText = null;
		string _wwwError = null;
		// The callback copies the response into locals. Yielding the task waits until the request
		// finishes.
		yield return WWWUtil.WebAPIRequestTask((_text, _error, _status) =>
		{
			_wwwText = _text;
			_wwwError = _error;
		}, GameConstants.WebAPIHttpHost, WebAPIHttpPort.Shop, url, this);

		// The request fails if there is no text or there is any error. The HTTP status is ignored.
		bool isError = (_wwwText == null) || (_wwwError != null);
		ItemElement itemElement = null;

		if (!isError)
		{
			ShopItemDetail detail = new ShopItemDetail();
			JSONObject jsonData = new JSONObject(_wwwText);
			detail.SetData(jsonData);
			itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(detail.game_id);
		}

		// The callback receives null on failure or when game_id matches no item.
		obj(itemElement);

		yield break;
	}

	// ガシャ商品参照.
	public System.Collections.IEnumerator GetGachaProduct(GachaItemBar bar, int product_id, System.Action<ShopItemDetail> obj)
	{
		// サーバから商品情報を取得する.
		string url = WWWUtil.GetWebAPIRequestParamBase() + "item/" + product_id;
		string _wwwText = null;
		string _wwwError = null;
		// The detail is created before the request, so the callback never gets null, but it stays
		// unfilled on failure.
		ShopItemDetail detail = new ShopItemDetail();
		yield return WWWUtil.WebAPIRequestTask((_text, _error, _status) =>
		{
			_wwwText = _text;
			_wwwError = _error;
		}, GameConstants.WebAPIHttpHost, WebAPIHttpPort.Shop, url, this);

		bool isError = (_wwwText == null) || (_wwwError != null);

		if (!isError)
		{
			JSONObject jsonData = new JSONObject(_wwwText);
			detail.SetData(jsonData);
			bar.Element = GlobalResources.GLOBAL_RESOURCES.itemData.find(detail.game_id);
			if(bar.Element != null)
			{
				// The bar is selected automatically only when nothing is selected yet and it is
				// the first bar in m_BarList.
				if(m_SelectElement == null)
				{
					if (bar == m_BarList[0])
					{
						SelectExec(bar);
					}
				}
			}
		}

		obj(detail);

		yield break;
	}
}
