using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UGUI;
using PaidShop;

namespace ShopLineup {
    //===================================================
    /// <summary>
    /// <para>ショップラインナップのウィンドウクラス</para>
    /// Lists the prizes of a lottery, one bar each, and shows the tapped prize's description.
    /// The bar canvas is a separate object owned by this window.
    /// </summary>
    //===================================================
    public class ShopLineupWindow : UGUI.UIPanel
    {
        /// <summary>
        /// The screen the lineup was opened over; the canvas icon shows it while the bar is
        /// closed.
        /// </summary>
        public enum DISP_MODE {
            DETAIL,     // 詳細
            PREVIEW,    // プレビュー
            SOUND,      // サウンド
        }

        [SerializeField] private Transform          itemBarParent = null;
        [SerializeField] private ShopLineupItemBar  protoItemBar  = null;
        [SerializeField] private Text               titleText     = null;
        [SerializeField] private Text               detailText    = null;

        static readonly string WINDOW_PATH = "UI/ShopLineup/ShopLineupWindow";
        static readonly string CANVAS_PATH = "UI/ShopLineup/ShopLineupCanvas";

        private Action closeFunc;
        private ShopLineupCanvas privateCanvas;
        private PaidShop.GachaDetailInfo gachaDetailInfo;
        private List<ShopLineupItemBar> itemBarList = new List<ShopLineupItemBar>();
        private ShopLineupItemBar selectItemBar;
        private bool isCloseTask = false;

        /// <summary>
        /// The character the caller previews avatar prizes on.
        /// </summary>
        public AvatarPreviewPack AvatarPreviewPack { get; private set; }

        //========================================
        /// <summary>
        /// Builds the window and its bar canvas. closeFunc runs each time the window has closed.
        /// </summary>
        //========================================
        public static ShopLineupWindow Create(Action closeFunc, bool isFromPreview)
        {
            ShopLineupWindow wind = UIUtil.CreatePanelUI<ShopLineupWindow>(WINDOW_PATH, CanvasManager.Layer.Content);
            if (wind != null) {
                wind.closeFunc = closeFunc;
                wind.privateCanvas = UIUtil.CreateUI(CANVAS_PATH).GetComponent<ShopLineupCanvas>();
                wind.privateCanvas.CloseButtonFunc = wind.OnCloseButton;
                wind.privateCanvas.IconButtonFunc = wind.OnCloseButton;
                wind.privateCanvas.ResetButtonFunc = wind.OnResetButton;
                wind.privateCanvas.ChangeIconLook(isFromPreview ? DISP_MODE.PREVIEW : DISP_MODE.DETAIL);
                wind.protoItemBar.gameObject.SetActive(false);
                wind.gameObject.SetActive(false);
            }
            return wind;
        }

        public void SetAvatarPreviewPack(AvatarPreviewPack previewPack)
        {
            AvatarPreviewPack = previewPack;
        }

        //========================================
        /// <summary>
        /// Rebuilds the bars from the lottery's prizes: existing bars are reused, the shortfall
        /// instantiated and the surplus hidden. A sold-out prize gets the closed look.
        /// </summary>
        //========================================
        public void SetGachaInfo(PaidShop.GachaDetailInfo info)
        {
            gachaDetailInfo = info;
            titleText.text = StringTable.GetStringTable(StringTable.TableData.DAILYGACHA_ALL);
            PaidShop.GachaPrize[] prizes = info.gacha_prize ?? new PaidShop.GachaPrize[0];

            for (int i = itemBarList.Count; i < prizes.Length; i++) {
                ShopLineupItemBar bar = Instantiate(protoItemBar);
                bar.transform.SetParent(itemBarParent, false);
                bar.TapFunc = OnBarTap;
                itemBarList.Add(bar);
            }
            for (int i = 0; i < itemBarList.Count; i++) {
                ShopLineupItemBar bar = itemBarList[i];
                bar.gameObject.SetActive(i < prizes.Length);
                if (i >= prizes.Length) {
                    continue;
                }
                PaidShop.GachaPrize prize = prizes[i];
                bar.PrizeData = prize;
                bar.ProductID = prize.product_id;
                bar.ProductType = ShopLineupItemBar.PRODUCT_TYPE.GACHA;
                bar.ItemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(prize.game_id);
                bar.ItemNameText.text = prize.product_name;
                bar.NumberText.text = prize.stack.ToString();
                bar.ResetSelectColor();
                if (prize.is_purchased) {
                    bar.SetCloseItem();
                }
            }
            OnResetButton();
        }

        public IEnumerator OpenTask()
        {
            gameObject.SetActive(true);
            privateCanvas.gameObject.SetActive(true);
            StartCoroutine(UIUtil.Wakeup(privateCanvas.UIBaseObj, 0.25f));
            yield return UIUtil.Wakeup(gameObject, 0.25f);
        }

        //========================================
        /// <summary>
        /// Guarded so that a repeated back key or close press runs the callback once.
        /// </summary>
        //========================================
        public IEnumerator CloseTask()
        {
            if (isCloseTask) {
                yield break;
            }
            isCloseTask = true;
            StartCoroutine(UIUtil.Sleep(privateCanvas.UIBaseObj, 0.25f));
            yield return UIUtil.Sleep(gameObject, 0.25f);
            privateCanvas.gameObject.SetActive(false);
            gameObject.SetActive(false);
            isCloseTask = false;
            if (closeFunc != null) {
                closeFunc.Invoke();
            }
        }

        public override bool OnBackKey()
        {
            OnCloseButton();
            return true;
        }

        private void OnCloseButton()
        {
            CommonUtilBase.StartCoroutine(CloseTask());
        }

        //========================================
        /// <summary>
        /// Clears the selection; the detail then shows the lottery's own explanation.
        /// </summary>
        //========================================
        private void OnResetButton()
        {
            if (selectItemBar != null) {
                selectItemBar.ChangeColor(false);
                selectItemBar = null;
            }
            detailText.text = (gachaDetailInfo != null) ? gachaDetailInfo.explain1 : string.Empty;
        }

        private void OnBarTap(ShopLineupItemBar bar)
        {
            if (selectItemBar != null) {
                selectItemBar.ChangeColor(false);
            }
            selectItemBar = bar;
            bar.ChangeColor(true);
            detailText.text = (bar.ItemElement != null) ? bar.ItemElement.description : bar.PrizeData.explain1;
        }

        private void OnDestroy()
        {
            if (privateCanvas) {
                Destroy(privateCanvas.gameObject);
            }
        }
    }
}
