/*
 * Runs the control options panel, which keeps every control choice in one ControlSetting value,
 * m_Setting. LoadSetting fills it from PlayerPrefs, CommonApi and the shared main UI setting,
 * ChangeDispObj writes it onto the labels, and SaveSetting writes part of it back. Buttons found
 * in Awake are pointed back at this panel. A tap reaches OnChildClick, which starts ClickTask and
 * dispatches on the GameObject's name to a Click method; that method changes one field and
 * relabels its button. Some buttons instead open a child window whose callback copies fields back
 * and saves them through the manager at once. SetManager must run before Start and before
 * ChangeDispObj, because both read the manager's text table.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// カメラの設定を行うパネル
/// </summary>
public class OptionControlSettingWindow : UiPanelControl
{
    /// <summary>
    /// Scale between the slider's 0 to 1 position and the stored byte speed. A slider at 0.5 stores
    /// 100, and the full slider stores 200, which still fits in a byte. The text box shows the same
    /// position as 0 to 100, so the stored speed is twice the typed number.
    /// </summary>
    private const float CAM_SPEED_SLIDER_RATIO = 200;

    // オプションのメインマネージャ

    private OptionWindowManager m_Mane;

    //設定一覧
    public ControlSetting m_Setting;

    /// <summary>
    /// Found by name in Awake, and looked up again in OnCamSpdSliderChange if the reference has
    /// gone missing.
    /// </summary>
    private GameObject m_CamRotateSpdSlider;

    // 各ボタン群
    [SerializeField]
    private UILabel m_TitleLabel;

    [SerializeField]
    private UILabel m_BattleStyleNameLabel;

    /// <summary>
    /// ClickBattleStyleButton and ChangeDispObj write into its child labels Image/FontSupport and
    /// Image/FontSelf.
    /// </summary>
    private GameObject m_BattleStyleButton;

    /// <summary>
    /// A label whose text is replaced by the description of the battle style now chosen.
    /// </summary>
    private GameObject m_Description;


    [SerializeField]
    private UILabel m_CamRotateNameLabel;

    /// <summary>
    /// Text box that mirrors the slider as a whole number from 0 to 100. OnCamSpdSubmit parses
    /// whatever is typed here.
    /// </summary>
    [SerializeField]
    private UIInput m_CamRotateSpeedInput;


    [SerializeField]
    private UILabel m_CameraTypeNameLabel;

    /// <summary>
    /// Has two child labels, FontOne and FontTwo. Each camera type writes only to its own label.
    /// </summary>
    private GameObject m_CameraTypeButton;


    [SerializeField]
    private UILabel m_PadConfigLabel;

    /// <summary>
    /// Opens the pad config window. Its caption is set once in Awake rather than in SetText.
    /// </summary>
    private GameObject m_PadConfigButton;


    [SerializeField]
    private UILabel m_PadSizeTypeNameLabel;

    private GameObject m_PadSizeTypeButton;

    [SerializeField]
    private UILabel m_PadSizeTypeButtonLabel;


    [SerializeField]
    private UILabel m_ShortcutPageLabel;

    /// <summary>
    /// Found by path in Awake. ClickTask matches the name of this object in the scene.
    /// </summary>
    private GameObject m_ShortcutPageButton;

    [SerializeField]
    private UILabel m_ShortcutPageButtonLabel;


    [SerializeField]
    private UILabel m_EmoShortcutPageLabel;

    /// <summary>
    /// Not found by path: Awake takes the parent of its serialized label. ClickTask then matches
    /// that parent's name, EmoShortcutPageButton.
    /// </summary>
    private GameObject m_EmoShortcutPageButton;

    [SerializeField]
    private UILabel m_EmoShortcutPageButtonLabel;


    [SerializeField]
    private UILabel m_IconWindowDispSettingLabel;

    private GameObject m_IconWindowDispSettingButton;

    [SerializeField]
    private UILabel m_IconWindowDispSettingButtonLabel;

    [SerializeField]
    private UILabel m_ProfileInspectionReleaseLabel;

    /// <summary>
    /// Parent of its serialized label, so destroying it in CheckHideInspectionDestroy removes the
    /// label as well.
    /// </summary>
    private GameObject m_ProfileInspectionReleaseButton;

    [SerializeField]
    private UILabel m_ProfileInspectionReleaseButtonLabel;


    [SerializeField]
    private UILabel m_PartyBarLabel;

    private GameObject m_PartyBarButton;

    [SerializeField]
    private UILabel m_PartyBarButtonLabel;


    [SerializeField]
    private UILabel m_NotifySettingLabel;

    private GameObject m_NotifySettingButton;

    [SerializeField]
    private UILabel m_NotifySettingButtonLabel;

    /// <summary>
    /// Parent of m_screenshot_button_label. A tap on it opens the screenshot setting window through
    /// ClickScreenshotButton.
    /// </summary>
    private GameObject m_npc_monster_name_button;

    [SerializeField]
    private UILabel m_guideLineButtonLabel;

    [SerializeField]
    private UILabel m_missionButtonLabel;

    [SerializeField]
    private UILabel m_screenshot_label;

    [SerializeField]
    private UILabel m_screenshot_button_label;

    [SerializeField]
    private UILabel m_BlackListDispSetting_label;

    /// <summary>
    /// Parent of its serialized label. A tap goes through ClickBlackListDispButton, which may open
    /// a confirm window.
    /// </summary>
    private GameObject m_BlackListDispSettingButton;

    [SerializeField]
    private UILabel m_BlackListDispSetting_Button_label;


    // 説明欄
    [SerializeField]
    private UILabel m_tutorialDescLlabel;

    // ガイドライン
    [SerializeField]
    private UILabel m_guiudeLineLabel;

    /// <summary>
    /// ClickTask matches the object's name in the scene, guideLineDispButton, not this field's
    /// name.
    /// </summary>
    private GameObject m_guideLineDispButton;

    // ミッション
    [SerializeField]
    private UILabel m_missionLabel;

    /// <summary>
    /// The parent object of m_missionButtonLabel must be named missionDispButtion for ClickTask to
    /// route its taps.
    /// </summary>
    private GameObject m_missionDispButtion;

    [SerializeField]
    private UILabel m_shakeEnableLabel;

    /// <summary>
    /// Cycles the camera shake type. Its label comes from GetCamerShakeTypeWord.
    /// </summary>
    private GameObject m_shakeEnableButton;

    [SerializeField]
    private UILabel m_shakeEnableButtonLabel;

    /// <summary>
    /// エモーションアイコンの表示設定を確認
    /// </summary>
    public bool IsCheckEmoIcon { get { return this.m_isCheckEmoIcon != this.m_Setting.showEmoIcon; } }

    /// <summary>
    /// クエスト受注アイコンの表示設定を確認
    /// </summary>
    public bool IsCheckQuestIcon { get { return this.m_isCheckQuestIcon != this.m_Setting.showQuestIcon; } }

    /// <summary>
    /// 帰還の表示設定を確認
    /// </summary>
    public bool IsCheckHomeReturnIcon { get { return this.m_isCheckHomeReturnIcon != this.m_Setting.showHomeReturnIcon; } }
    
    /// <summary>
    /// Snapshots taken by SetCheckFlag. Each IsCheck property above is true while the current
    /// setting differs from its snapshot, for example when showEmoIcon went from true to false
    /// after the snapshot.
    /// </summary>
    private bool m_isCheckEmoIcon;
    private bool m_isCheckQuestIcon;
    private bool m_isCheckHomeReturnIcon;

    /// <summary>
    /// Stays true for the whole run of BlackListDispSetting, so a second tap while that coroutine
    /// runs does nothing.
    /// </summary>
    private bool m_isBlackListSettingNow = false;
    /// <summary>
    /// Set once in CheckHideInspectionDestroy after the profile inspection button and label are
    /// destroyed. Every later use of those objects checks this flag first.
    /// </summary>
    private bool m_IsInspectionReleaseDestroy = false;

    /// <summary>
    /// カメラタイプ
    /// </summary>
    public enum CameraType
    {
        /// <summary>
        /// Saved in PlayerPrefs as its number, so ONE must stay 0: LoadSetting reads a missing key
        /// as 0.
        /// </summary>
        ONE = 0, 
        TWO, 
    }

    /// <summary>
    /// バトルスタイル
    /// </summary>
    public enum BattleStyleNum
    {
        /// <summary>
        /// ClickBattleStyleButton toggles with modulo 2, so this enum must keep exactly two members
        /// numbered 0 and 1.
        /// </summary>
        SUPPORT = 0, 
        FREE, 
    }

    /// <summary>
    /// パットサイズ
    /// </summary>
    public enum PadSizeType
    {
        /// <summary>
        /// Cast by number to and from UGUI.MainUISetting.PadScaleType in LoadSetting and
        /// SaveSetting, so these numbers must line up with that type.
        /// </summary>
        ONE = 0, 
        TWO, 
    }

    /// <summary>
    /// 画面揺れタイプ
    /// </summary>
    public enum CameraShakeType
    {
        /// <summary>
        /// ClickScreenShakeEnableButton cycles modulo 4 over these four numbers, and the saved int
        /// is cast straight back. Adding or reordering members therefore changes both the cycle and
        /// what saved values mean.
        /// </summary>
        NONE = 0, 
        SMALL, 
        MIDDLE, 
        BIG, 
    }

    /// <summary>
    /// コントロール設定を保持するもの
    /// 随時コントロール設定を追加
    /// </summary>
    public struct ControlSetting
    {
        /// <summary>
        /// ControlSetting is a struct held in a field, so the Click methods and callbacks can
        /// assign its members in place. Reading it through a property would return a copy, and
        /// those member assignments would not compile.
        /// </summary>
        public BattleStyleNum style;
        /// <summary>
        /// Speed from 0 to 200, twice the number shown in the text box. The slider maps onto it
        /// through CAM_SPEED_SLIDER_RATIO.
        /// </summary>
        public byte camRotateSpd;
        public CameraType camType;
        public PadSizeType padSizeType;
        /// <summary>
        /// The button moves it from 1 up to the manager's ShortcutPageMax and then back to 1.
        /// DefaultSetting starts it at the page count itself, which is the last page.
        /// </summary>
        public int shortcutPage;
        public int emoShortcutPage;
        public bool showEmoIcon;
        public bool questInfoDispEnable;
        public bool showQuestIcon;
        public bool showHomeReturnIcon;
        public bool showPortraitChatIcon;
        public bool profileInspectionReleaseEnable;
        public bool partyBarEnable;
        public bool showDropEnable;
        public bool raidNotifyEnable;
        public bool guerrillaNotifyEnable;
        public bool siegeNotifyEnable;
        public int userPushNotifyReceiveType;
        public bool inspectionDispEnable;
        public bool npc_monster_name_enable;
        public bool photographing_notification_log_enable;
        public bool shutter_sound_enable;
        /// <summary>
        /// Shown inverted: true makes the button read the hide word. See BlackListDispSetting for
        /// how it is changed.
        /// </summary>
        public bool blacklist_disp_enable;
        public bool guideLineDispEnable;
        public bool missionDispEnable;
        public CameraShakeType camsSakeType;
    }

    /// <summary>
    /// Created in Awake as a separate UI object and destroyed in OnDestroy, so it lives exactly as
    /// long as this panel.
    /// </summary>
    private GameObject pad_config_obj;
    /// <summary>
    /// Component on pad_config_obj. It is set only when creation returned an object, and the
    /// enablePadConfig setter uses it.
    /// </summary>
    private OptionPadConfigWindow pad_config_com;

    /// <summary>
    /// 各ラベルの表記を設定する
    /// </summary>
    private void SetText()
    {
        // Reads m_Mane's text table, so SetManager must already have run. The other labels come
        // straight from StringTable.
        this.m_TitleLabel.text = this.m_Mane.m_TextDict[(int)OptionWindowManager.TEXT_KEY.CTRL_SET_TITLE];
        this.m_BattleStyleNameLabel.text = this.m_Mane.m_TextDict[(int)OptionWindowManager.TEXT_KEY.C_BATTLE_STYLE];
        this.m_CamRotateNameLabel.text = this.m_Mane.m_TextDict[(int)OptionWindowManager.TEXT_KEY.C_CAM_ROTEATE];
        this.m_CameraTypeNameLabel.text = this.m_Mane.m_TextDict[(int)OptionWindowManager.TEXT_KEY.C_CAM_TYPE];
        this.m_PadConfigLabel.text = StringTable.GetStringTable(StringTable.TableData.OPTION_PAD_CONFIG);
        this.m_PadSizeTypeNameLabel.text = this.m_Mane.m_TextDict[(int)OptionWindowManager.TEXT_KEY.C_PAD_SIZE_TYPE];
        this.m_ShortcutPageLabel.text = StringTable.GetStringTable(StringTable.TableData.OPTION_SHORTCUT_PAGE);
        this.m_EmoShortcutPageLabel.text = StringTable.GetStringTable(StringTable.TableData.OPTION_EMO_SHORTCUT_PAGE);
        this.m_IconWindowDispSettingLabel.text = StringTable.GetStringTable(StringTable.TableData.OPTION_ICON_WINDOW_DISP_SETTING);
        this.m_IconWindowDispSettingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_EDIT);
        this.m_ProfileInspectionReleaseLabel.text = StringTable.GetStringTable(StringTable.TableData.OPTION_PROFILE_INSPECTION_RELEASE);
        this.m_PartyBarLabel.text = StringTable.GetStringTable(StringTable.TableData.OPTION_PARTY_BAR);
        this.m_NotifySettingLabel.text = StringTable.GetStringTable(StringTable.TableData.OPTION_NOTIFY_SETTING);
        this.m_screenshot_label.text = StringTable.GetStringTable(StringTable.TableData.OPTION_SCREENSHOT);
        this.m_BlackListDispSetting_label.text = StringTable.GetStringTable(StringTable.TableData.OPTION_BLACKLIST_DISP);
        this.m_tutorialDescLlabel.text = StringTable.GetStringTable(StringTable.TableData.OPTION_CONTROL_DESCRIPTION);
        this.m_guiudeLineLabel.text = StringTable.GetStringTable(StringTable.TableData.OPTION_GUIDE_LINE);
        this.m_missionLabel.text = StringTable.GetStringTable(StringTable.TableData.OPTION_MISSION);
        this.m_shakeEnableLabel.text = StringTable.GetStringTable(StringTable.TableData.OPTION_CAMERA_SHAKE);
    }

    /// <summary>
    /// Runs after Awake, so the buttons and the pad config window already exist here. Labels that
    /// depend on m_Setting are filled separately by ChangeDispObj.
    /// </summary>
    private void Start()
    {
        this.SetText();
        this.CheckPadSizeType();
    }

    /// <summary>
    /// Finds the buttons, points them at this panel and creates the pad config window. The profile
    /// inspection row may be destroyed during this method.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        this.m_CamRotateSpdSlider = this.transform.Find("CamRotateSpdSlider").gameObject;
        // The slider reports its moves by name, as the sound window's sliders do.
        UISlider camSpdSlider = this.m_CamRotateSpdSlider.GetComponent<UISlider>();
        // nameof keeps the registered method name in step if OnCamSpdSliderChange is renamed.
        camSpdSlider.eventReceiver = this.gameObject;
        camSpdSlider.functionName = nameof(OnCamSpdSliderChange);

        this.m_BattleStyleButton = this.transform.Find("BattleStyleButton").gameObject;

        #region 各ボタンをタップできるように、BoxColliderとUIButtonMessageをいれる

        // Points the button at this panel. OnChildClick below then dispatches on each button's
        // object name.
        this.m_BattleStyleButton.AddComponent<UiComponentControl>().panelControll = this;

        #endregion

        this.m_CameraTypeButton = this.transform.Find("CameraTypeButton").gameObject;
        this.m_PadConfigButton = this.transform.Find("PadConfigButton").gameObject;
        this.m_PadConfigButton.transform.Find("Image/FontSupport").GetComponent<UILabel>().text =
            StringTable.GetStringTable(StringTable.TableData.COMMON_EDIT);
        this.m_PadSizeTypeButton = this.transform.Find("PadSizeTypeButton").gameObject;
        this.m_ShortcutPageButton = this.transform.Find("ShortcutPageButton").gameObject;
        // These buttons are reached as the parents of serialized labels rather than by path, so
        // moving a label to another parent changes which object gets the click handler.
        this.m_EmoShortcutPageButton = this.m_EmoShortcutPageButtonLabel.transform.parent.gameObject;
        this.m_IconWindowDispSettingButton = this.m_IconWindowDispSettingButtonLabel.transform.parent.gameObject;
        this.m_ProfileInspectionReleaseButton = this.m_ProfileInspectionReleaseButtonLabel.transform.parent.gameObject;
        this.m_PartyBarButton = this.transform.Find("PartyBarButton").gameObject;
        this.m_NotifySettingButton = this.transform.Find("NotifySettingButton").gameObject;
        this.m_npc_monster_name_button = this.m_screenshot_button_label.transform.parent.gameObject;
        this.m_BlackListDispSettingButton = this.m_BlackListDispSetting_Button_label.transform.parent.gameObject;
        this.m_guideLineDispButton = this.m_guideLineButtonLabel.transform.parent.gameObject;
        this.m_missionDispButtion = this.m_missionButtonLabel.transform.parent.gameObject;
        this.m_shakeEnableButton = this.m_shakeEnableButtonLabel.transform.parent.gameObject;

        #region 各ボタンをタップできるように、BoxColliderとUIButtonMessageをいれる

        this.m_CameraTypeButton.AddComponent<UiComponentControl>().panelControll = this;
        this.m_PadConfigButton.AddComponent<UiComponentControl>().panelControll = this;
        this.m_PadSizeTypeButton.AddComponent<UiComponentControl>().panelControll = this;
        this.m_ShortcutPageButton.AddComponent<UiComponentControl>().panelControll = this;
        this.m_EmoShortcutPageButton.AddComponent<UiComponentControl>().panelControll = this;
        this.m_IconWindowDispSettingButton.AddComponent<UiComponentControl>().panelControll = this;
        this.m_ProfileInspectionReleaseButton.AddComponent<UiComponentControl>().panelControll = this;
        this.m_PartyBarButton.AddComponent<UiComponentControl>().panelControll = this;
        this.m_NotifySettingButton.AddComponent<UiComponentControl>().panelControll = this;
        this.m_npc_monster_name_button.AddComponent<UiComponentControl>().panelControll = this;
        this.m_BlackListDispSettingButton.AddComponent<UiComponentControl>().panelControll = this;
        this.m_guideLineDispButton.AddComponent<UiComponentControl>().panelControll = this;
        this.m_missionDispButtion.AddComponent<UiComponentControl>().panelControll = this;

        this.m_shakeEnableButton.AddComponent<UiComponentControl>().panelControll = this;

        #endregion

        // A null result leaves pad_config_com unset. A created window is hidden straight away
        // through enablePadConfig.
        this.pad_config_obj = CommonApiBase.CreateUi("Prefab/UI/Option/OptionPadConfigWindow", "OptionPadConfigWindow");
        this.m_Description = this.transform.Find("Description").gameObject;

        #region コードパスが一緒なので、非表示対応

        this.CheckHideInspectionDestroy();
        if(null != this.pad_config_obj)
        {
            this.pad_config_com = this.pad_config_obj.GetComponent<OptionPadConfigWindow>();
            this.pad_config_com.Owner = this;
            // Hides the config window at startup. Because false is passed, the setter also turns
            // the manager's panels on if the manager is already set.
            this.enablePadConfig = false;
        }

        #endregion
    }

    /// <summary>
    /// オプションのコントロール設定系で
    /// 非表示対応のやつ
    /// </summary>
    public void HideConfigObject()
    {
        
    }

    /// <summary>
    /// 画面最下部のボタンサイズ設定
    /// </summary>
    public void CheckPadSizeType()
    {
        
    }

    /// <summary>
    /// 挑戦権非表示対応　スクリプト無し
    /// </summary>
    public void CheckHideInspectionDestroy()
    {
        // When a TitleWindowExec instance exists, the profile inspection row is removed outright.
        // The flag then makes ChangeDispObj, GetFocusObjList and the click handler skip it.
        if (TitleWindowExec.m_instance != null)
        {
            GameObject.Destroy(this.m_ProfileInspectionReleaseLabel.gameObject);
            GameObject.Destroy(this.m_ProfileInspectionReleaseButton);

            this.m_IsInspectionReleaseDestroy = true;
        }

    }

    /// <summary>
    /// 挑戦権非表示対応　スクリプト無し
    /// </summary>
    public void CheckHideInspectionRankingDestroy()
    {
    }

    /// <summary>
    /// Destroys the separately created pad config window along with this panel.
    /// </summary>
    private void OnDestroy()
    {
        GameObject.Destroy(this.pad_config_obj);
    }

    /// <summary>
    /// 各ボタンが押された時の処理を行う
    /// </summary>
    /// <param name="component">信号を送ってきた各ボタン</param>
    public override void OnChildClick(GameObject component)
    {
         //全ての入力をブロック
        if (!this.m_Mane.IsUpdateTask)
        {
            // Taps are ignored while the manager's IsUpdateTask is set, for example while
            // BlackListDispSetting waits on its confirm window.
            StartCoroutine(this.ClickTask(component));
        }
    }

    /// <summary>
    /// Runs as a coroutine but finishes within the same frame. A null object, or a name not listed
    /// below, does nothing.
    /// </summary>
    private IEnumerator ClickTask(GameObject component)
    {
        if (component != null)
        {
            // オブジェクトの名前で操作分け
            switch (component.name)
            {
                case "PadConfigButton":
                    {
                        // Shows the pad config window and hides the manager's panels until
                        // closePadConfig is set to true.
                        this.enablePadConfig = true;
                    }
                    break;
                    
                // バトルスタイル
                case "BattleStyleButton":
                    {
                        this.ClickBattleStyleButton();
                    }
                    break;

                // カメラタイプ
                case "CameraTypeButton":
                    {
                        this.ClickCameraTypeButton();
                    }
                    break;

                case "PadSizeTypeButton":
                    {
                        this.ClickPadSizeTypeButton();
                    }
                    break;

                case "ShortcutPageButton":
                    {
                        this.ClickShortcutPageButton();
                    }
                    break;

                case "EmoShortcutPageButton":
                    {
                        this.ClickEmoShortcutPageButton();
                    }
                    break;

                case "IconWindowDispSettingButton":
                    {
                        this.ClickIconWindowSetting();
                    }
                    break;

                case "ProfileInspectionReleaseButton":
                    {
                        this.ClickProfileInspectionReleaseSetting();
                    }
                    break;

                case "PartyBarButton":
                    {
                        this.ClickPartyBarButton();
                    }
                    break;

                case "BlackListDispSettingButton":
                    {
                        this.ClickBlackListDispButton();
                    }
                    break;

                case "guideLineDispButton":
                    {
                        this.ClickGuideLineButton();
                    }
                    break;

                case "missionDispButtion":
                    {
                        this.ClickMissionButton();
                    }
                    break;

                case "NotifySettingButton":
                    {
                        this.ClickNotifySettingButton();
                    }
                    break;

                // This object opens the screenshot setting window.
                case "npc_monster_name_button":
                    {
                        this.ClickScreenshotButton();
                    }
                    break;


                case "shakeEnableButton":
                    {
                        this.ClickScreenShakeEnableButton();
                    }
                    break;
            }
        }
        yield break;
    }

    /// <summary>
    /// パッドの設定ウインドウを閉じる
    /// </summary>
    public bool closePadConfig
    {
        // Only true does anything. Assigning false leaves the window as it is.
        set
        {
            if(value)
            {
                this.enablePadConfig = false;
            }
        }
    }

    bool enablePadConfig
    {
        set
        {
            // Showing the config window hides the manager's select and control panels, and hiding
            // it shows them again. m_Mane is checked because this setter also runs from Awake, and
            // a null m_SelectCom is skipped.
            this.pad_config_com.Enable = value;

            #region 非表示対応

            if(null != this.m_Mane)
            {
                if(null != this.m_Mane.m_SelectCom)
                {
                    CommonUtilBase.SetActiveRecursively(this.m_Mane.m_SelectCom.gameObject, !value);
                }
                CommonUtilBase.SetActiveRecursively(this.m_Mane.m_ControlCom.gameObject, !value);
            }

            #endregion
        }
    }

    public static int padCfgPanelOffset { get { return 10; } }

    /// <summary>
    /// 各アイコンボタンがタップされた時の処理
    /// </summary>
    #region 各ボタンが押された時の処理

    // バトルスタイルを変更する処理
    private void ClickBattleStyleButton()
    {
        // 値の変更
        this.m_Setting.style = (BattleStyleNum)((1 + (int)this.m_Setting.style) % 2);

        // The line above flips the two styles with (1 + style) % 2: SUPPORT 0 gives 1, FREE, and
        // FREE 1 gives 2 % 2 = 0.
        BattleStyleNum current = this.m_Setting.style;
        // ボタンの名前変更
        switch (current)
        {
            case BattleStyleNum.SUPPORT:
                {
                    // SUPPORT writes its caption under Image/FontSupport and FREE under
                    // Image/FontSelf. Both share the one description label.
                    this.m_BattleStyleButton.transform.Find("Image/FontSupport").GetComponent<UILabel>().text =
                        this.m_Mane.m_TextDict[(int)OptionWindowManager.TEXT_KEY.C_STYLE_SUPPORT];
                    this.m_Description.GetComponent<UILabel>().text =
                        this.m_Mane.m_TextDict[(int)OptionWindowManager.TEXT_KEY.C_SUPPORT_DESC];
                }
                break;

            case BattleStyleNum.FREE:
                {
                    this.m_BattleStyleButton.transform.Find("Image/FontSelf").GetComponent<UILabel>().text =
                        this.m_Mane.m_TextDict[(int)OptionWindowManager.TEXT_KEY.C_STYLE_FREE];
                    this.m_Description.GetComponent<UILabel>().text =
                        this.m_Mane.m_TextDict[(int)OptionWindowManager.TEXT_KEY.C_FREE_DESC];
                }
                break;
        }
    }

    // カメラタイプを変更する処理
    private void ClickCameraTypeButton()
    {
        CameraType camType = this.m_Setting.camType;

        // Only ONE and TWO are handled, and any other stored number leaves both the setting and
        // the labels unchanged. Each branch writes the label of the new type: FontTwo when
        // switching to TWO, FontOne when switching to ONE.
        if (camType == CameraType.ONE)
            { 
            // 値の変更
            this.m_Setting.camType = CameraType.TWO;

            this.m_CameraTypeButton.transform.Find("FontTwo").GetComponent<UILabel>().text =
                string.Concat(this.m_Mane.m_TextDict[(int)OptionWindowManager.TEXT_KEY.C_TYPE], this.m_Mane.m_TextDict[(int)OptionWindowManager.TEXT_KEY.TWO]);
        }
        else
        {
            if (camType == CameraType.TWO)
            {
                // 値の変更
                this.m_Setting.camType = CameraType.ONE;

                this.m_CameraTypeButton.transform.Find("FontOne").GetComponent<UILabel>().text =
                    this.m_Mane.m_TextDict[(int)OptionWindowManager.TEXT_KEY.C_TYPE] + this.m_Mane.m_TextDict[(int)OptionWindowManager.TEXT_KEY.ONE];
            }
        }
    }

    // padのサイズタイプを変更する処理
    private void ClickPadSizeTypeButton()
    {
        // The same two-way toggle as the camera type, and an out-of-range value is left as it is.
        // The label below still shows the big text for it, because CheckPadSizeType treats every
        // value other than ONE that way.
        PadSizeType padSize = this.m_Setting.padSizeType;

        if (padSize == PadSizeType.ONE)
        {
            // 値の変更
            this.m_Setting.padSizeType = PadSizeType.TWO;
        }
        else
        {
            if (padSize == PadSizeType.TWO)
            {
                // 値の変更
                this.m_Setting.padSizeType = PadSizeType.ONE;
            }
        }

        // ボタンの名前変更
        this.m_PadSizeTypeButtonLabel.text = CheckPadSizeType(m_Setting.padSizeType);
    }

    // スクリーンシェイクの設定
    private void ClickScreenShakeEnableButton()
    {
        // 値の変更
        this.m_Setting.camsSakeType = (CameraShakeType)(((int)this.m_Setting.camsSakeType + 1) % 4);

        // ボタンの名前変更
        this.m_shakeEnableButtonLabel.text = this.GetCamerShakeTypeWord();
    }

    /// <summary>
    /// 画面揺れタイプに対応した言葉を返す
    /// </summary>
    /// <returns></returns>
    private string GetCamerShakeTypeWord()
    {
        // Reads the value the click just stored. After BIG (3), the click computes (3 + 1) % 4 =
        // 0, so this returns the none text. Any number outside 0 to 3 also falls through to the
        // none text.
        CameraShakeType cameraShakeType = this.m_Setting.camsSakeType;
        if (cameraShakeType != CameraShakeType.NONE)
        {
            if (cameraShakeType != CameraShakeType.SMALL)
            {
                if (cameraShakeType != CameraShakeType.MIDDLE)
                {
                    if (cameraShakeType != CameraShakeType.BIG)
                    {
                        return StringTable.GetStringTable(StringTable.TableData.OPTION_SHAKE_NONE);
                    }
                    return StringTable.GetStringTable(StringTable.TableData.OPTION_SHAKE_BIG);
                }
                return StringTable.GetStringTable(StringTable.TableData.OPTION_SHAKE_MIDDLE);
            }
            return StringTable.GetStringTable(StringTable.TableData.OPTION_SHAKE_SMALL);
        }
        return StringTable.GetStringTable(StringTable.TableData.OPTION_SHAKE_NONE);
    }

    // サークルページを変更する処理
    private void ClickShortcutPageButton()
    {
        // 値の変更
        this.m_Setting.shortcutPage++;

        // Wraps to 1, not 0: with a ShortcutPageMax of 3 the pages go 1, 2, 3, 1. A loaded page
        // above the maximum also wraps to 1 on the first tap.
        if (this.m_Setting.shortcutPage > this.m_Mane.ShortcutPageMax)
        {
            this.m_Setting.shortcutPage = 1;
        }

        // ボタンの名前を変更
        this.m_ShortcutPageButtonLabel.text = this.m_Setting.shortcutPage.ToString();
    }

    // サークルページを変更する処理
    private void ClickEmoShortcutPageButton()
    {
        // 値の変更
        this.m_Setting.emoShortcutPage++;

        // Uses the same maximum as the normal shortcut page.
        if (this.m_Setting.emoShortcutPage > this.m_Mane.ShortcutPageMax)
        {
            this.m_Setting.emoShortcutPage = 1;
        }

        // ボタンの名前を変更
        this.m_EmoShortcutPageButtonLabel.text = this.m_Setting.emoShortcutPage.ToString();
    }

    /// <summary>
    /// アイコンウィンドウ表示設定を変更する処理
    /// </summary>
    private void ClickIconWindowSetting()
    {
        // ボタンの活性解除
        CommonUtilBase.SetActiveRecursively(this.m_Mane.m_SelectCom.gameObject, false);
        // Both panels stay inactive while the icon window is open, and its callback turns them
        // back on.
        CommonUtilBase.SetActiveRecursively(this.m_Mane.m_ControlCom.gameObject, false);

        // アイコンウィンドウ表示設定ウィンドウの生成
        OptionIconWindowDispSettingWindow.Create((value) =>
        {
            // ボタンの活性化
            CommonUtilBase.SetActiveRecursively(this.m_Mane.m_SelectCom.gameObject, true);


            {

                // 値の変更
                this.m_Setting.questInfoDispEnable = value.questInfoDispEnable;
                // Only these five fields come back from the icon window. The rest of m_Setting is
                // left untouched.
                this.m_Setting.showQuestIcon = value.showQuestIcon;
                this.m_Setting.showEmoIcon = value.showEmoIcon;

                this.m_Setting.showHomeReturnIcon = value.showHomeReturnIcon;

                this.m_Setting.showPortraitChatIcon = value.showPortraitChatIcon;
            }
            // ボタンを活性化
            CommonUtilBase.SetActiveRecursively(this.m_Mane.m_ControlCom.gameObject, true);

            this.CheckPadSizeType();

            // アイコン設定の保存
            this.m_Mane.SaveSetting_IconWindow();
            
        }, this.m_Setting);
    }

    /// <summary>
    /// プロフィール挑戦ボタン表示設定を変更する処理
    /// </summary>
    private void ClickProfileInspectionReleaseSetting()
    {
        // Once destroyed, the profile button and its label no longer exist, so there would be
        // nothing to relabel.
        if (this.m_IsInspectionReleaseDestroy)
        {
            return;
        }

        this.m_Setting.profileInspectionReleaseEnable = !this.m_Setting.profileInspectionReleaseEnable;
        // This row is labelled public or private rather than show or hide.
        this.m_ProfileInspectionReleaseButtonLabel.text = CheckPublicPrivateLabel(m_Setting.profileInspectionReleaseEnable);
    }

    /// <summary>
    /// ランキング挑戦ボタン表示設定を変更する処理
    /// </summary>
    private void ClickInspectionRankingReleaseSetting()
    {

    }

    /// <summary>
    /// チームバー表示設定を変更する処理
    /// </summary>
    private void ClickPartyBarButton()
    {
        // Plain flip; the label follows the new value directly.
        this.m_Setting.partyBarEnable = !this.m_Setting.partyBarEnable;
        this.m_PartyBarButtonLabel.text = CheckDispUnDispLabel(m_Setting.partyBarEnable);
    }

    private void ClickBlackListDispButton()
    {
        // Rejects the tap while a previous BlackListDispSetting run is still going.
        if (this.m_isBlackListSettingNow)
        {
            return; // 処理が重複したら、はじく
        }

        this.StartCoroutine(BlackListDispSetting());
    }

    /// <summary>
    /// ブラックリスト表示設定を切り替える
    /// 表示から非表示へ切り替える時は確認ウィンドウを出す
    /// </summary>
    private IEnumerator BlackListDispSetting()
    {
        // Raised first, so repeated taps are rejected until the last line of this coroutine clears
        // it.
        this.m_isBlackListSettingNow = true;

        // Only switching from off to on asks first. Switching from on to off happens at once in
        // the else branch.
        if (!this.m_Setting.blacklist_disp_enable)
        {
            // 入力をブロック
            this.m_Mane.IsUpdateTask = true;

            // 確認ウィンドウの生成
            GameObject windowObj = CommonApiBase.CreateUi("Prefab/UI/Common/YesNoWindow", "YesNoWindow");
            // The YesNoWindow component is added to the freshly created prefab here, then given
            // its texts and made modal.
            YesNoWindow yesNoWindow = windowObj.AddComponent<YesNoWindow>();
            yesNoWindow.SetButtonText(
                StringTable.GetStringTable(StringTable.TableData.COMMON_YES),
                StringTable.GetStringTable(StringTable.TableData.COMMON_NO));
            yesNoWindow.SetText(
                StringTable.GetStringTable(StringTable.TableData.OPTION_BLACKLIST_DISP_CONFIRM_TITLE),
                StringTable.GetStringTable(StringTable.TableData.OPTION_BLACKLIST_DISP_CONFIRM_MESSAGE));
            yesNoWindow.SetModal();

            // ウィンドウが閉じるまで待つ
            while (windowObj.activeSelf)
            {
                // Polls once per frame until the window deactivates itself. Its m_result is read
                // only after that.
                yield return null;
            }

            // Yes sets true and No leaves the value false, so it changes only when confirmed.
            this.m_Setting.blacklist_disp_enable = yesNoWindow.m_result;
            // The window is removed as soon as its result is read. Input stays blocked through
            // IsUpdateTask up to the next line.
            GameObject.DestroyImmediate(windowObj);
            this.m_Mane.IsUpdateTask = false;
        }
        else
        {
            this.m_Setting.blacklist_disp_enable = !this.m_Setting.blacklist_disp_enable;
        }

        // The label uses the negated flag, so enabled shows the hide word.
        this.m_BlackListDispSetting_Button_label.text = CheckDispUnDispLabel(!this.m_Setting.blacklist_disp_enable);

        this.m_isBlackListSettingNow = false;
    }

    private void ClickGuideLineButton()
    {
        // Plain flip with a show or hide label, like the mission and party bar rows.
        this.m_Setting.guideLineDispEnable = !this.m_Setting.guideLineDispEnable;
        this.m_guideLineButtonLabel.text = CheckDispUnDispLabel(m_Setting.guideLineDispEnable);
    }

    private void ClickMissionButton()
    {
        this.m_Setting.missionDispEnable = !this.m_Setting.missionDispEnable;
        this.m_missionButtonLabel.text = CheckDispUnDispLabel(m_Setting.missionDispEnable);
    }

    /// <summary>
    /// 通知設定
    /// </summary>
    private void ClickNotifySettingButton()
    {
        // ボタンの活性解除
        CommonUtilBase.SetActiveRecursively(this.m_Mane.m_SelectCom.gameObject, false);
        // This works like the icon window. Both panels must come back in the callback, and values
        // are saved right away through SaveSetting_ControlNotify and SaveSetting_IconWindow.
        CommonUtilBase.SetActiveRecursively(this.m_Mane.m_ControlCom.gameObject, false);

        // アイコンウィンドウ表示設定ウィンドウの生成
        OptionNotifySettingWindow.Create(
            (value) =>
            {
                {
                    // ボタンの活性化
                    CommonUtilBase.SetActiveRecursively(this.m_Mane.m_SelectCom.gameObject, true);
                    CommonUtilBase.SetActiveRecursively(this.m_Mane.m_ControlCom.gameObject, true);


                    // 値の変更
                    this.m_Setting.userPushNotifyReceiveType = value.userPushNotifyReceiveType;
                    // userPushNotifyReceiveType and the five flags after it are the whole result
                    // taken from the notify window. Other fields stay as they were.
                    this.m_Setting.inspectionDispEnable = value.inspectionDispEnable;
                    this.m_Setting.showDropEnable = value.showDropEnable;
                    this.m_Setting.raidNotifyEnable = value.raidNotifyEnable;
                    this.m_Setting.guerrillaNotifyEnable = value.guerrillaNotifyEnable;
                    this.m_Setting.siegeNotifyEnable = value.siegeNotifyEnable;

                    this.CheckPadSizeType();

                    // アイコン設定の保存
                    this.m_Mane.SaveSetting_ControlNotify();
                    this.m_Mane.SaveSetting_IconWindow();
                }
            },
            this.m_Setting);
    }

    /// <summary>
    /// Follows the notify window's pattern: both panels are off while the window is open and turned
    /// on again in its callback. Then the three screenshot fields are copied back and saved through
    /// SaveSetting_IconWindow.
    /// </summary>
    private void ClickScreenshotButton() {
        // ボタンの活性解除
        CommonUtilBase.SetActiveRecursively(this.m_Mane.m_SelectCom.gameObject, false);
        CommonUtilBase.SetActiveRecursively(this.m_Mane.m_ControlCom.gameObject, false);

        // アイコンウィンドウ表示設定ウィンドウの生成
        OptionScreenShotSettingWindow.Create((value) => {
            {
                // ボタンの活性化
                CommonUtilBase.SetActiveRecursively(this.m_Mane.m_SelectCom.gameObject, true);
                CommonUtilBase.SetActiveRecursively(this.m_Mane.m_ControlCom.gameObject, true);

                // 値の変更
                this.m_Setting.npc_monster_name_enable = value.npc_monster_name_enable;
                this.m_Setting.photographing_notification_log_enable = value.photographing_notification_log_enable;
                this.m_Setting.shutter_sound_enable = value.shutter_sound_enable;
                this.CheckPadSizeType();

                // アイコン設定の保存
                this.m_Mane.SaveSetting_IconWindow();
            }
        }, this.m_Setting);

    }

    /// <summary>
    /// 初期化設定
    /// </summary>
    /// <param name="in_Mane">使用するマネージャ</param>
    public void SetManager(OptionWindowManager in_Mane)
    {
        // Must be called before Start, because SetText, ChangeDispObj and the Click methods read
        // m_TextDict and the manager's panels.
        this.m_Mane = in_Mane;
    }
    #endregion
    
    #region スライダーとインプットのイベント

    /// <summary>
    /// カメラの回転速度スライダーの変化イベント
    /// </summary>
    private void OnCamSpdSliderChange()
    {
        // A Unity null test, so a missing or destroyed slider is looked up again by name.
        if (!this.m_CamRotateSpdSlider)
        {
            this.m_CamRotateSpdSlider = this.transform.Find("CamRotateSpdSlider").gameObject;
        }
        float value = this.m_CamRotateSpdSlider.GetComponent<UISlider>().sliderValue;
        this.SetCameraSpeedText(value);
        // A slider at 0.35 shows 35 in the box and stores RoundToInt(0.35 * 200) = 70. The slider
        // itself is not set again, since it is the source of the value.
        this.m_Setting.camRotateSpd = (byte)Mathf.RoundToInt(value * CAM_SPEED_SLIDER_RATIO);
    }

    /// <summary>
    /// Empty or non-numeric text puts the slider's current value back into the box and keeps the
    /// stored speed. Only a parsed integer moves the slider and the setting.
    /// </summary>
    private void OnCamSpdSubmit(string valueText)
    {
        float value = 0f;
        if (string.IsNullOrEmpty(valueText))
        {
            this.SetCameraSpeedText(this.m_CamRotateSpdSlider.GetComponent<UISlider>().sliderValue);
            return;
        }
        else if (int.TryParse(valueText, out int num))
        {
            // Out-of-range numbers are clamped: 150 becomes 100, giving slider 1.0 and a stored
            // speed of 200, and -5 becomes 0.
            num = Mathf.Clamp(num, 0, 100);
            value = num * 0.01f;
            this.SetCameraSpeed(value);
        }
        else
        {
            this.SetCameraSpeedText(this.m_CamRotateSpdSlider.GetComponent<UISlider>().sliderValue);
            return;
        }

        // Reached only for parsed input. A typed 37 gives 0.37 and then 74.
        this.m_Setting.camRotateSpd = (byte)Mathf.RoundToInt(value * CAM_SPEED_SLIDER_RATIO);
    }

    /// <summary>
    /// Moves the slider and the text box together from one 0 to 1 value.
    /// </summary>
    private void SetCameraSpeed(float value01)
    {
        this.SetCameraSpeedSlider(value01);
        this.SetCameraSpeedText(value01);
    }

    private void SetCameraSpeedSlider(float value01)
    {
        this.m_CamRotateSpdSlider.GetComponent<UISlider>().sliderValue = value01;
    }

    private void SetCameraSpeedText(float value01)
    {
        // The box shows the 0 to 1 value as a rounded whole number, so 0.75 shows as 75.
        this.m_CamRotateSpeedInput.text = Mathf.RoundToInt(value01 * 100).ToString();
    }
    #endregion


    /// <summary>
    /// 設定をロードする
    /// </summary>
    /// <returns></returns>
    public IEnumerator LoadSetting()
    {
        // A coroutine that the caller must run to the end. The profile value arrives through a
        // callback at the yield, and the fields after it are read only once that load finishes.
        UGUI.MainUISetting mainUISetting = GameSystem.inst.mainUISetting;
        // バトルスタイルを取得
        m_Setting.style = (BattleStyleNum)PlayerPrefs.GetInt(GameLocalSaveData.BATTLE_STYLE, (int)BattleStyleNum.SUPPORT);
        // A missing key loads as 200, the speed the camera itself reads then, as DefaultSetting has it.
        m_Setting.camRotateSpd = (byte)PlayerPrefs.GetInt(GameLocalSaveData.CAMERA_MOVE_SPEED, 200);
        // No default is given, so a missing key reads as 0, CameraType.ONE. Stored numbers are
        // cast without any range check.
        m_Setting.camType = (CameraType)PlayerPrefs.GetInt(GameLocalSaveData.CAMERA_TYPE_NUM);
        m_Setting.padSizeType = (PadSizeType)mainUISetting.padScaleType;
        m_Setting.shortcutPage = CommonApi.LoadShortcutPage();
        m_Setting.emoShortcutPage = CommonApi.LoadEmotionShortcutPage();
        m_Setting.showEmoIcon = CommonApi.LoadEmotionShortcutIconEnable();
        m_Setting.questInfoDispEnable = mainUISetting.questProgressPanelEnable;
        m_Setting.showQuestIcon = CommonApi.LoadQuestAcceptIconEnable();
        m_Setting.showHomeReturnIcon = CommonApi.LoadHomeReturnIconEnable();
        m_Setting.showPortraitChatIcon = CommonApi.LoadPortraitChatIconEnable();
        // Waits for this load, and the lambda writes into m_Setting when the value is ready.
        yield return CommonApi.LoadProfileInspectionReleaseEnable((bool dst) => { this.m_Setting.profileInspectionReleaseEnable = dst; });
        m_Setting.partyBarEnable = CommonApi.LoadPartyBarEnable();

        m_Setting.showDropEnable = CommonApi.LoadShowDropEnable();
        m_Setting.raidNotifyEnable = CommonApi.LoadUserRaidNotifyEnable();
        m_Setting.guerrillaNotifyEnable = CommonApi.LoadGuerrillaQuestNotifyEnable();
        m_Setting.siegeNotifyEnable = CommonApi.LoadSiegeNotifyEnable();
        m_Setting.userPushNotifyReceiveType = CommonApi.LoadUserPushNotifyReceiveType();
        m_Setting.inspectionDispEnable = CommonApi.LoadInspectionDispEnable();

        m_Setting.npc_monster_name_enable = CommonApi.LoadScreenshotNPCMonsterNameEnable();
        m_Setting.photographing_notification_log_enable = CommonApi.LoadScreenshotLogEnable();
        m_Setting.shutter_sound_enable = CommonApi.LoadScreenshotShutterSoundEnable();
        m_Setting.blacklist_disp_enable = CommonApi.LoadBlackListDispSettingEnable();
        m_Setting.guideLineDispEnable = CommonApi.LoadGuideLineDipsEnable();
        m_Setting.missionDispEnable = mainUISetting.missionPanelEnable;
        // A missing key reads as 1, SMALL, the same value DefaultSetting uses.
        m_Setting.camsSakeType = (OptionControlSettingWindow.CameraShakeType)PlayerPrefs.GetInt(GameLocalSaveData.CAMERA_SHAKE_TYPE, 1);
        // The snapshot is taken after every field is loaded, so the IsCheck properties start out
        // false.
        this.SetCheckFlag();

        yield break;
    }

    /// <summary>
    /// 設定を保存する
    /// </summary>
    public void SaveSetting()
    {
        // Booleans are saved as 1 or 0. The icon, notify and screenshot fields and
        // profileInspectionReleaseEnable are not written here; the child windows save theirs
        // through the manager in their callbacks.
        PlayerPrefs.SetInt(GameLocalSaveData.BATTLE_STYLE, (int)this.m_Setting.style);
        PlayerPrefs.SetInt(GameLocalSaveData.CAMERA_MOVE_SPEED, this.m_Setting.camRotateSpd);
        PlayerPrefs.SetInt(GameLocalSaveData.CAMERA_TYPE_NUM, (int)this.m_Setting.camType);
        UGUI.MainUISetting mainUISetting = GameSystem.inst.mainUISetting;
        // Pad size, the quest panel and the mission panel go to the shared main UI setting object
        // rather than to PlayerPrefs.
        mainUISetting.padScaleType = (UGUI.MainUISetting.PadScaleType)this.m_Setting.padSizeType;
        PlayerPrefs.SetInt(GameLocalSaveData.SHORTCUT_PAGE_NUM, this.m_Setting.shortcutPage);
        PlayerPrefs.SetInt(GameLocalSaveData.EMOTION_SHORTCUT_PAGE_NUM, this.m_Setting.emoShortcutPage);
        PlayerPrefs.SetInt(GameLocalSaveData.PARTY_BAR_DISP, this.m_Setting.partyBarEnable ? 1 : 0);
        PlayerPrefs.SetInt(GameLocalSaveData.GUIDE_LINE_DISP, this.m_Setting.guideLineDispEnable ? 1 : 0);
        mainUISetting.questProgressPanelEnable = this.m_Setting.questInfoDispEnable;
        mainUISetting.missionPanelEnable = this.m_Setting.missionDispEnable;
        PlayerPrefs.SetInt(GameLocalSaveData.CAMERA_SHAKE_TYPE, (int)this.m_Setting.camsSakeType);


        PlayerPrefs.SetInt(GameLocalSaveData.BLACK_LIST_DISP, this.m_Setting.blacklist_disp_enable ? 1 : 0);

    }

    /// <summary>
    /// 設定を初期化する
    /// </summary>
    /// <returns></returns>
    public void DefaultSetting()
    {
        // Resets the values in memory and relabels the buttons through ChangeDispObj. Nothing is
        // saved by this method.
        m_Setting.style = BattleStyleNum.SUPPORT;
        m_Setting.camRotateSpd = 200;
        m_Setting.camType = CameraType.ONE;
        m_Setting.padSizeType = PadSizeType.ONE;
        ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find("SHORTCUT_MAX_OF_PAGE");
        // Takes the first value of the SHORTCUT_MAX_OF_PAGE constant, or 3 when that constant is
        // absent. A non-numeric value makes int.Parse throw.
        int num = constElement == null ? 3 : int.Parse(constElement.value[0]);
        m_Setting.shortcutPage = num;
        m_Setting.emoShortcutPage = m_Setting.shortcutPage;
        m_Setting.showEmoIcon = true;
        m_Setting.showQuestIcon = true;
        m_Setting.showHomeReturnIcon = true;
        m_Setting.showPortraitChatIcon = true;
        m_Setting.profileInspectionReleaseEnable = true;
        m_Setting.partyBarEnable = true;
        m_Setting.showDropEnable = false;
        m_Setting.raidNotifyEnable = true;
        m_Setting.guerrillaNotifyEnable = true;
        m_Setting.siegeNotifyEnable = true;
        m_Setting.userPushNotifyReceiveType = 3;
        m_Setting.inspectionDispEnable = true;

        m_Setting.npc_monster_name_enable = false;
        m_Setting.photographing_notification_log_enable = true;
        m_Setting.shutter_sound_enable = true;
        m_Setting.blacklist_disp_enable = false;

        m_Setting.guideLineDispEnable = true;
        m_Setting.missionDispEnable = true;
        m_Setting.questInfoDispEnable = true;
        m_Setting.camsSakeType = OptionControlSettingWindow.CameraShakeType.SMALL;

        // Needs m_Mane to be set, since ChangeDispObj reads its text table.
        this.ChangeDispObj();
    }

    /// <summary>
    /// CheckBoxがあるPanelの開き時に呼んで、チェックのカレントを合わせる
    /// </summary>
    public void SetCheckFlag()
    {
        // Only the three icon flags are snapshotted. The IsCheck properties compare against these.
        this.m_isCheckEmoIcon = this.m_Setting.showEmoIcon;
        this.m_isCheckQuestIcon = this.m_Setting.showQuestIcon;
        this.m_isCheckHomeReturnIcon = this.m_Setting.showHomeReturnIcon;
    }

    /// <summary>
    /// 各ボタンの表記を変更する処理 
    /// </summary>
    public void ChangeDispObj()
    {
        // バトルスタイル
        switch (this.m_Setting.style)
        {
            // Rewrites each label from m_Setting, so it must run after m_Setting changes outside
            // the Click methods, as DefaultSetting does. The battle style uses the same two child
            // labels as ClickBattleStyleButton.
            case BattleStyleNum.SUPPORT:
                {
                    this.m_BattleStyleButton.transform.Find("Image/FontSupport").GetComponent<UILabel>().text =
                        m_Mane.m_TextDict[(int)OptionWindowManager.TEXT_KEY.C_STYLE_SUPPORT];
                    this.m_Description.GetComponent<UILabel>().text =
                        m_Mane.m_TextDict[(int)OptionWindowManager.TEXT_KEY.C_SUPPORT_DESC];
                }
                    break;

            case BattleStyleNum.FREE:
                {
                    this.m_BattleStyleButton.transform.Find("Image/FontSelf").GetComponent<UILabel>().text =
                        m_Mane.m_TextDict[(int)OptionWindowManager.TEXT_KEY.C_STYLE_FREE];
                    this.m_Description.GetComponent<UILabel>().text =
                        m_Mane.m_TextDict[(int)OptionWindowManager.TEXT_KEY.C_FREE_DESC];
                }
                    break;
        }
        
        // カメラスピード
        this.SetCameraSpeed(this.m_Setting.camRotateSpd / CAM_SPEED_SLIDER_RATIO);

        // カメラタイプ
        CameraType camType = this.m_Setting.camType;
        // The speed line above turns the stored byte back into a 0 to 1 value by float division,
        // for example 200 / 200 = 1.0. The camera type uses the same FontOne and FontTwo split as
        // ClickCameraTypeButton.
        if (camType == CameraType.ONE)
        {
            // ボタンの名前変更
            this.m_CameraTypeButton.transform.Find("FontOne").GetComponent<UILabel>().text =
                string.Concat(m_Mane.m_TextDict[(int)OptionWindowManager.TEXT_KEY.C_TYPE], m_Mane.m_TextDict[(int)OptionWindowManager.TEXT_KEY.ONE]);
        }
        else
        {
            if (camType == CameraType.TWO)
            {
                // ボタンの名前変更
                this.m_CameraTypeButton.transform.Find("FontTwo").GetComponent<UILabel>().text =
                    string.Concat(m_Mane.m_TextDict[(int)OptionWindowManager.TEXT_KEY.C_TYPE], m_Mane.m_TextDict[(int)OptionWindowManager.TEXT_KEY.TWO]);
            }
        }

        // Calls the static overload, which maps the pad size to a StringTable entry.
        this.m_PadSizeTypeButtonLabel.text = CheckPadSizeType(this.m_Setting.padSizeType);

        this.m_ShortcutPageButtonLabel.text = m_Setting.shortcutPage.ToString();
        this.m_EmoShortcutPageButtonLabel.text = m_Setting.emoShortcutPage.ToString();
        this.m_missionButtonLabel.text = CheckDispUnDispLabel(this.m_Setting.missionDispEnable);
        this.m_PartyBarButtonLabel.text = CheckDispUnDispLabel(this.m_Setting.partyBarEnable);
        // Inverted like BlackListDispSetting: enabled shows the hide word.
        this.m_BlackListDispSetting_Button_label.text = CheckDispUnDispLabel(!this.m_Setting.blacklist_disp_enable);
        // These two buttons open windows, so they always read the edit word.
        this.m_NotifySettingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_EDIT);
        this.m_screenshot_button_label.text = StringTable.GetStringTable(StringTable.TableData.COMMON_EDIT);
        

        this.m_guideLineButtonLabel.text = CheckDispUnDispLabel(this.m_Setting.guideLineDispEnable);

        // Skipped once the profile row has been destroyed.
        if (!this.m_IsInspectionReleaseDestroy)
        {
            this.m_ProfileInspectionReleaseButtonLabel.text = CheckPublicPrivateLabel(m_Setting.profileInspectionReleaseEnable);
        }

        this.m_shakeEnableButtonLabel.text = this.GetCamerShakeTypeWord();
    }

    /// <summary>
    /// 入力タイプに合わせてボタンのコライダ対応
    /// </summary>
    public void ButtonOff()
    {
        // Turns off the colliders under this panel so its buttons stop taking taps. ButtonOn turns
        // them back on.
        this.CollsionChange(this.gameObject, false);
    }

    /// <summary>
    /// 入力タイプに合わせてボタンのコライダ対応
    /// </summary>
    public void ButtonOn()
    {
        this.CollsionChange(this.gameObject, true);
    }

    /// <summary>
    /// オプション側のコライダのした位置問題対応
    /// </summary>
    /// <param name="rootobj">対象のルートオブジェクト</param>
    /// <param name="isFlag">コライダを有効にするかどうか</param>
    private void CollsionChange(GameObject rootobj,bool isFlag)
    {
        // Starts at the root's children, so a collider on the root itself is never touched. A
        // child with a BoxCollider is switched and not searched further, and a child without one
        // is searched recursively. A collider nested under another collider therefore keeps its
        // state.
        for(int i = 0;i < rootobj.transform.childCount;i++)
        {
            GameObject obj = rootobj.transform.GetChild(i).gameObject;

            BoxCollider collider = obj.GetComponent<BoxCollider>();
            if (collider != null)
            {
                collider.enabled = isFlag;
            }
            else
            {
                CollsionChange(obj, isFlag);
            }
        }
    }

    /// <summary>
    /// These static label helpers need no panel instance. Each maps a flag or pad size to one
    /// StringTable entry.
    /// </summary>
    public static string CheckOnOffLabel(bool isOn)
    {
        return StringTable.GetStringTable(isOn ? StringTable.TableData.OPTION_ON : StringTable.TableData.OPTION_OFF);
    }
    public static string CheckDispUnDispLabel(bool isDisp)
    {
        return StringTable.GetStringTable(isDisp ? StringTable.TableData.OPTION_DISP : StringTable.TableData.OPTION_UNDISP);
    }
    public static string CheckPublicPrivateLabel(bool isPublic)
    {
        if (isPublic)
        {
            return StringTable.GetStringTable(StringTable.TableData.OPTION_PUBLIC);
        }

        return StringTable.GetStringTable(StringTable.TableData.OPTION_PRIVATE);
    }
    public static string CheckPadSizeType(PadSizeType type)
    {
        // Every value other than ONE, including an out-of-range one, gets the big text.
        return StringTable.GetStringTable(type == PadSizeType.ONE ?
            StringTable.TableData.OPTION_PAD_SIZE_STANDARD : StringTable.TableData.OPTION_PAD_SIZE_BIG);
    }

    /// <summary>
    /// フォーカス対象のオブジェクト一覧を返す
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        // Built in this fixed order, using the input box's GameObject rather than the component.
        // The profile button is left out once destroyed, so the list never holds that destroyed
        // object.
        List<GameObject> list = new List<GameObject>();
        list.Add(this.m_BattleStyleButton);
        list.Add(this.m_CamRotateSpdSlider);
        list.Add(this.m_CamRotateSpeedInput.gameObject);
        list.Add(this.m_CameraTypeButton);
        list.Add(this.m_shakeEnableButton);
        list.Add(this.m_PadSizeTypeButton);
        list.Add(this.m_ShortcutPageButton);
        list.Add(this.m_EmoShortcutPageButton);
        list.Add(this.m_IconWindowDispSettingButton);
        if (!this.m_IsInspectionReleaseDestroy)
        {
            list.Add(this.m_ProfileInspectionReleaseButton);
        }
        list.Add(this.m_PartyBarButton);
        list.Add(this.m_BlackListDispSettingButton);
        list.Add(this.m_NotifySettingButton);
        list.Add(this.m_npc_monster_name_button);
        list.Add(this.m_guideLineDispButton);
        list.Add(this.m_missionDispButtion);
        list.Add(this.m_PadConfigButton);
        return list;
    }
}
