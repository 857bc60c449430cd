/*
 * Builds a shop page that groups gacha entries and purchasable items into sub-category sections,
 * and pairs each section with a clickable index entry. CreatePage merges both input lists by
 * sub_category, orders the groups, then instantiates a grid cell per group in the content scroll
 * and a matching index cell in the index scroll. gridCells and indexCells are filled in the same
 * loop, so equal positions in both lists refer to the same section. Clicking an index cell scrolls
 * the content to that position, and scrolling the content reports an index back that highlights
 * the matching index cell.
 */
using System.Collections;
using System.Collections.Generic;
using PaidShop;
using UnityEngine;
using UnityEngine.UI;
using UGUI;

namespace PaidShop
{
    public class PaidShopGachaPage : PaidShopPageBase
    {
        [SerializeField] private ScrollRect _indexScroll;
        [SerializeField] private IndexScrollRect _contentScroll;

        private ScrollRect indexScroll { get { return _indexScroll; } }
        private IndexScrollRect contentScroll { get { return _contentScroll; } }

        /// <summary>
        /// Filled in lockstep with indexCells, and passed in this order as the content scroll's
        /// children, so an index from either scroll maps to the same section.
        /// </summary>
        private List<PaidShopPickupGridCell> gridCells { get; set; }
        private List<PaidShopGachaIndexCell> indexCells { get; set; }

        /// <summary>
        /// The getter reads only the content scroll, while the setter switches both scrolls
        /// together.
        /// </summary>
        public override bool scrollEnable
        {
	        get { return contentScroll.enabled; }
	        set
            {
                contentScroll.enabled = value;
                indexScroll.enabled = value;
            }
        }

        /// <summary>
        /// One sub-category bucket; name, explanation, icon and order come from the first entry
        /// that created it, whether that entry is a gacha or an item.
        /// </summary>
        class SortPack
        {
            public string subCategoryName;
            public string subCategoryExplain;
            public string iconUrl;
            public int order = 0;
            public List<GachaDetailInfo> gachaList;
            public List<ProductData> itemList;
        }

        protected override void Awake()
        {
            base.Awake();
            gridCells = new List<PaidShopPickupGridCell>();
            indexCells = new List<PaidShopGachaIndexCell>();
            // Awake creates the cell lists that CreatePage appends to, so it has to run before
            // CreatePage.
            contentScroll.onIndexChanged.AddListener(OnIndexChanged);
        }

