/*
 * Loads the details of one shop product and shows them in a purchase popup. Create builds the
 * popup from a prefab under the UI root, and Init stores the result callback and product id,
 * applies the situation code, then starts InfoUpdate. InfoUpdate makes its server requests in
 * order: the shop maintenance check, then the coin balance, then the product lookup, which is
 * either a paged search or a situation-specific list. A failed request or a missing product leads
 * to FaildExec. Maintenance, or too few coins while the shop is bypassed, ends in an OK dialog
 * that reports Cancel and destroys the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace ModelRoom
{
    public class IndividualWebItemBuyWindow : IndividualWebItemBuyDialog
    {
        //--function-------------------------------------------------
        public static IndividualWebItemBuyWindow Create() {
            // Returns the popup's component without loading anything; Init must be called to fill
            // it in.
            return CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, GameConstants.UI_ROOT_PATH, "window_IndividualItem_buy_popup", false).GetComponent<IndividualWebItemBuyWindow>();
        }
        public string product_name {
            // Holds the found product's name only after InfoUpdate has completed successfully.
            get { return m_BuyItemNameLabel.text; }
        }
        /// <summary>
        /// The id to match against each listed entry's product_id field.
        /// </summary>
        private int m_product_id = 0;
        public void Init(System.Action<GameConstants.WindowResult> result, int product_id, ProductSituationCodeType code)
        {
            m_Result = result;
            m_product_id = product_id;
            // The situation code is applied before the coroutine starts, since InfoUpdate branches
            // on product_situation.
            SetStuetion(code);
            StartCoroutine(InfoUpdate());
        }
        protected override IEnumerator InfoUpdate ()
        {
            bool isMaintenance = false;
            bool get_res = false;
            // Cleared so a product from an earlier run is not reused; the paging loop also stops
            // as soon as this becomes non-null.
            m_ProductItem = null;
            CommonUtilBase.CreateConnectDialog();
            yield return GetIsACShopMaintenance(delegate(bool isMainte, string errorMsg)
            {
                isMaintenance = isMainte;
                // A null error message counts as success, and the maintenance flag is used only in
                // that case.
                get_res = errorMsg == null;
            });

            if (!get_res) {
                FaildExec();
                yield break;
            }

            if (isMaintenance) {
                CommonUtilBase.DeleteConnectDialog();
                OkWindowExec.Create(delegate(bool res) {
                    m_Result(GameConstants.WindowResult.Cancel);
                    Destroy(gameObject);
                }, StringTable.StringTableGetValue("BUY_MAINTENANCE_TITLE"),
                    StringTable.StringTableGetValue("BUY_MAINTENANCE_TEXT"), true, false);
                yield break;
            }

            // get_res is reused here, so it now reflects only the coin request.
            yield return GachaWindowManager.GetCoinInfo(delegate(int coin, bool res) {
                num_coin = coin;
                coin_text = string.Format(StringTable.GetStringTable(StringTable.TableData.COUNT_COIN), num_coin);
                get_res = res;
            }, this);

            if (!get_res) {
                FaildExec();
                yield break;
            }

            // Situation 0 pages through the whole catalog; any other value fetches the single list
            // for that situation.
            if (product_situation == 0) {
                int pagenum = 0;
                yield return GetProductNum(delegate(int arg1, bool arg2) {
                    pagenum = arg1;
                    get_res = arg2;
                });

                if (!get_res) {
                    FaildExec();
                    yield break;
                }

                JSONObject obj = null;
                // Pages are numbered from 1, and the loop stops after pagenum pages or at the
                // first match; for example, a match on page 2 of 5 skips pages 3 to 5. If pagenum
                // is 0, no page is requested.
                for (int page = 1; page <= pagenum && m_ProductItem == null; page++) {
                    yield return GetProduct(page, delegate(JSONObject arg1, bool arg2) {
                        obj = arg1;
                        get_res = arg2;
                    });

                    if (obj == null || !get_res) {
                        FaildExec();
                        yield break;
                    }

                    // This break leaves only the foreach, so the outer loop relies on
                    // m_ProductItem to stop.
                    foreach (JSONObject e in obj.list) {
                        Dictionary<string, string> dict = e.ToDictionary();
                        // Entries that cannot be turned into a dictionary are skipped.
                        if (dict == null) continue;
                        int product_index = int.Parse(dict["product_id"]);

                        if (m_product_id == product_index) {
                            m_ProductItem = new ACShopProductData(dict);
                            m_ItemNo = m_ProductItem.game_id;
                            break;
                        }
                    }
                }
            } else {
                JSONObject obj = null;
                yield return GetSituationProduct(GetSituationCode(product_situation), delegate(JSONObject arg1, bool isOK){
                    obj = arg1;
                    get_res = isOK;
                });

                if (obj == null || !get_res) {
                    FaildExec();
                    yield break;
                }
                foreach (JSONObject e in obj.list) {
                    Dictionary<string, string> dict = e.ToDictionary();
                    if (dict == null) continue;
                    int product_index = int.Parse(dict["product_id"]);

                    if (m_product_id == product_index) {
                        m_ProductItem = new ACShopProductData(dict);
                        m_ItemNo = m_ProductItem.game_id;
                        break;
                    }
                }
            }

            // Reached when the id appears in none of the fetched lists.
            if (m_ProductItem == null) { FaildExec(); yield break; }

            // The product's game_id must also exist in the local item data, which supplies the
            // icon and weight.
            ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_ProductItem.game_id);

            if (item == null) { FaildExec(); yield break; }

            // Coins are checked only when the shop is bypassed; for example, a price of 300
            // against 250 coins shows the overpass message and reports Cancel.
            if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop || AcShopManager.ignore_ac_shop) {
                if (num_coin < m_ProductItem.price) {
                    CommonUtilBase.DeleteConnectDialog();
                    OkWindowExec.Create(delegate(bool res) {
                        m_Result(GameConstants.WindowResult.Cancel);
                        Destroy(gameObject);
                    }, StringTable.StringTableGetValue("WINDOW_OVERPASS_TITLE"),
                            StringTable.StringTableGetValue("WINDOW_OVERPASS_TEXT"), true, false);
                    yield break;
                }
            }

            m_BuyItemNameLabel.text = m_ProductItem.name;
            m_BuyItemDetailLabel.text = m_ProductItem.explain1;
            item_cost_text = string.Format(StringTable.GetStringTable(StringTable.TableData.SHOP_COST), m_ProductItem.price);
            // The connect dialog is removed once the name, detail and cost are set.
            CommonUtilBase.DeleteConnectDialog();

            item_count_text = string.Format(StringTable.GetStringTable(StringTable.TableData.SHOP_STACK), m_ProductItem.stack);
            item_weight = item.weight;
            itemIcon.SetItemInfo(item);
        }
    }
}
