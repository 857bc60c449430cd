/*
 * Shows a web page inside a system-layer panel with close, back and forward buttons, and builds
 * the login request for the web shop. Static factories create the panel from a named prefab, then
 * either load a URL directly or post login parameters to a chosen host. Awake lays the browser out
 * over the safe area, localizes the button labels, builds a table of URL prefixes that force the
 * back button on or off, and hooks OnLoaded into the browser. After each page load, OnLoaded sets
 * the back button from that table or, for pages not listed, from the browser's own history.
 * Closing destroys the panel and removes the button listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UGUI;


namespace PaidShop
{
    public class PaidShopWebViewWindow : UGUI.UIPanel
    {
        /// <summary>
        /// Pairs a URL prefix with the rule OnLoaded applies when a loaded page's directory equals
        /// that prefix exactly.
        /// </summary>
        private class FlagURL
        {
            public enum FlagType
            {
                BackEnable,     //Back enable
                BackDisable,    //Back disable
                ForwardEnable,  //Forward enable
                ForwardDisable  //Forward disable
            }

            public string m_url;
            public FlagType m_flag;

            public FlagURL(string url, FlagType flagType)
            {
                m_url = url;
                m_flag = flagType;
            }
        }

        [SerializeField] private WebViewWindow _webViewWindow;
        [SerializeField] private GameObject _dispRoot;
        [SerializeField] private GameObject _frameObject;
        [SerializeField] private Button _closeButton;
        [SerializeField] private Button _backButton;
        [SerializeField] private Button _forwardButton;

        private WebViewWindow webViewWindow              { get { return _webViewWindow; } }
        private GameObject dispRoot             { get { return _dispRoot; } }
        private GameObject frameObject          { get { return _frameObject; } }
        private Button closeButton              { get { return _closeButton; } }
        private Button backButton               { get { return _backButton; } }
        private Button forwardButton            { get { return _forwardButton; } }

        private bool _isBackEnabled;
        /// <summary>
        /// Fades the back button in or out over 0.25 seconds only when the value actually changes,
        /// so OnLoaded can set it on every page load without restarting the animation.
        /// </summary>
        private bool isBackEnabled
        {
            get
            {
                return _isBackEnabled;
            }
            set
            {
                if ( _isBackEnabled != value )
                {
                    _isBackEnabled = value;

                    if ( _isBackEnabled == true )
                    {
                        this.StartCoroutine(UIUtil.Display(backButton.gameObject, 0.25f));
                    }
                    else
                    {
                        this.StartCoroutine(UIUtil.Hide(backButton.gameObject, 0.25f));
                    }
                }
            }
        }
        private bool _isForwardEnabled;
        /// <summary>
        /// Same change-only fade as isBackEnabled, applied to the forward button.
        /// </summary>
        private bool isForwardEnabled
        {
            get
            {
                return _isForwardEnabled;
            }
            set
            {
                if ( _isForwardEnabled != value )
                {
                    _isForwardEnabled = value;

                    if ( _isForwardEnabled == true )
                    {
                        this.StartCoroutine(UIUtil.Display(forwardButton.gameObject, 0.25f));
                    }
                    else
                    {
                        this.StartCoroutine(UIUtil.Hide(forwardButton.gameObject, 0.25f));
                    }
                }
            }
        }


        /// <summary>
        /// Searched in insertion order by OnLoaded; the first entry whose URL matches wins, so a
        /// later duplicate has no effect.
        /// </summary>
        private List<FlagURL> m_flagURLs = new List<FlagURL>();  //履歴戻る

        private bool _isShow;

        public WebViewWindow GetWebViewWindow()
        {
            return webViewWindow;
        }

        /// <summary>
        /// Fades dispRoot in or out over 0.25 seconds only on a change; Awake sets it to true.
        /// </summary>
        public bool isShow
        {
            get
            {
                return _isShow;
            }
            set
            {
                if ( _isShow != value )
                {
                    _isShow = value;

                    if ( _isShow )
                    {
                        this.StartCoroutine(UIUtil.Display(dispRoot, 0.25f));
                    }
                    else
                    {
                        this.StartCoroutine(UIUtil.Hide(dispRoot, 0.25f));
                    }
                }
            }
        }

        /// <summary>
        /// True while the wrapped browser object exists; OpenInformationWebView polls this to learn
        /// when the page has gone.
        /// </summary>
        public bool IsOpenWebView
        {
            get
            {
                return webViewWindow.WebViewObject != null;
            }
        }

        public string URL
        {
            get { return webViewWindow.URL; }
            set
            {
                webViewWindow.URL = value;
            }
        }

        public static PaidShopWebViewWindow CreateAndOpenWebView(string url)
        {
            var window = UIUtil.CreatePanelUI<PaidShopWebViewWindow>("PaidShopWebViewWindow", CanvasManager.Layer.System);

            window.GetWebViewWindow().OpenWebView(url);

            return window;
        }

        /// <summary>
        /// Clears the stored URL and hands the address and body to PostURL, and only then opens the
        /// browser through this class's OpenWebView, which also registers the transition callback.
        /// </summary>
        public static PaidShopWebViewWindow CreateAndOpenWebView(string url, string postParam)
        {
            var window = UIUtil.CreatePanelUI<PaidShopWebViewWindow>("PaidShopWebViewWindowPOST", CanvasManager.Layer.System);

            window.URL = null;
            window.GetWebViewWindow().PostURL(url, postParam);
            window.OpenWebView();

            return window;
        }

        /// <summary>
        /// A redirect of "MyPage" or an empty string picks the default login path; anything else,
        /// null included, picks the specific login path, and the value itself is still sent in the
        /// post body.
        /// </summary>
        public static PaidShopWebViewWindow LoginWebShop(string redirect_page_uri)
        {
            string url;
            string param;

            string appliVersion = GameSystemBase.appliVersion;
            string redirect_url;
            if (redirect_page_uri == "MyPage" || redirect_page_uri == "")
            {
                //デフォルトページ
                redirect_url = StringUtil.GetLocalizationURLParam(GlobalResources.GLOBAL_RESOURCES.webShopData.loginDefaultURL);
            }
            else
            {
                //指定ページ
                redirect_url = StringUtil.GetLocalizationURLParam(GlobalResources.GLOBAL_RESOURCES.webShopData.loginURL);
            }
            // The host is the under-review HTTPS host during review, otherwise the plain HTTP or
            // HTTPS host according to the platform setting; outside review with the setting off,
            // the result is the HTTPS host followed by the localized login path.
            url = (GameSystemBase.isUnderReview ? GameConstants.WebAPIHttpsUnderReviewHost : ((TorrelixSetting.Instance.GetDataOnPlatform().NotUseHttpsOnWebviewLogin) ? GameConstants.WebAPIHttpHost : GameConstants.WebAPIHttpsHost)) + redirect_url;
            // redirect_page_uri is escaped before it is appended, so values containing '&' or '='
            // stay within a single post parameter.
            param = WWWUtil.GetWebAPIRequestParamBase() + "&app_version=" + appliVersion + "&redirect_page_uri=" + System.Uri.EscapeDataString(redirect_page_uri ?? string.Empty);

            return CreateAndOpenWebView(url, param);
        }
        /// <summary>
        /// Opens the browser with no stored URL first and only afterwards asks it to load url, the
        /// reverse of the POST factory's order.
        /// </summary>
        public static PaidShopWebViewWindow MovieWeb(string url, float z)
        {
            PaidShopWebViewWindow window = UIUtil.CreatePanelUI<PaidShopWebViewWindow>("MovieWebViewWindow", CanvasManager.Layer.System);

            window.URL = null;
            window.OpenWebView();
            window.GetWebViewWindow().GetURL(url);

            return window;
        }

        /// <summary>
        /// Same name, but hands the address to the device's external URL handler instead of
        /// creating a panel.
        /// </summary>
        public static void MovieWeb(string url)
        {
            Application.OpenURL(url);
        }

        public static IEnumerator OpenInformationWebView(System.Action dst)
        {
            //WebViewの前面に出てこない対策
            UIManager.MainUIVisible = false;
            var w = LoginWebShop("/gameapi/info_boss?no_close=1");
            // Checked once per frame; the loop ends when the browser object is gone, after which
            // the main UI is shown again and dst runs.
            while ( w.IsOpenWebView )
            {
                yield return null;
            }
            UIManager.MainUIVisible = true;
            dst();
        }

        void Awake()
        {
            //webview setting
            SettingPosition();

            //Text text init
            var closeText = closeButton.transform.Find("Text").GetComponent<Text>();
            var backText = backButton.transform.Find("Text").GetComponent<Text>();
            var forwardText = forwardButton.transform.Find("Text").GetComponent<Text>();

            closeText.text = StringTable.GetStringTable(StringTable.TableData.Unity_UI_WebView_close_text);
            backText.text = StringTable.GetStringTable(StringTable.TableData.Unity_UI_WebView_back_text);
            forwardText.text = StringTable.GetStringTable(StringTable.TableData.Unity_UI_WebView_forward_text);

            string targetURL;

            // The same HTTP or HTTPS choice as LoginWebShop but without the under-review host, so
            // table prefixes only match pages served from the regular host.
            if(TorrelixSetting.Instance.GetDataOnPlatform().NotUseHttpsOnWebviewLogin)
            {
                targetURL = GameConstants.WebAPIHttpHost;
            }
            else
            {
                targetURL = GameConstants.WebAPIHttpsHost;
            }

            var urlData = GlobalResources.GLOBAL_RESOURCES.webViewUrlData;
            var urlElements = urlData.Elements;
            for( int i = 0; i < urlElements.Length; ++i )
            {
                var element = urlElements[i];
                var url = targetURL + element.url;
                // Every table entry becomes a back rule; AddFlagURL is not called anywhere else,
                // so forward flags never enter the list.
                AddFlagURL(url, (element.back_btn_enable ? FlagURL.FlagType.BackEnable : FlagURL.FlagType.BackDisable)); 
            }            

            webViewWindow.SetOnLoadedFunc(OnLoaded);
            isShow = true;

            // Hidden with zero duration directly rather than through the setters, because both
            // flags start false and the setters would see no change.
            this.StartCoroutine(UIUtil.Hide(forwardButton.gameObject, 0f));
            this.StartCoroutine(UIUtil.Hide(backButton.gameObject, 0f));

            RegistEvent();
        }

        /// <summary>
        /// Called with a transition state string; only "fadingBack" enables back and any other
        /// value disables it.
        /// </summary>
        void SetBackButtonState(string state)
        {
            isBackEnabled = state == "fadingBack";
        }
        void SetForwardButtonState(string state)
        {
            isForwardEnabled = state == "fadingForward";
        }

        public void OpenWebView()
        {
            webViewWindow.OpenWebView();
            // Registers SetBackButtonState only after the browser has been opened.
            webViewWindow.SetTransitionStateSetFunc(SetBackButtonState, null);
        }

        public void CloseWebView()
        {
            StartCoroutine(CloseWebViewTask());
        }

        /// <summary>
        /// Unity defers Destroy to the end of the frame, so the listener removal that follows still
        /// runs in this step.
        /// </summary>
        IEnumerator CloseWebViewTask()
        {
            webViewWindow.CloseWebView();

            Destroy( gameObject );

            UnregistEvent();
            yield return null;
        }

        private void RegistEvent()
        {
            closeButton.onClick.AddListener(OnClickClose);
            backButton.onClick.AddListener(OnClickBack);
            forwardButton.onClick.AddListener(OnClickForward);
        }

        private void UnregistEvent()
        {
            closeButton.onClick.RemoveListener(OnClickClose);
            backButton.onClick.RemoveListener(OnClickBack);
            forwardButton.onClick.RemoveListener(OnClickForward);
        }

        private void OnClickClose()
        {
            CloseWebView();
        }

        private void OnClickBack()
        {
            // Guarded so a click on a hidden or fading-out back button does nothing.
            if (isBackEnabled)
                webViewWindow.GoBackPage();
        }

        private void OnClickForward()
        {
            if (isForwardEnabled)
                webViewWindow.GoForwardPage();
        }


        /// <summary>
        /// Places the browser over the safe area, adjusted by the frame's RectTransform offsets
        /// after scaling canvas units to device pixels by r.
        /// </summary>
        public void SettingPosition() {

            Rect rect = ScreenResolution.safeArea;

            float r = CanvasManager.instance.canvasToDeviceScreenScale;

            RectTransform rt = frameObject.RectTransform();
            // The summed offsets, in device pixels, shift the browser by how unevenly the frame is
            // inset on opposite sides.
            Vector2 edge = (rt.offsetMin + rt.offsetMax) * r;
            Vector2 frameSize = rt.sizeDelta * r;
            // Twice the safe-area centre minus the screen size: a 1000-wide screen with a safe
            // area from x 40 to 1000 has centre 520, giving 1040 - 1000 = 40; a centred safe area
            // gives 0.
            Vector2 framePos = rect.center * 2.0f - new Vector2(ScreenResolution.DeviceScreenWidth, ScreenResolution.DeviceScreenHeight);
            framePos = framePos + edge;
            // The frame's size delta is added to the safe-area size. A frame that is stretched with
            // inset offsets has a negative size delta and so shrinks the browser below the safe area.
            webViewWindow.SetSize(new Vector2(rect.width + frameSize.x, rect.height + frameSize.y));
            webViewWindow.SetPos(framePos);
        }

        public void SetVisibilityOnWebView( bool v )
        {
            // Does nothing when the browser object is absent.
            if (IsOpenWebView)
                GetWebViewWindow().WebViewObject.SetVisibility(v);
        }

        void AddFlagURL(string url, FlagURL.FlagType flagType )
        {
            m_flagURLs.Add(new FlagURL(url, flagType));
        }
        
        void OnLoaded(string url)
        {
            int index = url.LastIndexOf('/');
            if(index >= 0)
                url = url.Substring(0, index+1);
            
            bool findFlag = false;
            bool checkEnd = false;
            foreach (var flagURL in m_flagURLs)
            {
                if (url == flagURL.m_url)
                {
                    findFlag = true;
                    var flag = flagURL.m_flag;
                    if (flag == FlagURL.FlagType.BackDisable)
                    {
                        checkEnd = false;
                        isBackEnabled = false;
                    }
                    else if (flag == FlagURL.FlagType.BackEnable)
                    {
                        checkEnd = true;
                        isBackEnabled = true;
                    }
                    else
                    {
                        // Reached only for the forward flag types; checkEnd is still false here,
                        // so the browser's history decides the back button.
                        if(checkEnd == false)
                        {
                            if (webViewWindow.CanGoBackPage())
                            {
                                checkEnd = true;
                                isBackEnabled = true;
                            }
                            else
                            {
                                checkEnd = false;
                                isBackEnabled = false;
                            }
                        }
                    }
                    break;
                }
            }
            // Unlisted pages enable back only when the browser reports a page to go back to.
            if (findFlag == false)
            {
                if (checkEnd == false)
                {
                    if (webViewWindow.CanGoBackPage())
                    {
                        checkEnd = true;
                        isBackEnabled = true;
                    }
                    else
                    {
                        checkEnd = false;
                        isBackEnabled = false;
                    }
                }
            }
        }

        public override bool OnBackKey()
        {
            // Goes back a page when back is enabled, otherwise closes the panel if the browser is
            // showing; true is returned in every case.
            if (isBackEnabled == true)
            {
                OnClickBack();
            }
            else if (webViewWindow.IsShow)
            {
                OnClickClose();
            }
            return true;
        }
    }
}