        protected override void CreatePage(
	        PaidShopImageManager manager, 
	        List<GachaDetailInfo> gachaInfos, 
	        List<ProductData> itemInfos, 
	        FreeGachaRemainData freeData
	        )
        {
            var sortList = new List<SortPack>();

            #region Gacha
            if (gachaInfos != null)
            {
                for (int gi = 0; gi < gachaInfos.Count; gi++)
                {
                    var gachaInfo = gachaInfos[gi];
                    // Matching compares sub_category exactly, so null and empty string become two
                    // separate buckets, though both get the int.MaxValue order.
                    var cate = sortList.Find(pack =>
                    {
                        return pack.subCategoryName == gachaInfo.sub_category;
                    });

                    if (cate == null)
                    {
                        cate = new SortPack();
                        cate.subCategoryName = gachaInfo.sub_category;
                        cate.subCategoryExplain = gachaInfo.sub_category_explain;
                        cate.iconUrl = gachaInfo.sub_category_img_url;
                        // A category with no name gets the largest order so that it sorts after
                        // every category whose view number is non-negative.
                        cate.order = string.IsNullOrEmpty(gachaInfo.sub_category) ? int.MaxValue : gachaInfo.sub_category_view_num;
                        sortList.Add(cate);
                    }

                    if (cate.gachaList == null)
                    {
                        cate.gachaList = new List<GachaDetailInfo>();
                    }

                    cate.gachaList.Add(gachaInfo);
                }
            }
            #endregion
            
            #region Item
            if( itemInfos != null )
            {
                for (int ii = 0; ii < itemInfos.Count; ii++)
                {
                    var itemInfo = itemInfos[ii];
                    // Items join an existing bucket when their sub_category matches one already
                    // created by a gacha, so a section can contain both kinds.
                    var cate = sortList.Find(pack =>
                    {
                        return pack.subCategoryName == itemInfo.sub_category;
                    });

                    if (cate == null)
                    {
                        cate = new SortPack();
                        cate.subCategoryName = itemInfo.sub_category;
                        cate.subCategoryExplain = itemInfo.sub_category_explain;
                        cate.iconUrl = itemInfo.sub_category_img_url;
                        cate.order = string.IsNullOrEmpty(itemInfo.sub_category) ? int.MaxValue : itemInfo.sub_category_view_num;
                        sortList.Add(cate);
                    }

                    if (cate.itemList == null)
                    {
                        cate.itemList = new List<ProductData>();
                    }

                    cate.itemList.Add(itemInfo);
                }
            }
            #endregion
            
	        #region Create

	        // Sorts ascending by order, for example view numbers 2, 0, 1 become 0, 1, 2. List.Sort
	        // is not stable, so groups with equal order can end up in any relative order.
	        sortList.Sort((cateA, cateB) => {
		        return cateA.order - cateB.order;
	        });

			var gridCellPrefab = Resources.Load<GameObject>("GachaPageGridCell");
			var iconPrefab = Resources.Load<GameObject>("GachaIcon");
			var indexPrefab = Resources.Load<GameObject>("GachaIndexCell");

            for (int ci = 0; ci < sortList.Count; ci++)
            {
                var createCate = sortList[ci];

                var gridCellObj = Object.Instantiate(gridCellPrefab, contentScroll.content);
                var gridCell = gridCellObj.GetComponent<PaidShopPickupGridCell>();
                gridCell.titleText.text = createCate.subCategoryName;
                gridCell.descriptionText.text = createCate.subCategoryExplain;

                var indexCell = Object.Instantiate(indexPrefab, indexScroll.content).GetComponent<PaidShopGachaIndexCell>();
                // The index cell keeps a reference to its grid cell, but scrolling goes through
                // OnClickIndex, which finds the position in indexCells.
                indexCell.onClick.AddListener(OnClickIndex);
                indexCell.SetInfo(manager, createCate.subCategoryName, createCate.iconUrl);
                indexCell.gridCell = gridCell;
                // Everything starts deselected; SelectFirstContent then highlights only the first
                // entry.
                indexCell.SetSelect(false);

                // Within a section, gacha icons are created before item icons, and both use the
                // same icon prefab.
                if (createCate.gachaList != null)
                {
                    for (int ii = 0; ii < createCate.gachaList.Count; ii++)
                    {
                        var iconObj = Object.Instantiate(iconPrefab, gridCell.gridRoot.transform);
                        var gachaIcon = iconObj.GetComponent<PaidShopIconBase>();
                        gachaIcon.SetInfo(createCate.gachaList[ii]);
                        gachaIcon.onClick.AddListener(onClickIcon.Invoke);
                        iconCells.Add(gachaIcon);
                    }
                }

                if (createCate.itemList != null)
                {
                    for (int ii = 0; ii < createCate.itemList.Count; ii++)
                    {
                        var iconObj = Object.Instantiate(iconPrefab, gridCell.gridRoot.transform);
                        var itemIcon = iconObj.GetComponent<PaidShopIconBase>();
                        itemIcon.SetInfo(createCate.itemList[ii]);
                        itemIcon.onClick.AddListener(onClickIcon.Invoke);
                        iconCells.Add(itemIcon);
                    }
                }

                gridCells.Add(gridCell);
                indexCells.Add(indexCell);
            }

            // Positions in children line up with indexCells, which is what lets OnIndexChanged and
            // OnClickIndex use one shared index.
            contentScroll.children = gridCells.ConvertAll(UIExtension.RectTransform);

            SelectFirstContent();
            // Fitting is deferred to a coroutine instead of being called right here.
            StartCoroutine(FitLastContentTask());

            #endregion
        }

        private void SelectFirstContent()
        {
            // Scrolls to 0 even when no sections were created; only the highlight is guarded by
            // the count check.
            contentScroll.ScrollTo(0);
            if (indexCells.Count > 0)
            {
                indexCells[0].SetSelect(true);
            }
        }


        private IEnumerator FitLastContentTask()
        {
            // Waits one frame so the layout pass has given the new cells their sizes before they
            // are measured.
            yield return null;
            FitLastContent();
        }

        /// <summary>
        /// Pads the last section up to the viewport height; for example, a viewport 800 tall and a
        /// last cell 500 tall add 300 to the bottom padding.
        /// </summary>
        private void FitLastContent()
        {
            if (gridCells.Count <= 0)
                return;

            var gridCell = gridCells[gridCells.Count - 1];
            var rt = UIExtension.RectTransform(gridCell);
            var rect = rt.rect;

            var layoutGroup = gridCell.GetComponent<LayoutGroup>();
            // Nothing changes if the last grid cell has no LayoutGroup or is already at least as
            // tall as the viewport.
            if (layoutGroup)
            {
                if (rect.height < contentScroll.viewport.rect.height)
                {
                    var padding = layoutGroup.padding;
                    padding.bottom += Mathf.FloorToInt(contentScroll.viewport.rect.height - rt.rect.height);
                }
            }
        }

        private void OnClickIndex(PaidShopGachaIndexCell indexCell)
        {
            // FindIndex returns -1 when the clicked cell is not in indexCells.
            contentScroll.ScrollTo(indexCells.FindIndex(cell => cell == indexCell));
        }

        /// <summary>
        /// Receives the content scroll's current section index and highlights exactly that index
        /// cell, clearing all the others.
        /// </summary>
        private void OnIndexChanged(int selectIndex)
        {
            for (int i = 0; i < indexCells.Count; i++)
            {
                var indexCell = indexCells[i];
                indexCell.SetSelect(selectIndex == i);
            }
        }
    }
}
