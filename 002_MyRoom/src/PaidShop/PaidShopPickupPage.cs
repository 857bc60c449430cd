/*
 * Builds a shop page made of one pickup header cell, which holds a grid of icon cells inside a
 * scroll view. CreatePage loads the header and icon prefabs from Resources and sets the header's
 * title and warning text. It then sorts the gacha entries into groups and creates one icon per
 * entry in a fixed order: web-view gachas, remaining gachas, products, free gachas, in-game
 * gachas. Each icon relays its clicks to onClickIcon and is added to iconCells.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PaidShop
{
    public class PaidShopPickupPage : PaidShopPageBase
    {
        [SerializeField]
        private ScrollRect _contentScroll;

        private ScrollRect contentScroll => _contentScroll;

        /// <summary>
        /// Reads and writes the ScrollRect's enabled flag directly, so _contentScroll must be
        /// assigned in the inspector before this is used.
        /// </summary>
        public override bool scrollEnable
        {
            get => contentScroll.enabled;
            set => contentScroll.enabled = value;
        }

        protected override void CreatePage(PaidShopImageManager imageManager, List<GachaDetailInfo> gachaInfos, List<ProductData> productInfos, FreeGachaRemainData freeData)
        {
            var pickupHeaderPrefab = Resources.Load<GameObject>("DisplayPrefabs/Shop/PaidShopGridCell_Pickup");

            var pickupHeaderObj = GameObject.Instantiate(pickupHeaderPrefab, contentScroll.content);
            var pickupHeader = pickupHeaderObj.GetComponent<PaidShopPickupGridCell>();
            pickupHeader.titleText.text = StringTable.GetStringTable(StringTable.TableData.gacha_title);
            pickupHeader.descriptionText.text = StringTable.GetStringTable(StringTable.TableData.gacha_warning);

            var gachaPrefab = Resources.Load<GameObject>("DisplayPrefabs/Shop/PaidShopIconCell_Pickup_Icon");

            {
                var inGameGachaList = new List<GachaDetailInfo>();
                var freeGachaInfoList = new List<GachaDetailInfo>();
                var webViewList = new List<GachaDetailInfo>();

                // When gachaInfos is null, the free and in-game lists stay empty and only products
                // get icons.
                if(gachaInfos != null)
                {
                    // RemoveAll changes the caller's list. The first matching test wins, so a Free
                    // entry that has an inGameGachaElement goes only to inGameGachaList. Entries
                    // that match no test stay in gachaInfos.
                    gachaInfos.RemoveAll((info) =>
                    {
                        if(info.inGameGachaElement != null)
                        {
                            inGameGachaList.Add(info);
                            return true;
                        }

                        if(info.category_id == GachaWindowManager.GachaCategory.Free)
                        {
                            freeGachaInfoList.Add(info);
                            return true;
                        }

                        if(info.category_id == GachaWindowManager.GachaCategory.WebView)
                        {
                            webViewList.Add(info);
                            return true;
                        }

                        return false;
                    });

                    // Web-view entries go back at the front, so [A, W, B] becomes [W, A, B]. Free
                    // and in-game entries are not reinserted; they get their icons after the
                    // products.
                    gachaInfos.InsertRange(0, webViewList);

                    for(int i = 0; i < gachaInfos.Count; i++)
                    {
                        var gridObj = GameObject.Instantiate(gachaPrefab, pickupHeader.gridRoot.transform);
                        var grid = gridObj.GetComponent<PaidShopPickupIconCell>();
                        grid.SetInfo(gachaInfos[i]);

                        // Every cell in every loop relays clicks through onClickIcon and is
                        // tracked in iconCells.
                        grid.onClick.AddListener(onClickIcon.Invoke);
                        iconCells.Add(grid);
                    }
                }

                if(productInfos != null)
                {
                    for(int i = 0; i < productInfos.Count; i++)
                    {
                        var gridObj = GameObject.Instantiate(gachaPrefab, pickupHeader.gridRoot.transform);
                        var grid = gridObj.GetComponent<PaidShopPickupIconCell>();
                        grid.SetInfo(productInfos[i]);

                        grid.onClick.AddListener(onClickIcon.Invoke);
                        iconCells.Add(grid);
                    }
                }

                // freeData is dereferenced here, so it must be non-null whenever a Free entry
                // exists. The badge starts from isRemaining and follows later onSpinChanged
                // events.
                for(int i = 0; i < freeGachaInfoList.Count; i++)
                {
                    var info = freeGachaInfoList[i];

                    var gridObj = GameObject.Instantiate(gachaPrefab, pickupHeader.gridRoot.transform);
                    var grid = gridObj.GetComponent<PaidShopPickupIconCell>();
                    grid.SetInfo(info);

                    grid.onClick.AddListener(onClickIcon.Invoke);
                    iconCells.Add(grid);
                    grid.SetBadgeEnable(freeData.isRemaining);
                    freeData.onSpinChanged.AddListener(grid.SetBadgeEnable);
                }

                // In-game gachas are created last, so they end the grid.
                for(int i = 0; i < inGameGachaList.Count; i++)
                {
                    var info = inGameGachaList[i];

                    var gridObj = GameObject.Instantiate(gachaPrefab, pickupHeader.gridRoot.transform);
                    var grid = gridObj.GetComponent<PaidShopPickupIconCell>();
                    grid.SetInfo(info);

                    grid.onClick.AddListener(onClickIcon.Invoke);
                    iconCells.Add(grid);
                }
            }
        }
    }
}
