/*
 * Runs the title screen from scene start until the player either leaves for character selection or
 * quits. Awake lays out buttons against the UI root size and removes the shop and Google Play menu
 * when they are turned off. It also builds the main focus group. Start then sets the screen
 * resolution, loads the title animation, fades in, runs the authenticated server checks and builds
 * the banner buttons, and SkipExec may show the information page before opening the menu. Clicks
 * reach OnClickTask, which dispatches on the button's name and uses m_IsEnableBackKey as a busy
 * flag, so only one action runs at a time. The start button runs Delete, which fetches the
 * character list and loads the next scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Torrelix;
using PaidShop;
using UnityEngine;

using UnityEngine.SceneManagement;

/// <summary>
/// タイトル画面処理
/// </summary>
public class TitleWindowExec : UiPanelControl {

    #region SerializeField
    /// <summary>
    /// Blinking "touch screen" prompt. It stays disabled until the fade-in finishes, and Update
    /// pulses its alpha only while it is enabled.
    /// </summary>
    [SerializeField]
    private UILabel m_touchLabel;
    /// <summary>
    /// Top menu that holds the Google Play button. It is destroyed and set to null when Google Play
    /// is unavailable, so every later use checks it for null first.
    /// </summary>
    [SerializeField]
    private GameObject m_GooglePlusMenu;
    [SerializeField]
    private GooglePlusSignInButton m_GooglePlusButton;
    [SerializeField]
    private GameObject[] m_Buttons;
    [SerializeField]
    private BoxCollider m_StartCollider;
    [SerializeField]
    private GameObject m_ShopButton;
    [SerializeField]
    private UILabel MenuLabel;
    [SerializeField]
    private UILabel CopyrightLabel;
    [SerializeField]
    private UILabel AppVersionLabel;
    [SerializeField]
    private TitleMenuListExec MenuListL;
	[SerializeField]
	private TitleMenuListExec MenuListR;
    /// <summary>
    /// Focus group for the left and right menu lists. It is created only late in Start and stays
    /// null before then.
    /// </summary>
    UIFocusableComponent titleMenuListFocusableComponent;
    /// <summary>
    /// Focus group for the main title buttons. SetFocus creates it in Awake, and it stays inactive
    /// until Start has finished loading. Its parts are rebuilt again after the banner buttons
    /// exist.
    /// </summary>
    UIFocusableComponent m_MainMenuFocusCom;

    /// <summary>
    /// Parent object under which CreateOtherLinkButton instantiates the banner buttons.
    /// </summary>
    [SerializeField]
    private GameObject m_OtherLinkButtonParent;

    #endregion

    #region define
    /// <summary>
    /// Asset bundle path of the title animation that Start instantiates under the name
    /// MAP_OBJECT_NAME.
    /// </summary>
    public static readonly string TITLE_ANIM_PATH = "Menu/txTITLE_ANIM";
    #endregion

    #region field
    // 点滅処理に必要なアルファ値
    private float alpha;
    GameObject mapObj;
    /// <summary>
    /// Last value passed to OpenClose. IsEnableDebugMenu reads it.
    /// </summary>
    private bool m_IsOpenClose;

    /// <summary>
    /// True while the side menu lists are open. Only MenuListPlay writes it, and OnBackKey closes
    /// the lists before it offers to quit.
    /// </summary>
    private bool m_MenuListPlayFlag;
    /// <summary>
    /// Tweens taken from the MENU_LIST_L_BUTTON_NAME and MENU_LIST_R_BUTTON_NAME buttons in
    /// ButtonPositionChange. They stay null if no such button exists, and ChangeEnableMenuList then
    /// skips them.
    /// </summary>
    private UITweener[] m_MenuListTweensL;
    private UITweener[] m_MenuListTweensR;
    private const float m_MenuListTweenDuration = 0.2f;
    /// <summary>
    /// Banner buttons in the order they were created. Only buttons whose image loaded are added, so
    /// the default case of OnClickTask maps a click to a LinkIconData entry by its position in this
    /// list.
    /// </summary>
    private List<GameObject> m_OtherLinkButtons = new List<GameObject>();

    #endregion

    #region property
    static public TitleWindowExec m_instance = null;
    /// <summary>
    /// True only in a develop build, when no click action is running and the title has been opened
    /// with OpenClose(true).
    /// </summary>
    public bool IsEnableDebugMenu
    {
        get
        {
            if(GameSystemBase.DevelopFlag)
            {
                if(m_IsEnableBackKey)
                {
                return m_IsOpenClose;
                }
            }
            return false;
        }
    }
    #endregion

    #region define
    readonly string OTHER_LINK_BUTTON_RESOUCE_PATH = "Prefabs/Button/BNR_01";
    readonly string OtherLinkButtonName = "BTN#OtherLink";
    /// <summary>
    /// Margin removed from each side of the start collider. With a root width of 1280 the collider
    /// is 1280 - 600 = 680 wide.
    /// </summary>
    readonly float COLLISION_OFF_SET = 300f;

    const string OTHER_LINK_BUTTON_UI_NAME = "OtherLinkButton";
    /// <summary>
    /// Header pair sent with every banner image request in CreateOtherLinkButton.
    /// </summary>
    const string OTHER_LINK_IMAGE_HEADER_KEY = "X-Placeholder-Key";
    const string OTHER_LINK_IMAGE_HEADER_VALUE = "placeholder";
    const string OTHER_LINK_SPRITE_NAME_PREFIX = "OtherLinkSprite";
    const string OTHER_LINK_ATLAS_NAME_PREFIX = "OtherLinkAtlas";

    const string SHOP_BUTTON_NAME = "BTN#Shop";
    const string SHOP_LABEL_NAME = "ShopLabel";
    const string LEFT_BUTTON_NAME = "BTN#Left";
    const string MENU_LIST_L_BUTTON_NAME = "BTN#MenuListL";
    const string MENU_LIST_R_BUTTON_NAME = "BTN#MenuListR";
    const string ACTIVE_CHANGE_SKIP_BUTTON_NAME = "BTN#Fixed";

    const string MAP_OBJECT_NAME = "TitleAnim";
    const string TITLE_ANIM_HIDE_CHILD_NAME = "LocalizedLogo";
    const string MENU_BUTTON_NAME = "BTN#Menu";
    const string MENU_CANCEL_MESSAGE = "OnMenuCancel";

    const string CHARACTER_SELECT_SCENE_NAME = "CharacterSelect";
    const string CHARACTER_CREATE_SCENE_NAME = "CharacterCreate";
    const string BAN_INFORMATION_PAGE = "/web/ban_information";
    const string INFORMATION_PAGE = "/web/information";

    const string MENU_LIST_KEEP_BUTTON_NAME_A = "BTN#MenuKeepA";
    const string MENU_LIST_KEEP_BUTTON_NAME_B = "BTN#MenuKeepB";
    const string WEB_PAGE_1_BUTTON_NAME = "BTN#WebPage1";
    const string WEB_PAGE_2_BUTTON_NAME = "BTN#WebPage2";
    const string WEB_PAGE_3_BUTTON_NAME = "BTN#WebPage3";
    const string CACHE_DELETE_BUTTON_NAME = "BTN#CacheDelete";
    const string SUB_WINDOW_BUTTON_NAME = "BTN#SubWindow";
    const string SHOP_MENU_BUTTON_NAME = "BTN#ShopMenu";
    const string PROMOTION_BUTTON_NAME = "BTN#Promotion";
    const string EXTERNAL_SITE_BUTTON_NAME = "BTN#ExternalSite";
    const string INHERITING_BUTTON_NAME = "BTN#Inheriting";
    const string FACEBOOK_BUTTON_NAME = "BTN#Facebook";
    const string SERIAL_CODE_BUTTON_NAME = "BTN#SerialCode";
    const string FRIEND_INVITE_BUTTON_NAME = "BTN#FriendInvite";
    const string AFFILIATE_BUTTON_NAME = "BTN#Affiliate";
    const string RESOURCE_DOWNLOAD_BUTTON_NAME = "BTN#ResourceDownload";
    const string START_BUTTON_NAME = "BTN#Start";

    const string WEB_PAGE_1_PATH = "/web/page_1";
    const string WEB_PAGE_2_PATH = "/web/page_2";
    const string WEB_PAGE_3_PATH = "/web/page_3";
    const string SUB_WINDOW_RESOURCE_PATH = "Prefabs/Window/TitleSubWindow";
    const string EXTERNAL_SITE_URL = "https://site.example/";
    #endregion

    /// <summary>
    /// When true, the shop button is kept and can be clicked even when the platform settings or
    /// AcShopManager.ignore_ac_shop ask for the shop to be hidden.
    /// </summary>
    public static bool IgnoreTorrelixSettingIgnoreButton;
    /// <summary>
    /// The order matters here. ButtonPositionChange and SettingShopButton may destroy buttons, and
    /// SetFocus has to run after both of them, because GetMainFocusObjList checks m_GooglePlusMenu
    /// and looks up the shop child by name.
    /// </summary>
    protected override void Awake() {
        base.Awake();

        m_instance = this;

        MenuLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_0001_MENU);
        AppVersionLabel.text = PluginUtil.GetAppVersionName();
        // ButtonPositionChange reads AcShopManager.ignore_ac_shop before the flag is reset below.
        // A value set before this scene loaded can therefore still remove the shop button here,
        // while later shop clicks see false.
        ButtonPositionChange();
        ButtonEnabledChange(false);
        UGUI.FadeView.instance.SetColor(Color.black, true);
        SettingGooglePlayPlusButton();

        SettingShopButton();

        AcShopManager.ignore_ac_shop = false;
        // The width is computed as described for COLLISION_OFF_SET, and the depth is zero.
        m_StartCollider.size = new Vector3(GameSystemBase.UIRootWidth - COLLISION_OFF_SET * 2, GameSystemBase.UIRootHeight, 0);
        SetFocus();

        // The main focus group is hidden until Start has finished the network work, so focus input
        // cannot act on the title early.
        m_MainMenuFocusCom.gameObject.SetActive(false);
    }

    /// <summary>
    /// Places the Google Play menu in the top-left corner. For a 1280x720 root, x = -640 + 32 + 16
    /// = -592 and y = 360 - 32 - 16 = 312. The integer division 64 / 2 gives 32.
    /// </summary>
    void SettingGooglePlayPlusButton()
    {
        if (!GameSystemBase.IsEnableGooglePlus)
        {
            Destroy(m_GooglePlusMenu);
            m_GooglePlusButton = null;
            m_GooglePlusMenu = null;
            return;
        }

        int buttonWidth = 64;
        int buttonHeight = 64;
        int margin = 16;
        m_GooglePlusMenu.transform.localPosition = new Vector3(
            -GameSystemBase.UIRootWidth / 2f + buttonWidth / 2 + margin,
            GameSystemBase.UIRootHeight / 2f - buttonHeight / 2 - margin,
            0f);
        // The menu starts hidden. OpenClose(true) later reactivates all children of this panel,
        // this menu included.
        CommonUtilBase.SetActiveRecursively(m_GooglePlusMenu.gameObject, false);
        m_GooglePlusButton.RefreshGooglePlusButton();
    }

    /// <summary>
    /// Mirrors the shop check in ButtonPositionChange for the m_ShopButton reference, which is
    /// destroyed unless IgnoreTorrelixSettingIgnoreButton overrides the settings.
    /// </summary>
    void SettingShopButton()
    {
        if (m_ShopButton == null)
        {
            return;
        }
        if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop || AcShopManager.ignore_ac_shop)
        {
            if (IgnoreTorrelixSettingIgnoreButton)
            {
                return;
            }
            Destroy(m_ShopButton);
            m_ShopButton = null;
        }
    }

    /// <summary>
    /// PlayerPrefs key holding the information date the player last saw. SkipExec compares it with
    /// the server value.
    /// </summary>
    static string latestInfoDatePlayerPrefsKeyName = "LatestInfo";
    string latestInformationDate;
    /// <summary>
    /// Set by the GetLatestInformationDateTask callback. SkipExec waits until this is true before
    /// it reads latestInformationDate.
    /// </summary>
    bool isDoneGetLatestInfoDate;

    /// <summary>
    /// Steps run in sequence: resolution, title animation, fade-in, authenticated checks,
    /// information date, then banners and focus setup, and finally SkipExec. Banner creation runs
    /// as a separate coroutine that is not awaited.
    /// </summary>
    IEnumerator Start()
    {
        // The main camera is switched off for a frame around SetResolution and then turned back
        // on.
        if (ScreenResolution.IsEnableScreenSizeSetting())
        {
            Camera mainCamera = Camera.main;
            if (mainCamera)
            {
                mainCamera.enabled = false;
                yield return null;
            }

            // Uses the screen size saved by the graphics options, or the platform default if
            // nothing was saved.
            ScreenResolution.ScreenSizeType initSize = (ScreenResolution.ScreenSizeType)PlayerPrefs.GetInt(OptionGraphicSettingWindow.GRA_SCREEN_SIZE_PREFS_KEY, (int)ScreenResolution.GetDefaultScreenSizeType());
            ScreenResolution.SetResolution(initSize);
            yield return null;

            if (mainCamera)
            {
                mainCamera.enabled = true;
                yield return null;
            }
        }

        // The callback instantiates the animation only when the error string is empty and an asset
        // was returned.
        yield return AssetBundleManager.LoadResourceStart((arg1, arg2) => {

            if (string.IsNullOrEmpty(arg1) && arg2 != null)
            {
                mapObj = (GameObject)Instantiate(arg2);
                mapObj.name = MAP_OBJECT_NAME;
            }
        }, TITLE_ANIM_PATH, AssetBundleManager.UnloadTiming.SceneLoad, AssetBundleManager.LOAD_PRIORITY.HIGH);

        // For any language other than Japanese, the localized logo child of the animation is
        // hidden.
        if (StringTable.languageType != LanguageType.Japanese) {
            Transform hideChild = mapObj.transform.Find(TITLE_ANIM_HIDE_CHILD_NAME);
            if (hideChild != null) {
                hideChild.gameObject.SetActive(false);
            }
        }

        // The fade is only started here. The network steps below overlap it, and the wait for its
        // end comes later.
        UGUI.FadeView.instance.FadeIn(m_fadeTime);

        m_touchLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_0029_TOUCH_SCREEN);
        m_touchLabel.enabled = false;
        ButtonActiveChange(false);

        // Runs as its own coroutine. DeleteConnectDialog removes it after the fade-in has
        // finished.
        StartCoroutine(CommonUtilBase.CreateConnectDialog(3f));

        // Everything between StartAuth and EndAuth runs inside one authenticated session: the
        // reward flags exchange and the server version check.
        yield return NetManager.inst.StartAuth();
        NetManager.inst.last_connect_port = 0;

        // Stores the server's review and Facebook reward flags in static fields for use elsewhere.
        yield return NetManager.inst.ExchangePacket( delegate (FacebookGainCheckResponse obj) {
            NetManager.inst.isFacebookGain = obj.facebook;
            NetManager.inst.isGoogleReviewGain = obj.google_review;
            ReviewReminder.isReceivedReward = obj.ios_review;
        }, new FacebookGainCheckRequest());

        yield return InitGameSystem.ServerVersionCheck();

        NetManager.inst.EndAuth();

        // The callback always marks the date as fetched and stores whatever string it received,
        // including null.
        yield return CommonUtil.GetLatestInformationDateTask((dateStr) =>
        {
            isDoneGetLatestInfoDate = true;
            latestInformationDate = dateStr;
        }
        ,this);

        // Banners are not built on Android TV. Elsewhere they load in the background while this
        // coroutine goes on.
        if (!GameSystemBase.IsAndroidTVPlatform()) {
            StartCoroutine(PrepareOtherLinkButton(TorrelixSetting.Instance.OtherLinkIconList));
        }

        // Waits for the fade started above before the prompt is shown and input is turned on.
        yield return new WaitWhile(() => UGUI.FadeView.instance.isFadeIn);

        CommonUtilBase.DeleteConnectDialog();

        m_touchLabel.enabled = true;

        // メニューリストのフォーカス設定
        List<GameObject> menuListButtons = new List<GameObject>();
        // Left-list buttons come first and right-list buttons after them, because vertical
        // navigation follows this array order.
        foreach (GameObject button in MenuListL.GetButtons())
        {
            menuListButtons.Add(button);
        }
        foreach (GameObject button in MenuListR.GetButtons())
        {
            menuListButtons.Add(button);
        }
        titleMenuListFocusableComponent = UIFocusableComponent.CreateAndSetFocus(menuListButtons.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
        // Cancel on the side menu lists passes the Menu button to OnMenuCancel, which closes them.
        titleMenuListFocusableComponent.onCancelKeyAction = () =>
        {
            GameObject menuButton = null;
            // Takes the last button with the menu name. If it was destroyed, null is sent, and
            // DontRequireReceiver keeps SendMessage from failing when no receiver exists.
            foreach (GameObject button in m_Buttons)
            {
                if (button != null && button.name == MENU_BUTTON_NAME)
                {
                    menuButton = button;
                }
            }
            gameObject.SendMessage(MENU_CANCEL_MESSAGE, menuButton, SendMessageOptions.DontRequireReceiver);
        };

        m_MainMenuFocusCom.gameObject.SetActive(true);
        // The parts are rebuilt from the current objects. Banners that are still loading are added
        // later by PrepareOtherLinkButton.
        m_MainMenuFocusCom.SetParts(GetMainFocusObjList(), true);
        UIFocusManager.RequestFocus(m_MainMenuFocusCom);

        // Colliders were disabled in Awake, so taps work only from this point on.
        ButtonEnabledChange(true);
        if (GameSystemBase.IsEnableGooglePlus) {
            GooglePlayGameServicesUtil.StartGooglePlayGameServices();
        }

        // SkipExec keeps the panel closed until any information page has been dismissed.
        yield return SkipExec();
    }

    /// <summary>
    /// Creates the banners one after another so that each one can use the x slot left by the
    /// previous one. Once all are done, the main focus parts are rebuilt to include them.
    /// </summary>
    IEnumerator PrepareOtherLinkButton(LinkIconData[] linkIconDatas)
    {
        if(linkIconDatas == null)
        {
            yield break;
        }
        // 毎回呼ばれると増えちゃう
        m_OtherLinkButtons.Clear();
        // Right edge of the UI root. Each banner moves this value further to the left.
        m_tmp_nx = GameSystemBase.UIRootWidth * 0.5f;

        for (int i = 0; i < linkIconDatas.Length; i++)
        {
            LinkIconData data = linkIconDatas[i];
            yield return CreateOtherLinkButton(data);
        }
        m_MainMenuFocusCom.SetParts(GetMainFocusObjList(), false);
    }

    float m_tmp_nx;

    /// <summary>
    /// Lays banners out from the right edge towards the left, with a 10-unit gap. For a 1280x720
    /// root and a 200x100 banner: nx = 640 - 100 - 10 = 530, ny = 360 - 50 - 10 = 300, and the next
    /// slot starts at 430. A second banner of the same size then sits at 320. The slot is used up
    /// before the image loads, so a banner that fails still leaves its gap.
    /// </summary>
    IEnumerator CreateOtherLinkButton(LinkIconData data)
    {
        if (data == null || string.IsNullOrEmpty(data.LinkUrl) || string.IsNullOrEmpty(data.LinkImg))
        {
            yield break;
        }
        string linkUrl = data.LinkUrl;
        string imgUrl = data.LinkImg;
        // The count of buttons created so far gives each banner a distinct object, atlas and
        // sprite name.
        int numInOtherLinks = m_OtherLinkButtons.Count;

        GameObject btnObj = CommonApiBase.CreateUi(m_OtherLinkButtonParent, OTHER_LINK_BUTTON_UI_NAME, OTHER_LINK_BUTTON_RESOUCE_PATH, true);
        // Kept inactive until the downloaded texture has been assigned.
        btnObj.SetActive(false);
        btnObj.name = OtherLinkButtonName + numInOtherLinks.ToString();
        Vector3 scale = btnObj.transform.localScale;
        //画像の横幅があるのでこういう処理になる
        if (data.LinkImgWidth > 0f) {
            scale.x = data.LinkImgWidth;
        }
        btnObj.transform.localScale = scale;
        float nx = m_tmp_nx - scale.x * 0.5f - 10;
        float ny = GameSystemBase.UIRootHeight * 0.5f - scale.y * 0.5f - 10;
        // This component is added so that clicks on the banner reach this panel's OnChildClick.
        if (btnObj.GetComponent<UiComponentControl>() == null)
        {
            btnObj.AddComponent<UiComponentControl>().panelControll = this;
        }
        btnObj.transform.localPosition = new Vector3(nx, ny, btnObj.transform.localPosition.z);
        m_tmp_nx = nx - scale.x * 0.5f;

        Texture2D img = null;
        string wwwError = null;
        // Requests the image with a one-byte body and the fixed header pair, and waits until the
        // request has finished.
        yield return WWWUtil.LoadWWW((error, texture)=>{
            img = texture;
            wwwError = error;
        },
        imgUrl, new byte[1], new Dictionary<string, string>() { { OTHER_LINK_IMAGE_HEADER_KEY, OTHER_LINK_IMAGE_HEADER_VALUE } });
        // Without a texture the button is destroyed and never added to m_OtherLinkButtons.
        if(img == null)
        {
            Destroy(btnObj);
            yield break;
        }
        string spriteName = OTHER_LINK_SPRITE_NAME_PREFIX + numInOtherLinks;
        UISprite uiSprite = btnObj.GetComponent<UISprite>();
        // Builds an atlas holding just this texture under spriteName, so the sprite name set next
        // can resolve.
        uiSprite.atlas = UGUI.UIUtil.CreateAtlas(img, OTHER_LINK_ATLAS_NAME_PREFIX + numInOtherLinks, spriteName);
        // sprite.uiAtlasにatlasが設定されなければsprite.GetAtlasSprite()を呼んでもnullが返ってくる
        uiSprite.spriteName = spriteName;
        btnObj.SetActive(true);

        m_OtherLinkButtons.Add(btnObj);
    }
    #region メインメニューフォーカス関連
    /// <summary>
    /// Called once from Awake. Later changes to the part list go through SetParts.
    /// </summary>
    void SetFocus()
    {
        m_MainMenuFocusCom = UIFocusableComponent.CreateAndSetFocus(GetMainFocusObjList().ToArray(),UIFocusableComponent.OperationMode.VERTICAL,gameObject);
    }
    /// <summary>
    /// Order of the focus list: the top Google Play buttons sorted by x, or otherwise the menu
    /// button and the shop button; then the start area; then the banners sorted by x. The
    /// comparator casts the x difference to int, so positions less than 1 unit apart count as
    /// equal.
    /// </summary>
    List<GameObject> GetMainFocusObjList()
    {
        List<GameObject> ret = new List<GameObject>();
        if(m_GooglePlusMenu)
        {
            // 上部のボタンを加える
            List<GameObject> arrTmp = new List<GameObject>();
            Transform t;
            for (int i = 0; i < m_GooglePlusMenu.transform.childCount; i++)
            {
                t = m_GooglePlusMenu.transform.GetChild(i);
                arrTmp.Add(t.gameObject);
            }
            arrTmp.Sort((GameObject a, GameObject b) =>
            {
                return (int)(a.transform.localPosition.x - b.transform.localPosition.x);
            }
            );
            ret.AddRange(arrTmp);
        }
        else
        {
            // 下部メニューボタンを加える
            if(MenuLabel)
            {
                // The label's parent object serves as the menu button.
                ret.Add(MenuLabel.transform.parent.gameObject);
            }
            // Finds only a direct child with this name, so once the shop button has been destroyed
            // it is left out.
            Transform tr = transform.Find(SHOP_BUTTON_NAME);
            if (tr != null)
            {
                ret.Add(tr.gameObject);
            }
        }
        if(m_StartCollider)
        {
                ret.Add(m_StartCollider.gameObject);
        }

        // 外部サイトへのリンクボタンを加える
        if (m_OtherLinkButtons != null)
        {
            List<GameObject> arrTmp2 = new List<GameObject>();
            arrTmp2.AddRange(m_OtherLinkButtons);
            arrTmp2.Sort((GameObject a, GameObject b) =>
            {
                return (int)(a.transform.localPosition.x - b.transform.localPosition.x);
            }
            );
            ret.AddRange(arrTmp2);
        }
        return ret;
    }
    #endregion

    #region ボタン
    /// <summary>
    /// Changes only the colliders, so buttons stay visible but cannot be clicked.
    /// </summary>
    public void ButtonEnabledChange(bool in_enabled)
    {
        for (int i = 0; i < m_Buttons.Length; i++)
        {
            if (m_Buttons[i] == null)
            {
                continue;
            }
            Collider buttonCollider = m_Buttons[i].GetComponent<Collider>();
            if (buttonCollider != null)
            {
                buttonCollider.enabled = in_enabled;
            }
        }
    }

    /// <summary>
    /// Shows or hides every button except the one named ACTIVE_CHANGE_SKIP_BUTTON_NAME. The Google
    /// Play button is refreshed afterwards.
    /// </summary>
    public void ButtonActiveChange(bool in_active)
    {
        for (int i = 0; i < m_Buttons.Length; i++)
        {
            if (m_Buttons[i] == null)
            {
                continue;
            }
            if (m_Buttons[i].name == ACTIVE_CHANGE_SKIP_BUTTON_NAME)
            {
                continue;
            }
            CommonUtilBase.SetActiveRecursively(m_Buttons[i], in_active);
        }
        if (m_GooglePlusButton != null)
        {
            m_GooglePlusButton.RefreshGooglePlusButton();
        }
    }

    /// <summary>
    /// Anchors the buttons to the screen edges and prepares the slide tweens of the menu lists. For
    /// a root width of 1280, the left list slides from -920 to -500 and the right list from 1140 to
    /// 390. Both start at their from position, off screen.
    /// </summary>
    void ButtonPositionChange()
    {
        for (int i = 0; i < m_Buttons.Length; i++)
        {
            if (m_Buttons[i] == null)
            {
                continue;
            }
            Vector3 pos = m_Buttons[i].transform.localPosition;
            string buttonName = m_Buttons[i].name;

            if (buttonName == SHOP_BUTTON_NAME)
            {
                pos = new Vector3(-GameSystemBase.UIRootWidth * 0.5f, pos.y, pos.z);
                for (int c = 0; c < m_Buttons[i].transform.childCount; c++)
                {
                    Transform child = m_Buttons[i].transform.GetChild(c);
                    if (child.name != SHOP_LABEL_NAME)
                    {
                        continue;
                    }
                    UILabel label = child.GetComponent<UILabel>();
                    if (label != null)
                    {
                        label.text = StringTable.GetStringTable(StringTable.TableData.UI_2662_SHOP);
                    }
                }
                // Same shop rule as SettingShopButton. The array slot is set to null so that the
                // position write below and the other loops skip it.
                if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop || AcShopManager.ignore_ac_shop)
                {
                    if (!IgnoreTorrelixSettingIgnoreButton)
                    {
                        Destroy(m_Buttons[i]);
                        m_Buttons[i] = null;
                    }
                }
            }
            else if (buttonName == LEFT_BUTTON_NAME)
            {
                pos = new Vector3(-GameSystemBase.UIRootWidth * 0.5f, pos.y, pos.z);
            }
            else if (buttonName == MENU_LIST_L_BUTTON_NAME)
            {
                m_MenuListTweensL = m_Buttons[i].GetComponents<UITweener>();
                Vector3 from = new Vector3(-GameSystemBase.UIRootWidth * 0.5f - 280f, pos.y, pos.z);
                TweenPosition[] tweens = m_Buttons[i].GetComponents<TweenPosition>();
                if (tweens != null)
                {
                    foreach (TweenPosition tween in tweens)
                    {
                        tween.from = from;
                        tween.to = new Vector3(-GameSystemBase.UIRootWidth * 0.5f + 140f, pos.y, pos.z);
                    }
                }
                pos = from;
                // Each child of the list gets a UiComponentControl, so its clicks are routed to
                // OnChildClick.
                AddChildComponentControl(m_Buttons[i]);
                // Snaps the lists closed. Either tween array may still be null at this point,
                // which ChangeEnableMenuList tolerates.
                MenuListPlay(false, true);
            }
            else if (buttonName == MENU_LIST_R_BUTTON_NAME)
            {
                m_MenuListTweensR = m_Buttons[i].GetComponents<UITweener>();
                Vector3 from = new Vector3(GameSystemBase.UIRootWidth * 0.5f + 500f, pos.y, pos.z);
                pos = from;
                TweenPosition[] tweens = m_Buttons[i].GetComponents<TweenPosition>();
                if (tweens != null)
                {
                    foreach (TweenPosition tween in tweens)
                    {
                        tween.from = from;
                        tween.to = new Vector3(GameSystemBase.UIRootWidth * 0.5f - 250f, pos.y, pos.z);
                    }
                }
                AddChildComponentControl(m_Buttons[i]);
                MenuListPlay(false, true);
            }

            if (m_Buttons[i] != null)
            {
                m_Buttons[i].transform.localPosition = pos;
            }
        }

        Vector3 copyrightPos = CopyrightLabel.transform.localPosition;
        CopyrightLabel.transform.localPosition = new Vector3(GameSystemBase.UIRootWidth * 0.5f - 140f, copyrightPos.y, copyrightPos.z);
    }

    /// <summary>
    /// Adds a new UiComponentControl to every direct child without checking for an existing one,
    /// unlike CreateOtherLinkButton.
    /// </summary>
    void AddChildComponentControl(GameObject parent)
    {
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            Transform child = parent.transform.GetChild(i);
            UiComponentControl control = child.gameObject.AddComponent<UiComponentControl>();
            if (control != null)
            {
                control.panelControll = this;
            }
        }
    }
    #endregion

    /// <summary>
    /// Clears the static instance so it does not point to a destroyed panel.
    /// </summary>
    private void OnDestroy()
    {
        m_instance = null;
        m_GooglePlusButton = null;
        m_GooglePlusMenu = null;
        m_Buttons = null;
        mapObj = null;
        m_touchLabel = null;
        m_MenuListTweensL = null;
        m_MenuListTweensR = null;
        m_StartCollider = null;
    }

    #region child button click
    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// m_IsEnableBackKey acts as a busy flag: a click that arrives while another action runs is
    /// dropped. Most cases wait until the window they opened is gone before the flag is set again.
    /// </summary>
    IEnumerator OnClickTask(GameObject component)
    {
        if (!m_IsEnableBackKey)
        {
            yield break;
        }
        m_IsEnableBackKey = false;

        // Every button except the two keep buttons closes the side menu lists first.
        if (component.name != MENU_LIST_KEEP_BUTTON_NAME_A && component.name != MENU_LIST_KEEP_BUTTON_NAME_B)
        {
            MenuListPlay(false, false);
        }

        WebViewShopWindow webViewWin = null;
        switch (component.name)
        {
            case WEB_PAGE_1_BUTTON_NAME:
                webViewWin = WebViewShopWindow.LoginWebShop(WEB_PAGE_1_PATH, -500f);
                // Polls once per frame until the web view closes.
                while (webViewWin.IsOpenWebView)
                    yield return null;
                break;
            case WEB_PAGE_2_BUTTON_NAME:
                webViewWin = WebViewShopWindow.LoginWebShop(WEB_PAGE_2_PATH, -500f);
                while (webViewWin.IsOpenWebView)
                    yield return null;
                break;
            case WEB_PAGE_3_BUTTON_NAME:
                webViewWin = WebViewShopWindow.LoginWebShop(WEB_PAGE_3_PATH, -500f);
                while (webViewWin.IsOpenWebView)
                    yield return null;
                break;
            case CACHE_DELETE_BUTTON_NAME:
                // If the player confirms, CommonUtil.AppQuitAfterCacheDelete runs as a separate
                // coroutine.
                yield return CommonApiBase.YesNoDialogTask((_yes) =>
                {
                    if (_yes)
                    {
                        StartCoroutine(CommonUtil.AppQuitAfterCacheDelete());
                    }
                }
                , string.Empty
                , StringTable.GetStringTable(StringTable.TableData.UI_1419_CACHE_DELETE_CONFIRM)
                , StringTable.GetStringTable(StringTable.TableData.UI_0011_YES)
                , StringTable.GetStringTable(StringTable.TableData.UI_0012_NO)
                , true, null, null, null, true, true);
                break;
            case SUB_WINDOW_BUTTON_NAME:
                // Hides the title and waits until the sub window object has been destroyed.
                OpenClose(false);
                GameObject subWindow = Instantiate((GameObject)Resources.Load(SUB_WINDOW_RESOURCE_PATH));
                while (subWindow != null)
                    yield return null;
                break;
            case SHOP_MENU_BUTTON_NAME:
                // A banLv of 2 or more blocks the shop, and the shop settings are checked again
                // here at click time.
                if (NetManager.inst.banLv < 2)
                {
                    bool ignoreShop = TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop || AcShopManager.ignore_ac_shop;
                    if (!ignoreShop || IgnoreTorrelixSettingIgnoreButton)
                    {
                        yield return ClickShopButton();
                    }
                }
                break;
            case PROMOTION_BUTTON_NAME:
                CommonUtilBase.SpawnBrowser(TorrelixSetting.Instance.PromotionUrlOnPlatform, false);
                break;
            case EXTERNAL_SITE_BUTTON_NAME:
                CommonUtilBase.SpawnBrowser(EXTERNAL_SITE_URL, false);
                break;
            case INHERITING_BUTTON_NAME:
                bool isChange = false;
                // If InheritingManager reports a change, the paid shop cache is cleared and the
                // close dialog is awaited.
                yield return InheritingManager.ExecuteSms((change) => { isChange = change; });
                if (isChange)
                {
                    PaidShopUtil.DeleteCache();
                    yield return Torrelix.DialogUtil.ApplicationCloseDialog();
                }
                break;
            case FACEBOOK_BUTTON_NAME:
                yield return CommonUtil.FacebookTask();
                break;
            case MENU_BUTTON_NAME:
                // The close above has already set the flag to false, so this toggle opens the
                // lists. Closing happens through cancel, the back key or another button.
                MenuListToggle();
                break;
            case SERIAL_CODE_BUTTON_NAME:
                yield return CommonUtil.SerialCodeInputTask();
                break;
            case FRIEND_INVITE_BUTTON_NAME:
                yield return CommonUtil.FriendInviteTask();
                break;
            case AFFILIATE_BUTTON_NAME:
                yield return CommonUtil.UserAffiliateTask();
                break;
            case RESOURCE_DOWNLOAD_BUTTON_NAME:
                ResourceDownload resourceDownload = ResourceDownload.Create();
                while (resourceDownload)
                    yield return null;
                break;
            case START_BUTTON_NAME:
                // Delete either shows the ban notice and returns, or leaves the scene.
                yield return Delete();
                break;
            default:
                // Looks the clicked object up among the banners. Its index selects the URL,
                // bounds-checked against the settings list.
                int i = m_OtherLinkButtons.FindIndex(button => component == button);
                if (i >= 0)
                {
                    // The buttons were built from TorrelixSetting.Instance.OtherLinkIconList, while
                    // the URL here is read from the list returned by GetDataOnPlatform().
                    LinkIconData[] linkIconDatas = TorrelixSetting.Instance.GetDataOnPlatform().OtherLinkIconList;
                    if (i < linkIconDatas.Length)
                    {
                        string url = linkIconDatas[i].LinkUrl;
                        CommonUtilBase.SpawnBrowser(url, false);
                    }
                }
                break;
        }

        // Reached after every case, so the next click is accepted.
        m_IsEnableBackKey = true;
    }
    #endregion

    /// <summary>
    /// While the prompt is enabled, PingPong moves its alpha from 0 up to 1.5 and back down to 0, a
    /// full cycle every 3 seconds.
    /// </summary>
    private void Update()
    {
        if (m_touchLabel.enabled)
        {
            // 点滅
            alpha = Mathf.PingPong(Time.time, 1.5f);
            m_touchLabel.color = new Color(defColor.r, defColor.g, defColor.b, alpha);
        }
    }

    Color defColor = Color.white;
    /// <summary>
    /// Used for both the fade-in in Start and the fade-out in Delete.
    /// </summary>
    float m_fadeTime = 1.5f;    

    /// <summary>
    /// Closing first snaps the menu lists shut and removes their focus. Then every direct child is
    /// activated or deactivated recursively, and the Google Play button is refreshed.
    /// </summary>
    public void OpenClose(bool in_active) {
        m_IsOpenClose = in_active;

        if(!in_active) {
            MenuListPlay(false, true);
        }

        int loop = 0;
        //子オブジェクトのアクティブ制御
        while( loop < transform.childCount ) {
            GameObject go = transform.GetChild(loop).gameObject;
            CommonUtilBase.SetActiveRecursively(go, in_active);
            loop++;
        }

        if (m_GooglePlusButton != null) {
            m_GooglePlusButton.RefreshGooglePlusButton();
        }
    }

    /// <summary>
    /// Runs the start flow. It checks for maintenance and bans, may perform a one-time Google Play
    /// login, fades to black, fetches the character list and loads the character select or
    /// character create scene.
    /// </summary>
    public IEnumerator Delete()
    {
        byte charaCount = 0;

        yield return CommonUtil.CheckMaintenance(this);

        // BAN中は案内を出して終了
        if (NetManager.inst.banLv >= 2)
        {
            WebViewShopWindow webViewWin = null;
            YesNoWindow yesNoWin = YesNoWindow.Create((result) =>
            {
                if (result)
                {
                    webViewWin = WebViewShopWindow.LoginWebShop(BAN_INFORMATION_PAGE, -500f);
                }
            });
            yesNoWin.gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            if (NetManager.inst.isInspection)
            {
                yesNoWin.SetText(StringTable.GetStringTable(StringTable.TableData.UI_0026_LOGIN_CONFIRM), StringTable.GetStringTable(StringTable.TableData.UI_1232_GOOGLE_PLUS_LOGIN_WARNINGU));
            }
            else
            {
                yesNoWin.SetText(StringTable.GetStringTable(StringTable.TableData.UI_0026_LOGIN_CONFIRM), StringTable.GetStringTable(StringTable.TableData.UI_0027_AVATARS_LOGIN_CONFIRM));
            }
            yesNoWin.SetButtonText(StringTable.GetStringTable(StringTable.TableData.UI_0014_DETAIL), StringTable.GetStringTable(StringTable.TableData.UI_0001_OK));
            yesNoWin.MessageLabel.pivot = UIWidget.Pivot.TopLeft;
            UIExtension.SetLocalPosY(yesNoWin.MessageLabel.transform, 100);
            yesNoWin.SetModal();

            // Waits until the dialog deactivates itself, then for any web view the player opened
            // from it.
            while (yesNoWin.gameObject.activeSelf)
                yield return null;

            if (webViewWin != null)
            {
                while (webViewWin.IsOpenWebView)
                    yield return null;
            }

            DestroyImmediate(yesNoWin.gameObject);
            yield break;
        }

        // Colliders are turned off for the rest of the flow, since this panel is destroyed once
        // the next scene has loaded.
        ButtonEnabledChange(false);

        // The login runs only when the settings disable auto login, the player is already signed
        // in, and the prefs flag is not 1. The flag is written whether the player accepted or
        // declined, so the question comes up just once.
        if (GameSystemBase.IsEnableGooglePlus) {
            bool ignorePGSAutoLogin = TorrelixSetting.Instance.GetDataOnPlatform().IgnorePGSAutoLoginOnTitle;
            bool useDialogPGSAutoLogin = TorrelixSetting.Instance.GetDataOnPlatform().UseDialogPGSAutoLoginOnTitle;
            string _exeLoginKeyName = GooglePlayGameServicesUtil.PL_PREFS_PGS_LOGIN_FLOW_PASSED;

            if (ignorePGSAutoLogin) {
                if (GooglePlayGameServicesUtil.IsSignedInGooglePlus()) {
                    if (!PlayerPrefs.HasKey(_exeLoginKeyName) || PlayerPrefs.GetInt(_exeLoginKeyName) != 1) {
                        bool exeLoginOk = true;
                        if (useDialogPGSAutoLogin) {
                            yield return CommonApiBase.YesNoDialogTask((isOk) => { exeLoginOk = isOk; }
                                     , StringTable.GetStringTable(StringTable.TableData.UI_4923_LOGIN_CONFIRM)//message
                                     , StringTable.GetStringTable(StringTable.TableData.UI_4924_GOOGLE_PLUS_LOGIN_WARNING) //messageSub
                                     , StringTable.GetStringTable(StringTable.TableData.UI_4925_LOGIN) //yes
                                     , StringTable.GetStringTable(StringTable.TableData.UI_4926_DONT_LOGIN) //no
                                     , true, null);
                        }

                        if (exeLoginOk) {
                            yield return GooglePlayGameServicesUtil.LoginGooglePlusTask();
                        }
                        PlayerPrefs.SetInt(_exeLoginKeyName, 1);
                    }
                }
            }
        }

        // 完全に真っ黒に持っていく
        UGUI.FadeView.instance.SetColor(Color.black, false);
        yield return UGUI.FadeView.instance.FadeOutTask(m_fadeTime);

        charaCount = 0;
        yield return NetManager.inst.StartAuth();

        // ChrListの取得
        yield return NetManager.inst.ExchangePacket( delegate (ChrListResponsePacket obj) {
            CharacterSelectWindow.m_ChrListResPacket = obj;
            charaCount = obj.inChrNum;
        }, new ChrListRequestPacket());

        // WvWのサーバ情報取得
        yield return NetManager.inst.ExchangePacket(delegate (WvWGetServerInfoResponsePacket obj) {
            GameConstants.SetCustomWvWServerNo(obj.group_no);
        }, new WvWGetServerInfoRequestPacket());

        NetManager.inst.EndAuth();

        // A count above zero goes to character select, and zero goes to character create.
        if (charaCount > 0)
        {
            yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(CHARACTER_SELECT_SCENE_NAME);
        }
        else
        {
            yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(CHARACTER_CREATE_SCENE_NAME);
        }

        // The panel destroys itself only after the new scene has loaded.
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// Also serves as the busy flag for OnClickTask, ClickShopButton and SkipExec. While it is
    /// false, the back key does nothing.
    /// </summary>
    private bool m_IsEnableBackKey = true;
    /// <summary>
    /// If the lists are open, the back key closes them. Otherwise it offers to quit, except on
    /// iPhone, where nothing happens.
    /// </summary>
    public override void OnBackKey()
    {
        if(m_IsEnableBackKey)
        {
            if(m_MenuListPlayFlag)
            {
                MenuListPlay(false, false);
            }
            else if(Application.platform != RuntimePlatform.IPhonePlayer)
            {
                StartCoroutine(OnBackKeyTask_GameEnd());
            }
        }
    }
    /// <summary>
    /// Buttons are disabled while the dialog is open. If the player declines, they are enabled
    /// again.
    /// </summary>
    IEnumerator OnBackKeyTask_GameEnd()
    {
        ButtonEnabledChange(false);

        bool yes_noFlag = false;

        // UI17:ゲーム終了
        yield return GuildManager.CreateYesNoWindowTask(flag =>
            {
                yes_noFlag = flag;
            },
            StringTable.GetStringTable(StringTable.TableData.UI_0017_GAMEEND_MESSAGE1), StringTable.GetStringTable(StringTable.TableData.UI_0018_GAMEEND_MESSAGE2));

        if (yes_noFlag)
        {
            // ゲームを終了
            Application.Quit();
        }
        ButtonEnabledChange(true);
    }

    
    /// <summary>
    /// メニューリストの開閉切り替え
    /// </summary>
    void MenuListToggle()
    {
        MenuListPlay(!m_MenuListPlayFlag, false);
    }
    void OnMenuCancel(GameObject menuButton)
    {
        MenuListPlay(false, false);
    }
    /// <summary>
    /// With _ignoreAnm set, the duration drops to 0.0001 seconds, so the lists jump to their end
    /// positions. Opening also requests focus for the list group, and closing removes it.
    /// </summary>
    void MenuListPlay(bool _enable, bool _ignoreAnm)
    {
        m_MenuListPlayFlag = _enable;

		float animTime = m_MenuListTweenDuration;

        if(_ignoreAnm)
        {
            animTime = 0.0001f;
        }

		ChangeEnableMenuList(m_MenuListTweensL, animTime, _enable);
		ChangeEnableMenuList(m_MenuListTweensR, animTime, _enable);

        if(_enable)
        {
            UIFocusManager.RequestFocus(titleMenuListFocusableComponent);
        }
        else
        {
            UIFocusManager.RemoveFocus(titleMenuListFocusableComponent);
        }
    }
    /// <summary>
    /// Play(true) runs each tween forward to its to value, which opens the list, and Play(false)
    /// runs it back to its from value.
    /// </summary>
    void ChangeEnableMenuList(UITweener[] menuTweenList, float animTime, bool enable)
    {
        if(menuTweenList == null)
        {
            return;
        }
        UITweener[] arr = menuTweenList;
        for (int j = 0; j < arr.Length; j++)
        {
            UITweener tween = arr[j];
            if (tween != null)
            {
                tween.duration = animTime;
                tween.Play(enable);
            }
        }
    }

    #region ショップ
    /// <summary>
    /// ショップボタンクリック
    /// </summary>
    IEnumerator ClickShopButton()
    {
        OpenClose(false);

        GameObject shopWin = AcShopManager.Create(delegate (GameConstants.WindowResult res)
        {
        }, AcShopTopWindow.AcShopCategory.SALE_ID);

        m_IsEnableBackKey = false;
        while(shopWin)
        {
            yield return null;
        }
        m_IsEnableBackKey = true;
        OpenClose(true);
    }
    #endregion

    #region スキップ
    /// <summary>
    /// Keeps input blocked until the information date is known. The information page opens when no
    /// date has been saved yet or the saved date differs from the server value, and the new value
    /// is saved before the page opens. Then the title is opened.
    /// </summary>
    IEnumerator SkipExec() {
        m_IsEnableBackKey = false;
        WebViewShopWindow webViewWin = null;

        while(isDoneGetLatestInfoDate == false)
            yield return null;

        //以前見たものと最新のものが異なるならその設定
        bool receiveLatestInfoDate = false;
        // With no saved key, the page is always shown. If a key exists but the fetched date is
        // null, it is not shown.
        if (!PlayerPrefs.HasKey(TitleWindowExec.latestInfoDatePlayerPrefsKeyName))
        {
            receiveLatestInfoDate = true;
        }
        else if(latestInformationDate != null)
        {
            string dataString = PlayerPrefs.GetString(TitleWindowExec.latestInfoDatePlayerPrefsKeyName);
            receiveLatestInfoDate = (dataString != latestInformationDate);
        }

        if (receiveLatestInfoDate){
            UnityEngine.PlayerPrefs.SetString(TitleWindowExec.latestInfoDatePlayerPrefsKeyName, latestInformationDate);
            webViewWin = WebViewShopWindow.LoginWebShop(INFORMATION_PAGE, -500f);

            while(webViewWin.IsOpenWebView)
                yield return null;
        }

        // ボタン有効化してメニューオープン
        OpenClose(true);
        m_IsEnableBackKey = true;
    }
    #endregion
}
