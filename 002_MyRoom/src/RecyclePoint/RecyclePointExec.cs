/*
 * Runs the recycle point screens as coroutines. Each step opens a menu or dialog, then yields one
 * frame at a time until its reference compares equal to null, so callers chain steps with yield
 * return. Exec builds and initializes the manager and runs the top menu. Converting items checks
 * the point cap, asks for confirmation, screens valuable items, calls the server, refreshes
 * manager data and then clears shortcuts and quest counts for converted bag items. Trading
 * confirms the cost, calls the server and reports success or a failure message chosen from the
 * result code.
 */
using System.Linq;
using Recycle;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace RecyclePoint
{
    /// <summary>
    /// Holds only static coroutines and helpers with no fields of its own, so each flow takes its
    /// data as arguments and reads shared values such as points, limits and display flags from
    /// RecyclePointManager.instance.
    /// </summary>
    public class RecyclePointExec
    {
        public static IEnumerator Exec()
        {
			// Init finishes before the top menu opens, because several helpers below read
			// RecyclePointManager.instance.
			var manager = RecyclePointManager.Create ();
            yield return CommonUtilBase.StartCoroutine(manager.Init());

			// The top menu runs to completion with an empty callback, and the manager is destroyed
			// only after the menu has gone.
			yield return CommonUtilBase.StartCoroutine(TopMenuExec (() => { }));

			manager.Destroy ();
			manager = null;
		}

        public static IEnumerator TopMenuExec(System.Action res)
        {
            GameObject menu = null;
            
			menu = RecyclePointTopMenu.Create ();
			// Unity's overloaded equality makes a destroyed GameObject compare equal to null, so
			// this loop waits one frame at a time until the menu destroys itself.
			while (menu != null) {
				yield return null;
			}
            
			// Unlike the other menu helpers, this one calls res without a null check, so callers
			// must pass a delegate.
			res ();
        }

	    public static IEnumerator ConvertMenuExec(System.Action res)
	    {
		    GameObject menu = null;
            
	        menu = RecyclePointConvertMenu.Create();
	        while (menu != null)
	        {
		        yield return null;
	        }
            
	        // A null callback is allowed here and is skipped.
	        if (res != null)
	        {
		        res();
	        }
	    }
        
	    public static IEnumerator TradeMenuExec(System.Action res)
        {
		    GameObject menu = null;

			// The trade menu's lifetime bounds this coroutine in the same way as the top menu.
			menu = RecyclePointTradeMenu.Create ();
			while (menu != null) {
				yield return null;
			}
            
			if (res != null) {
				res ();
			}
        }

        /// <summary>
        /// Runs the whole conversion in a fixed order: cap check, confirmation menu, valuable item
        /// check, server call, data refresh, shortcut and quest cleanup, then the result menu. res
        /// gets true only when every step succeeds, and false on the first refusal or failure.
        /// </summary>
        public static IEnumerator ConvertItemExec(System.Action<bool> res, List<InventoryListResponsePacket.Bag> convertBagList, List<InventoryListResponsePacket.Bag> convertWarehouseList, List<InventoryListResponsePacket.Bag> convertAvatarGarageList)
        {
			// A no-op substitute lets every exit path call res without a null check.
			if (res == null) {
				res = _res => { };
			}

			OKWindowWithFrame okWindow;
			// If the total would pass RecyclePointLimit, a modal message shows the limit, and
			// false is reported only after the user dismisses it.
			if (!CheckConvertPointLimited (convertBagList, convertWarehouseList, convertAvatarGarageList)) {
				okWindow = OKWindowWithFrame.Create (false);
				okWindow.SetModal ();
				okWindow.SetMsg (StringTable.GetStringTable (StringTable.TableData.SystemMessage_RecyclePoint_Excess_ConvertTitle), StringTable.GetStringTable (StringTable.TableData.SystemMessage_RecyclePoint_Excess_ConvertMessage), string.Format(StringTable.GetStringTable (StringTable.TableData.SystemMessage_RecyclePoint_Excess_ConvertItemMessage), RecyclePointManager.instance.RecyclePointLimit));
				while (okWindow != null) {
					yield return null;
				}
				res (false);
				yield break;
			}

			GameObject menu = null;

			bool isConfirm = false;
			// The menu's callback writes isConfirm. If the menu closes without calling it, the
			// default false cancels the conversion.
			menu = RecyclePointConfirmConvertItemMenu.Create (response => isConfirm = response, convertBagList, convertWarehouseList, convertAvatarGarageList);
			while (menu != null) {
				yield return null;
			}
			if (!isConfirm) {
				res (false);
				yield break;
			}

			// The same flag is reused here. The valuable item check reports true when nothing
			// valuable is selected or when the user accepts the warning.
			yield return CommonUtilBase.StartCoroutine (CheckValuableItem (response => isConfirm = response, convertBagList, convertWarehouseList, convertAvatarGarageList));
			if (!isConfirm) {
				res (false);
				yield break;
			}

			// The connect dialog stays up through data building, the server call, the refresh and
			// the cleanup. It is removed on both the failure and the success path before any
			// further window appears.
			CommonUtilBase.CreateConnectDialog ();
			// The lists are passed by ref, so CreateConvertItemData may replace them. The later
			// cleanup uses whatever it leaves in convertBagList.
			ExchangeItemInfo[] convertItems = RecyclePointManager.CreateConvertItemData (ref convertBagList, ref convertWarehouseList, ref convertAvatarGarageList);

			RecycleExchageItemForPointResponsePacket packet = null;
			yield return CommonApi.RecyclePointConvertPoint (response => packet = response, convertItems);

			// The API callback assigns packet. For any result other than OK, nothing is refreshed
			// and the caller gets false after the failure window closes.
			if (packet.Result != ServerApiResult.GAMEAPIRESULT_OK) {
				CommonUtilBase.DeleteConnectDialog ();
				OkWindowExec okMenu = OkWindowExec.Create (response => { },
					StringTable.GetStringTable (StringTable.TableData.FUZZY_OK),
					StringTable.GetStringTable (StringTable.TableData.SystemMessage_FailedMessage));
				while (okMenu != null) {
					yield return null;
				}
				res (false);
				yield break;
			}

			// Refreshing before the result menu lets PossessionRecyclePoint, which that menu
			// shows, reflect the server state after the conversion.
			yield return CommonUtilBase.StartCoroutine (RecyclePointManager.instance.RefreshData ());

			// Only bag entries go through shortcut and quest cleanup. Warehouse and avatar garage
			// entries are not passed here.
			yield return CommonUtilBase.StartCoroutine (DeleteRegsterItem (convertBagList));

			CommonUtilBase.DeleteConnectDialog ();

			menu = RecyclePointConvertResultMenu.Create (RecyclePointManager.instance.PossessionRecyclePoint, StringTable.GetStringTable (StringTable.TableData.SystemMessage_RecyclePoint_ConvertItemMessage));
			while (menu != null) {
				yield return null;
			}

			res (true);
		}
        
        /// <summary>
        /// Returns whether current points plus every selected entry's recyclePoint times itemCount
        /// stay within the limit. For example, with 900 points held and a limit of 1000, one entry
        /// worth 5 × 20 gives 1000, which is allowed, while 5 × 21 gives 1005, which is refused.
        /// Empty lists just compare the held points.
        /// </summary>
        private static bool CheckConvertPointLimited(List<InventoryListResponsePacket.Bag> bagList, List<InventoryListResponsePacket.Bag> warehouseList, List<InventoryListResponsePacket.Bag> avatarGarageList)
        {
			int ret = RecyclePointManager.instance.PossessionRecyclePoint;
            for(int i = 0; i < bagList.Count; ++i)
            {
				ret += bagList[i].itemElement.recyclePoint * bagList[i].itemCount;
            }
            
	        for(int i = 0; i < warehouseList.Count; ++i)
	        {
				ret += warehouseList[i].itemElement.recyclePoint * warehouseList[i].itemCount;
	        }
	        
	        for(int i = 0; i < avatarGarageList.Count; ++i)
	        {
				ret += avatarGarageList[i].itemElement.recyclePoint * avatarGarageList[i].itemCount;
	        }

			if (ret <= RecyclePointManager.instance.RecyclePointLimit) {
				return true;
			}
            
	        return false;
        }
        
	    /// <summary>
	    /// The menu variant depends on the manager's flags: checkDispDetail selects the normal
	    /// menu, otherwise checkSelectNum selects the count-only one. The number chosen is handed
	    /// to res after the menu closes.
	    /// </summary>
	    public static IEnumerator SelectItemNumExec(System.Action<int> res, InventoryListResponsePacket.Bag selectItem, int initNum, int selectMax)
	    {
		    RecyclePointSelectItemNumMenu menu = null;
		    
		    if(RecyclePointManager.instance.checkDispDetail)
		    {
			    menu = RecyclePointSelectItemNumMenu.CreateNormal();
		    }
		    else if(RecyclePointManager.instance.checkSelectNum)
		    {
			    menu = RecyclePointSelectItemNumMenu.CreateCountOnly();
		    }

			int selectNum = 0;
		    // Init receives the callback that stores the chosen number, so selectNum stays 0 if
		    // the menu never calls it.
		    yield return CommonUtilBase.StartCoroutine(menu.Init(num =>
		    {
				selectNum = num;
		    }, selectItem, initNum, selectMax));
		    
		    while(menu != null)
		    {
			    yield return null;
		    }
		    
		    if(res != null)
		    {
				res (selectNum);
		    }
	    }
	    
       	/// <summary>
       	/// Collects valuable items from all three sources by looking up full item info per
       	/// inventory type and filtering it through the valuable item finder. The user is asked to
       	/// confirm only when something valuable was found, and dst gets the answer, or true when
       	/// there was nothing to ask about.
       	/// </summary>
       	private static IEnumerator CheckValuableItem(System.Action<bool> dst, List<InventoryListResponsePacket.Bag> convertBagItem, List<InventoryListResponsePacket.Bag> convertWarehouseItem, List<InventoryListResponsePacket.Bag> convertAvatarGarageItem)
	    {
		    if (dst == null)
		    {
			    dst = res => { };
		    }

		    // One connect dialog covers up to three server lookups. A source with no entries is
		    // skipped, so no request is made for an empty list.
		    CommonUtilBase.CreateConnectDialog();

	        List<long> convertUniqueIdList = new List<long>();
                
            for (int i = 0; i < convertBagItem.Count; ++i)
            {
	            convertUniqueIdList.Add(convertBagItem[i].itemUniqueNo);
            }

	        List<FullItemInfo> items = new List<FullItemInfo>();
                
            if (convertUniqueIdList.Count > 0)
            {
	            // Result entries are paired with list entries by index, so this relies on
	            // result[i] matching the i-th bag entry. The count is written into item_amount as
	            // a short before the finder filters the array.
	            yield return CommonUtil.ConvertUniqueIdsToFullItemInfos(convertUniqueIdList.ToArray(), InventoryType.BAG, result =>
                {
	                for (int i = 0; i < result.Length; ++i)
	                {
		                result[i].item_amount = (short)convertBagItem[i].itemCount;
	                }
	                var finderdir = new ItemFinderDirector();
	                var finder = finderdir.Create(new ValuableItemFinderBuilder());
	                items.AddRange(finder.FindItems(result));
                });
            }
                
            convertUniqueIdList.Clear();
            for (int i = 0; i < convertWarehouseItem.Count; ++i)
            {
	            convertUniqueIdList.Add(convertWarehouseItem[i].itemUniqueNo);
            }
                
            if (convertUniqueIdList.Count > 0)
            {
	            // Warehouse entries are looked up as InventoryType.GARAGE, with the same index
	            // pairing and the same finder.
	            yield return CommonUtil.ConvertUniqueIdsToFullItemInfos(convertUniqueIdList.ToArray(), InventoryType.GARAGE, result =>
                {
                    for (int i = 0; i < result.Length; ++i)
                    {
	                    result[i].item_amount = (short)convertWarehouseItem[i].itemCount;
                    }
                    var finderdir = new ItemFinderDirector();
                    var finder = finderdir.Create(new ValuableItemFinderBuilder());
                    items.AddRange(finder.FindItems(result));
                });
            }
                
            convertUniqueIdList.Clear();
            for (int i = 0; i < convertAvatarGarageItem.Count; ++i)
            {
	            convertUniqueIdList.Add(convertAvatarGarageItem[i].itemUniqueNo);
            }
                
            if (convertUniqueIdList.Count > 0)
            {
	            // Avatar garage entries are looked up as InventoryType.AVATAR_WAREHOUSE, with the
	            // same index pairing.
	            yield return CommonUtil.ConvertUniqueIdsToFullItemInfos(convertUniqueIdList.ToArray(), InventoryType.AVATAR_WAREHOUSE, result =>
                {
                    for (int i = 0; i < result.Length; ++i)
                    {
	                    result[i].item_amount = (short)convertAvatarGarageItem[i].itemCount;
                    }
                    var finderdir = new ItemFinderDirector();
                    var finder = finderdir.Create(new ValuableItemFinderBuilder());
                    items.AddRange(finder.FindItems(result));
                });
            }

		    CommonUtilBase.DeleteConnectDialog();

		    bool isOK = false;
	        // The dialog is removed before this point so the confirmation window is not covered
	        // while the user decides.
	        if (items.Count > 0)
	        {
		        isOK = false;
		        yield return CommonUtilBase.StartCoroutine(ValuableItemConfirmationExec(res => isOK = res, items.ToArray()));
		        dst(isOK);
			}
		    else
	        {
				dst(true);
	        }
	    }
		    
       	/// <summary>
       	/// Shows the valuable item warning for the collected items and waits until its callback
       	/// fires. dst gets true only for kConfirmationOK, so any other result is treated as a
       	/// refusal.
       	/// </summary>
       	private static IEnumerator ValuableItemConfirmationExec(System.Action<bool> dst, FullItemInfo[] items)
	    {
			bool isExec = true;

            //貴重品が存在すればOKならconvert実行
            
            CommonUtil.CreateValuableItemConfirmationWindow(confirmation_result => {
				dst(confirmation_result == ValuableItemConfirmationResult.kConfirmationOK);
				// Clearing isExec releases the wait loop below. If the callback never runs, the
				// coroutine keeps waiting.
				isExec = false;
			},
				    StringTable.GetStringTable(StringTable.TableData.SystemMessage_ValuableItemConfirmSetTitle),
				    StringTable.GetStringTable(StringTable.TableData.SystemMessage_ValuableItemConfirmSetCaption),
				    StringTable.GetStringTable(StringTable.TableData.SystemMessage_ValuableItemConfirmSet),
				    StringTable.GetStringTable(StringTable.TableData.FUZZY_NO),
				    items,
				    RecyclePointManager.instance.gameObject,
                    false
            );
			while (isExec)
			{
				yield return null;
			}
        }
        
        /// <summary>
        /// Asks the user to confirm the trade, then runs it. res is called both when the user
        /// declines and when the trade flow ends, so the callback learns only that the flow
        /// finished, not whether a trade happened.
        /// </summary>
        public static IEnumerator TradePointExec(System.Action res, RecycleShopElement tradeShopElement, int tradeCount, ItemElement item)
        {
			if (res == null) {
				res = () => { };
			}

			YesNoExec yesNoMenu = null;

			bool isOK = false;
			// The cost shown is needPoint times tradeCount. For example, 50 points each for 3
			// items shows 150, followed by the item name and count.
			yesNoMenu = YesNoExec.Create (yes => isOK = yes,
				StringTable.GetStringTable (StringTable.TableData.SystemMessage_RecyclePoint_TradeConfirmationTitle), 
				string.Format (StringTable.GetStringTable (StringTable.TableData.SystemMessage_RecyclePoint_TradeConfirmationMessage), tradeShopElement.needPoint * tradeCount, item.jpName, tradeCount));
			while (yesNoMenu != null) {
				yield return null;
			}
			if (!isOK) {
				res ();
				yield break;
			}

            yield return CommonUtilBase.StartCoroutine(TradeExec(tradeShopElement, tradeCount, item));
			
            res();
        }


        /// <summary>
        /// Sends the trade, shows a result-specific message on failure, and otherwise refreshes
        /// manager data, updates the item's shortcut for use items, and shows the new point total
        /// with a success message.
        /// </summary>
        private static IEnumerator TradeExec(RecycleShopElement ele, int count, ItemElement item)
        {
            CommonUtilBase.CreateConnectDialog();
            
            RecycleExchagePointForItemResponsePacket response = null;
            // The trade count is sent to the server as a byte.
            yield return CommonApi.RecyclePointTradeItem(res => response = res, ele.productID, (byte)count);
            
            CommonUtilBase.DeleteConnectDialog();
            // The dialog is already gone here, so the failure window shows on its own and no
            // refresh happens.
            if (response.Result != ServerApiResult.GAMEAPIRESULT_OK)
            {
                yield return CommonUtilBase.StartCoroutine(TradeFailureExec(response.Result, item));
                yield break;
            }

            CommonUtilBase.CreateConnectDialog();
			yield return CommonUtilBase.StartCoroutine(RecyclePointManager.instance.RefreshData());
     
            // Only use items need their shortcut refreshed after a trade, keyed by item number.
            if (item.isUseItem)
            {
		        yield return CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.ItemShortCutUpdate(item.itemNo));
            }
            
			CommonUtilBase.DeleteConnectDialog();

            string message = GetTradeSuccessMessage(ref item, ref count);
            
            GameObject convert = RecyclePointConvertResultMenu.Create(RecyclePointManager.instance.PossessionRecyclePoint, message);
            while (convert != null)
            {
	            yield return null;
            }
        }

        /// <summary>
        /// Pets are checked before furniture, so an item flagged as both gets the pet message. Only
        /// the general message includes the traded count. The ref parameters are read and never
        /// changed.
        /// </summary>
        private static string GetTradeSuccessMessage(ref ItemElement tradeItem, ref int tradeNum)
        {
            if (tradeItem.isPet)
            {
	            return string.Format(StringTable.GetStringTable(StringTable.TableData.SystemMessage_RecyclePoint_TradeSucceededMessage2), tradeItem.jpName);
            }
            
            if (tradeItem.isFurniture)
            {
	            return string.Format(StringTable.GetStringTable(StringTable.TableData.SystemMessage_RecyclePoint_TradeSucceededMessage3), tradeItem.jpName);
            }
            
            return string.Format(StringTable.GetStringTable(StringTable.TableData.SystemMessage_RecyclePoint_TradeSucceededMessage), tradeItem.jpName, tradeNum);
        }
        
        /// <summary>
        /// Shows the message chosen for the server result in an OK window and waits for it to
        /// close.
        /// </summary>
        private static IEnumerator TradeFailureExec(ServerApiResult result, ItemElement tradeItem)
        {
            string message = GetTradeFailureMessage(ref result, ref tradeItem);
        
            OkWindowExec okMenu = OkWindowExec.Create(res => { },
                StringTable.GetStringTable(StringTable.TableData.FUZZY_OK),
                message
            );
            while (okMenu != null)
            {
	            yield return null;
            }
        }

        /// <summary>
        /// A shortage of points has its own message, and any unlisted result falls back to the
        /// generic failure text.
        /// </summary>
        private static string GetTradeFailureMessage(ref ServerApiResult result, ref ItemElement tradeItem)
        {
            switch (result)
            {
            case ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY:
	            return StringTable.GetStringTable(StringTable.TableData.SystemMessage_RecyclePoint_NotEnough);
            // The target and item maximum results share the pet and furniture messages and differ only
            // in the fallback text.
            case ServerApiResult.GAMEAPIRESULT_RECYCLE_POINT_TARGET_MAX:
                if (tradeItem.isPet)
                {
	                return StringTable.GetStringTable(StringTable.TableData.SystemMessage_FailedMessage_PetMax);
                }
            	
	            if (tradeItem.isFurniture)
	            {
		            return StringTable.GetStringTable(StringTable.TableData.SystemMessage_FailedMessage_FurnitureMax);
	            }
                
	            return StringTable.GetStringTable(StringTable.TableData.SystemMessage_FailedMessage_MaterialMax);
            case ServerApiResult.GAMEAPIRESULT_RECYCLE_POINT_ITEM_MAX:
                if (tradeItem.isPet)
                {
	                return StringTable.GetStringTable(StringTable.TableData.SystemMessage_FailedMessage_PetMax);
                }
            	
	            if (tradeItem.isFurniture)
	            {
		            return StringTable.GetStringTable(StringTable.TableData.SystemMessage_FailedMessage_FurnitureMax);
	            }
                
	            return StringTable.GetStringTable(StringTable.TableData.SystemMessage_FailedMessage_ItemMax);
            default:
	            return StringTable.GetStringTable(StringTable.TableData.SystemMessage_FailedMessage);
            }
        }
        
	    /// <summary>
	    /// Cleans up after converting bag entries. It collects distinct item numbers for use items
	    /// and distinct unique numbers for equip items, and lowers each entry's quest target count
	    /// by the amount converted.
	    /// </summary>
	    private static IEnumerator DeleteRegsterItem(List<InventoryListResponsePacket.Bag> updateItemList)
	    {
		    List<long> updateIds = new List<long>();
		    List<int> itemIds = new List<int>();
		    
		    for (int i = 0; i < updateItemList.Count; ++i)
		    {
                ItemElement element = updateItemList[i].itemElement;

                if (element.isUseItem)
                {
                    if (!itemIds.Contains(element.itemNo))
                    {
                        itemIds.Add(element.itemNo);
                    }
                }
                else if (element.isEquipItem)
                {
			        if (!updateIds.Contains(updateItemList[i].itemUniqueNo))
			        {
				        updateIds.Add(updateItemList[i].itemUniqueNo);
			        }
                }

                // Every entry lowers the count, including duplicates. For example, two entries of
                // item 10 with counts 3 and 2 report −3 and −2, while itemIds holds 10 once.
                SceneManager.questProgressManager.SetTargetItemInfo(element.itemNo, -updateItemList[i].itemCount);
            }
		    
		    // The use item update is yielded directly with item numbers. The equip update runs as
		    // a coroutine with unique numbers, and each runs even when its array is empty.
		    yield return ShortCutManager.m_inst.itemShortCutUpdate(itemIds.ToArray());

            yield return CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.ItemShortCutUpdate(updateIds.ToArray()));
        }
	}
}
