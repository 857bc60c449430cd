/*
 * Builds and runs a paid-shop panel with seven horizontally scrolled pages: the first is a pickup
 * item page and the rest are gacha pages, each paired by index with a category cell and a
 * PaidShopCategory value. SetInfo sorts the gacha and product data into those categories, hides
 * each page and cell left empty, and rebuilds the list of visible categories. A category click
 * goes through SwitchPage, which scrolls to the category's position among the visible cells. The
 * scroll's page-changed callback then maps that position back to a category and activates its
 * page. Icon clicks record the product id for GetPrevProduct and GetNextProduct and raise
 * onSelect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UGUI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace PaidShop
{
    /// <summary>
    /// 有料ショップウィンドウ.
    /// </summary>
    public class PaidShopWindow : UGUI.UIPanel
    {
        /// <summary>
        /// アイコン選択イベント.
        /// </summary>
        public class IconSelectEvent : UnityEvent<IconType, GachaDetailInfo, ProductData> {};

        /// <summary>枠エリア</summary>
        [SerializeField]
        private PaidShopFrameArea _frameArea;
        /// <summary>ページスクロール</summary>
        [SerializeField]
        private SnapScrollRect _pageScroll;
        /// <summary>詳細表示エリア</summary>
        [SerializeField]
        private GameObject _detailArea;
        /// <summary>カテゴリーエリア</summary>
        [SerializeField]
        private PaidShopCategoryArea _categoryArea;

        /// <summary>枠エリア.</summary>
        public PaidShopFrameArea frameArea
        {
            get { return _frameArea; }
        }
        /// <summary>ページスクロール.</summary>
        public SnapScrollRect pageScroll
        {
            get { return _pageScroll; }
        }
        /// <summary>詳細エリア.</summary>
        public GameObject detailArea
        {
            get { return _detailArea; }
        }
        /// <summary>カテゴリーエリア</summary>
        public PaidShopCategoryArea categoryArea
        {
            get { return _categoryArea; }
        }
        /// <summary>キャンバスグループ</summary>
        CanvasGroup canvasGroup
        {
            get;
            set;
        }
        /// <summary>アイコン選択イベント.</summary>
        public virtual IconSelectEvent onSelect { get{ return _onSelect;} }
        /// <summary>アイコン選択イベント.</summary>
        private IconSelectEvent _onSelect = new IconSelectEvent();
        /// <summary>アクティブなカテゴリのリスト.</summary>
        List<PaidShopCategoryCell> activeCategories { get; set; }
        /// <summary>ページリスト.</summary>
        List<PaidShopPageBase> pageList { get; set; }

        /// <summary>
        /// 操作可能かどうか
        /// </summary>
        private bool _interactable = true;
        /// <summary>
        /// 操作可能かどうか
        /// </summary>
        public bool interactable
        {
            get { return _interactable; }
            set
            {
                _interactable = value;
                pageScroll.CanvasGroup().blocksRaycasts = value;
                // Blocks raycasts on every page, including hidden ones, so clicks stay blocked on
                // any page that becomes visible later.
                pageList.ForEach((page) =>
                {
                    page.CanvasGroup().blocksRaycasts = value;
                });
            }
        }
        /// <summary>現在のカテゴリ</summary>
        public PaidShopCategory currentCategory { get; private set; }
        /// <summary>現在のページ.</summary>
        public PaidShopPageBase currentPage { get; private set; }
        /// <summary>前回選択した商品のID</summary>
        public int? lastSelectProductId { get; private set; }

        /// <summary>
        /// While the snap scroll is animating, SwitchPage and OnClickIcon ignore input.
        /// </summary>
        bool isPageChanging
        {
            get { return this.pageScroll.animationing; }
        }

        public static PaidShopWindow Create()
        {
            return UIUtil.CreatePanelUI<PaidShopWindow>("Prefabs/PaidShop/PaidShopWindow", CanvasManager.Layer.SystemMenu);
        }

        void Awake()
        {
            // MAX acts as a "no category yet" value, so the first page change or switch to any
            // real category is not dropped by the same-category checks.
            currentCategory = PaidShopCategory.MAX;
            canvasGroup = this.CanvasGroup();
            // The panel starts invisible and ignores clicks; Start then runs UIUtil.Display on it
            // over 0.25 seconds.
            canvasGroup.alpha = 0f;
            canvasGroup.blocksRaycasts = false;
            activeCategories = new List<PaidShopCategoryCell>();
        }

        void Start()
        {
            var blur = BlurView.Create(transform);
            // Sibling index 0 makes the blur the first child, so Unity draws it behind the
            // window's other children.
            blur.transform.SetSiblingIndex(0);
            StartCoroutine(UIUtil.Display(gameObject, 0.25f));
        }

        /// <summary>
        /// アプリのバックキー処理.
        /// </summary>
        public override bool OnBackKey()
        {
            // The back key is routed to the same handler as the close button.
            frameArea.onClickClose.Invoke();
            return true;
        }

        void CreatePage()
        {
            // Each page takes the scroll viewport's size, so one page fills one snap position.
            var pageSize = pageScroll.RectTransform().rect.size;
            var itemPagePrefab = Resources.Load<GameObject>("Prefabs/PaidShop/PaidShopItemPage");
            var gachaPagePrefab = Resources.Load<GameObject>("Prefabs/PaidShop/PaidShopGachaPage");

            pageList = new List<PaidShopPageBase>();
            // Page i is paired with categoryList[i], and SetInfo later treats i as the
            // PaidShopCategory value, so categoryList needs at least seven cells in that order.
            for (int i = 0; i < 7; ++i)
            {
                PaidShopPageBase page = null;
                if (i != 0)
                {
                    // Every index except 0 gets a gacha page; index 0 gets the pickup page from
                    // the item-page prefab.
                    page = Instantiate(gachaPagePrefab, pageScroll.content).GetComponent<PaidShopGachaPage>();
                }
                else
                {
                    page = Instantiate(itemPagePrefab, pageScroll.content).GetComponent<PaidShopPickupPage>();
                }
                page.RectTransform().sizeDelta = pageSize;
                page.onClickIcon.AddListener(OnClickIcon);
                pageList.Add(page);
                categoryArea.categoryList[i].onClick.AddListener(OnClickCategory);
            }
            // This count is only a starting value; SetInfo resets it and subtracts one for each
            // hidden page.
            pageScroll.hPageNum = 7;
            pageScroll.onPageChangedH.AddListener(OnPageChanged);
        }

        /// <summary>
        /// ページ変更.
        /// </summary>
        void OnPageChanged(int prevIndex, int selectIndex)
        {
            // selectIndex counts only active cells, so it is mapped through the visible cells. For
            // example, if the cell at index 1 is hidden, scroll index 1 selects the cell at index
            // 2.
            PaidShopCategoryCell[] categories = System.Array.FindAll(categoryArea.categoryList, (cate) => cate.gameObject.activeSelf);
            PaidShopCategoryCell selectCategory = categories[selectIndex];
            // The same-category check runs before the interactable check; in both cases the page
            // state is left untouched.
            if (selectCategory.type == this.currentCategory) { return; }
            if (!interactable) { return; }

            for (int i = 0; i < categoryArea.categoryList.Length; ++i )
            {
                categoryArea.categoryList[i].SetSelect(categoryArea.categoryList[i] == selectCategory);
            }
            if (currentPage)
            {
                currentPage.InactivePage();
            }
            this.currentCategory = selectCategory.type;
            // The page is looked up by the category's enum value, not by the scroll index, because
            // hidden pages stay in pageList.
            currentPage = pageList[(int)selectCategory.type];
            // Switching pages clears the remembered product, so GetPrevProduct and GetNextProduct
            // return null until an icon is clicked on the new page.
            lastSelectProductId = null;
            currentPage.ActivePage();
        }
        /// <summary>ページ遷移.</summary>
        public void SwitchPage(PaidShopCategory category, bool immediate)
        {
            // Ignored when the category is already shown, a scroll animation is running, or input
            // is disabled.
            if (this.currentCategory == category) { return; }
            if ( isPageChanging) { return; }
            if (!interactable) { return; }

            // Positions come from activeCategories, which SetInfo rebuilds, so hidden categories
            // are skipped when computing the scroll index.
            int index = activeCategories.FindIndex((cate) => cate.type == category);
            // A category that is not visible falls back to the first visible one. If nothing is
            // visible, index 0 equals Count and the next check returns.
            if (index < 0) { index = 0; }
            if (index >= activeCategories.Count) { return; }

            // Both calls only move the scroll; the page itself switches in OnPageChanged when the
            // scroll reports the change.
            if ( immediate)
            {
                pageScroll.ScrollToImmediate(index, 0);
            }
            else
            {
                pageScroll.ScrollTo(index, 0);
            }
        }

        /// <summary>カーソルを戻す.</summary>
        /// <returns>productId</returns>
        public int? GetPrevProduct()
        {
            if (!currentPage) { return null; }
            if (!lastSelectProductId.HasValue) { return null; }
            int index = currentPage.iconCells.FindIndex((iconCell) => iconCell.productId == lastSelectProductId.Value);
            // Covers both a product not found on the page (-1) and the first icon (0). For
            // example, with icon ids [10, 20, 30] and last selection 20, this returns 10.
            if (index <= 0) { return null; }
            return currentPage.iconCells[index - 1].productId; 
        }
        /// <summary>カーソルを送る.</summary>
        /// <returns>productId</returns>
        public int? GetNextProduct()
        {
            if (!currentPage) { return null; }
            if (!lastSelectProductId.HasValue) { return null; }
            int index = currentPage.iconCells.FindIndex((iconCell) => iconCell.productId == lastSelectProductId.Value);
            // Returns null when the product is not found or is the last icon. With ids [10, 20,
            // 30] and last selection 20, this returns 30.
            if (index < 0) { return null; }
            if (currentPage.iconCells.Count <= index + 1) { return null; }
            return currentPage.iconCells[index + 1].productId; 
        }

        /// <summary>商品選択.</summary>
        public bool SelectProduct(int productId)
        {
            var icon = GetProductIcon(productId);
            if (icon)
            {
                // Raises the icon's own click event with the icon as its argument, the same way a
                // tap would. Returns false when there is no current page or the id is not on it.
                icon.onClick.Invoke(icon);
                return true;
            }
            return false;
        }
        /// <summary>商品IDからアイコンを取得</summary>
        public PaidShopIconBase GetProductIcon(int productId)
        {
            // Only the current page is searched, so a product on another page is not found.
            if (!currentPage) { return null; }

            var icon = currentPage.iconCells
                .Find((iconCell) => iconCell.productId == productId);
            return icon;
        }

        /// <summary>
        /// 表示情報の設定.
        /// </summary>
        public void SetInfo(PaidShopImageManager imageManager, List<GachaDetailInfo> gachaDatas, List<ProductData> productDatas, List<GachaDetailInfo> inGameGachaDatas, FreeGachaRemainData freeData)
        {
            // Pages are built once, on the first call; later calls only refill them.
            if (pageList == null)
            {
                CreatePage();
            }

            int i;
            // Reset to the full page count so the hidden-page decrements below start from seven
            // each time.
            pageScroll.hPageNum = pageList.Count;
            for (i = 0; i < pageList.Count; ++i)
            {
                var category = (PaidShopCategory)i;
                var page = pageList[i];
                List<GachaDetailInfo> gachas = null;
                List<ProductData> products = null;
                // データをカテゴリ分け．
                switch (category)
                {
                    case PaidShopCategory.Pickup:
                        // Pickup holds flagged gachas plus every Free-category gacha, whether
                        // flagged or not, and then any in-game gachas passed in.
                        gachas = gachaDatas.FindAll((gacha) => gacha.pickup_flg||gacha.category_id == GachaWindowManager.GachaCategory.Free);
                        if(inGameGachaDatas!= null)
                        {
                            gachas.AddRange(inGameGachaDatas);
                        }
                        products = productDatas.FindAll((product) => product.pickup_flg);
                        page.SetInfo(imageManager, gachas, products, freeData);
                        break;
                    case PaidShopCategory.EquipGacha:
                        gachas = gachaDatas.FindAll((gacha) => GetGachaCategory(gacha) == category);
                        page.SetInfo(imageManager, gachas, null, freeData);
                        break;
                    case PaidShopCategory.AvatarGacha:
                        gachas = gachaDatas.FindAll((gacha) => GetGachaCategory(gacha) == category);
                        page.SetInfo(imageManager, gachas, null, freeData);
                        break;
                    case PaidShopCategory.ItemGacha:
                        gachas = gachaDatas.FindAll((gacha) => GetGachaCategory(gacha) == category);
                        page.SetInfo(imageManager, gachas, null, freeData);
                        break;
                    case PaidShopCategory.Beginner:
                        gachas = gachaDatas.FindAll((gacha) => GetGachaCategory(gacha) == category);
                        // Products with an end date go to Beginner and the rest go to Shop, so
                        // each product lands on exactly one of the two. Pickup-flagged products
                        // also appear on Pickup.
                        products = productDatas.FindAll((product) => product.purchase_end_date.HasValue);
                        page.SetInfo(imageManager, gachas, products, freeData);
                        break;
                    case PaidShopCategory.Other:
                        gachas = gachaDatas.FindAll((gacha) => GetGachaCategory(gacha) == category);
                        page.SetInfo(imageManager, gachas, null, freeData);
                        break;
                    case PaidShopCategory.Shop:
                        products = productDatas.FindAll((item) => !item.purchase_end_date.HasValue);
                        page.SetInfo(imageManager, null, products, freeData);
                        break;
                }

                // A null list counts as zero, so categories that fill only gachas or only products
                // are still counted correctly.
                int productCount = 0;
                if (products != null)
                {
                    productCount = products.Count;
                }
                int gachaCount = 0;
                if (gachas != null)
                {
                    gachaCount = gachas.Count;
                }

                // The cell is found by type rather than by index, matching the category value used
                // for the page.
                var cell = System.Array.Find(categoryArea.categoryList, (cate) => cate.type == category);
                // A category with no gachas and no products hides both its tab and its page.
                if (gachaCount + productCount <= 0)
                {
                    cell.gameObject.SetActive(false);
                    page.gameObject.SetActive(false);
                    // The page count is reset before the loop, so a repeated SetInfo counts
                    // from the full number of pages.
                    pageScroll.hPageNum--;
                }
                else
                {
                    cell.gameObject.SetActive(true);
                    page.gameObject.SetActive(true);
                }
            }
            // Rebuilt on every call so it matches the visible pages.
            activeCategories.Clear();
            activeCategories.AddRange(System.Array.FindAll(categoryArea.categoryList, (cate) => cate.gameObject.activeSelf));

            // The Pickup tab's badge shows whether free spins remain. The listener keeps it
            // updated whenever freeData reports a spin change.
            PaidShopCategoryCell paidShopPickupCell = System.Array.Find(categoryArea.categoryList, (cate) => cate.type == PaidShopCategory.Pickup);
            if(paidShopPickupCell == null) return;
            paidShopPickupCell.SetBadgeEnable(freeData.isRemaining);
            freeData.onSpinChanged.AddListener(paidShopPickupCell.SetBadgeEnable);
        }

        /// <summary>
        /// ガチャカテゴリー判定.
        /// </summary>
        public static PaidShopCategory GetGachaCategory(GachaDetailInfo info)
        {
            // Maps gacha categories to shop pages. The five Beginner variants all map to the
            // Beginner page, Free maps to Pickup, and any unlisted category goes to Other.
            switch (info.category_id)
            {
                case GachaWindowManager.GachaCategory.Equip:
                    return PaidShopCategory.EquipGacha;
                case GachaWindowManager.GachaCategory.Item:
                    return PaidShopCategory.ItemGacha;
                case GachaWindowManager.GachaCategory.Avatar:
                    return PaidShopCategory.AvatarGacha;
                case GachaWindowManager.GachaCategory.BeginnerAvatar:
                case GachaWindowManager.GachaCategory.BeginnerEquip:
                case GachaWindowManager.GachaCategory.BeginnerItem:
                case GachaWindowManager.GachaCategory.BeginnerPet:
                case GachaWindowManager.GachaCategory.Beginner:
                    return PaidShopCategory.Beginner;
                case GachaWindowManager.GachaCategory.Free:
                    return PaidShopCategory.Pickup;
                default:
                    return PaidShopCategory.Other;
            }
        }

        /// <summary>
        /// アイコンクリックイベント.
        /// </summary>
        void OnClickIcon(PaidShopIconBase icon)
        {
            if (isPageChanging) { return; }
            // The id is stored before onSelect is raised, so listeners can already step through
            // products with GetPrevProduct and GetNextProduct.
            lastSelectProductId = icon.productId;
            onSelect.Invoke(icon.type, icon.gachaDetailInfo, icon.productData);
        }

        void OnClickCategory(PaidShopCategoryCell cell)
        {
            // Uses the animated scroll; the page switches once OnPageChanged fires.
            this.SwitchPage(cell.type, false);
        }

        public void UpdatePrice()
        {
            // Refreshes prices on every page, hidden ones included, so a page that appears after a
            // later SetInfo already shows current prices.
            for (int i = 0; i < pageList.Count; i++)
            {
                pageList[i].UpdatePrice();
            }
        }
    }
}
