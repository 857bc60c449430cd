/*
 * Drives a drawer panel that hosts an embedded web view, with its URL and availability period
 * taken from PlannerSetting's inGameWebStream. The drawer's button and the web view object are
 * active only while a URL is configured and the server emulation time lies inside the period. The
 * DrawerControl open and close hooks hide or restore the button and open or close the web view.
 * SetWebViewSize maps the frame's screen rectangle onto the web view after the drawer opens and
 * after every resize drag. When the page starts loading a different address, the drawer is
 * deactivated and that address opens externally.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UGUI
{
    public class WebViewDrawerControl : DrawerControl
    {
        private const float LogWindowHeightMin = 110f;
        private const float LogWindowWidthMin = 110f;
        /// <summary>
        /// These are not constants because Awake replaces them with the canvas size minus a 30-unit
        /// margin.
        /// </summary>
        private float LogWindowHeightMax = 540f;
        private float LogWindowWidthMax = 540f;
        private const float LogWindowHeightDefault = 277f;
        private const float LogWindowWidthDefault = 277f;
        /// <summary>
        /// Reused buffer for GetWorldCorners, which writes the corners as bottom-left, top-left,
        /// top-right and bottom-right.
        /// </summary>
        private Vector3[] posCache = new Vector3[4];
        [SerializeField]
        private ChatLogExtensionButton _extensionButton;
        private ChatLogExtensionButton extensionButton
        {
            get
            {
                return _extensionButton;
            }
        }
        [SerializeField]
        private RectTransform _frameTransform;
        private RectTransform frameTransform
        {
            get
            {
                return _frameTransform;
            }
        }
        [SerializeField]
        private WebViewWindow _webViewWindow;
        protected WebViewWindow webViewWindow
        {
            get
            {
                return _webViewWindow;
            }
        }
        [SerializeField]
        private Image _backgroundImage;
        private Image backgroundImage
        {
            get
            {
                return _backgroundImage;
            }
        }
        /// <summary>
        /// The setter acts only on a real change. It first closes the drawer immediately, which
        /// also closes the web view, and then toggles the button and window objects together.
        /// </summary>
        private bool active
        {
            get
            {
                return button.gameObject.activeSelf;
            }
            set
            {
                if (value != button.gameObject.activeSelf)
                {
                    CloseImmediate();
                    button.gameObject.SetActive(value);
                    webViewWindow.gameObject.SetActive(value);
                }
            }
        }
        /// <summary>
        /// The period check includes the start time and excludes the end time, so the setting is
        /// off exactly at endDate.
        /// </summary>
        private bool isEnableSetting
        {
            get
            {
                var currentTime = DateTime.MinValue;
                if (string.IsNullOrEmpty(PlannerSetting.instance.inGameWebStream.url)) return false;
                else
                {
                    currentTime = SceneManager.serverTimeManager.EmulationTime;
                    if (PlannerSetting.instance.inGameWebStream.startDate > currentTime || PlannerSetting.instance.inGameWebStream.endDate <= currentTime) return false;                  // 日時設定外だったら[XXX]を非表示にする
                }
                return true;
            }
        }

        private bool isWebViewShow
        {
            get
            {
                return webViewWindow.IsShow;
            }
            set
            {
                // A request to show still closes the web view when the setting is disabled, so an
                // expired period cannot reopen the page.
                if (!isEnableSetting)
                {
                    webViewWindow.CloseWebView();
                    return;
                }
                if (value) webViewWindow.OpenWebView(PlannerSetting.instance.inGameWebStream.url);
                else webViewWindow.CloseWebView();
            }
        }
        protected override void Awake()
        {
            base.Awake();
            extensionButton.onClick.AddListener(OnClickButton);
            extensionButton.onDrag.AddListener(OnDrag);
            webViewWindow.onPageStarted += OnPageStarted;
            // Availability is evaluated here, after the listeners are attached, and it decides
            // whether the button and window start active.
            active = isEnableSetting;
            Vector2 canvasSize = CanvasManager.instance.canvasSize;
            LogWindowHeightMax = canvasSize.y - 30f;
            LogWindowWidthMax = canvasSize.x - 30f;
        }
        private void OnDisable()
        {
            isWebViewShow = false;
        }
        private void OnEnable()
        {
            // On re-enable, the web view reappears only if the drawer was left open.
            isWebViewShow = isOpen;
        }
        protected override void OnCloseStart()
        {
            base.OnCloseStart();
            isWebViewShow = false;
        }
        protected override void OnCloseFinish()
        {
            base.OnCloseFinish();
            button.gameObject.SetActive(true);
        }
        protected override void OnOpenStart()
        {
            base.OnOpenStart();
            button.gameObject.SetActive(false);
        }
        protected override void OnOpenFinish()
        {
            base.OnOpenFinish();
            button.gameObject.SetActive(false);
            // The size and position are applied before showing, so the web view appears over the
            // frame at once.
            SetWebViewSize();
            isWebViewShow = true;
            CommonApi.SendClientLog("プランナー設定画面_コラボ発掘_開始");
        }
        public override void CloseImmediate()
        {
            // The web view is closed on the immediate path too, before the base class collapses
            // the drawer.
            isWebViewShow = false;
            base.CloseImmediate();
        }
        private void OnDrag(PointerEventData eventData)
        {
            // The pointer delta is in screen pixels and is scaled into canvas units, then
            // subtracted. Dragging left or down therefore enlarges the content. For example, a
            // delta of (-10,-5) at scale 2 grows the size by (20,10).
            Vector2 offset = eventData.delta * CanvasManager.instance.screenToCanvasScale;
            var newSize = contentRectTra.sizeDelta - offset;
            // Upper bounds are applied before lower bounds, so if a max ever fell below its min,
            // the min would win. A width of 600 against a max of 540 becomes 540.
            if (newSize.y > LogWindowHeightMax) newSize.y = LogWindowHeightMax;
            if (newSize.x > LogWindowWidthMax) newSize.x = LogWindowWidthMax;
            if (newSize.x < LogWindowWidthMin) newSize.x = LogWindowWidthMin;
            if (newSize.y < LogWindowHeightMin) newSize.y = LogWindowHeightMin;
            contentRectTra.sizeDelta = newSize;
            SetWebViewSize();
        }
        private void OnPageStarted(string url)
        {
            // The page is kept in the web view when no URL is configured, when the address is
            // empty, when it contains the listed substring, or when it equals the configured URL.
            // Any other address hides the drawer and is passed to Application.OpenURL.
            if (string.IsNullOrEmpty(PlannerSetting.instance.inGameWebStream.url)) return;
            if (string.IsNullOrEmpty(url)) return;
            if (url.Contains("adf.ly")) return;
            if (PlannerSetting.instance.inGameWebStream.url.Equals(url)) return;
            active = false;
            Application.OpenURL(url);
        }
        private void SetWebViewSize()
        {
            var canvas = CanvasManager.instance.uiCamera;
            frameTransform.GetWorldCorners(posCache);                                               // 四方の角座標を取得
            Vector2 topLeft = RectTransformUtility.WorldToScreenPoint(canvas, posCache[1]);        // 座標を元にスクリーン座標に変換
            Vector2 bottomRight = RectTransformUtility.WorldToScreenPoint(canvas, posCache[3]);    // 同上
            Rect rect = new Rect();
            // The rect is in screen pixels with its origin at the bottom-left, matching what
            // RectTransformUtility returns.
            rect.width = bottomRight.x - topLeft.x;
            rect.height = topLeft.y - bottomRight.y;
            rect.x = topLeft.x;
            rect.y = bottomRight.y;
            float scale = (float)ScreenResolution.DeviceScreenWidth / (float)UnityEngine.Screen.width; // 解像度マネージャ導入時の解像度補正
            webViewWindow.SetSize(rect.size * scale);
            // This equals twice the offset of the frame's centre from the screen centre. For a
            // 1000x500 screen and rect (100,50,400,200): (100-500, 50-250)*2 + (400,200) gives
            // (-400,-200).
            Vector2 pos = (rect.position - new Vector2((float)UnityEngine.Screen.width / 2f, (float)UnityEngine.Screen.height / 2f)) * 2f + rect.size;
            webViewWindow.SetPos(pos * scale);
        }
    }
}
