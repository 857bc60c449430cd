/*
 * Drives the sound-options panel: it shows and edits the volumes, mutes and voice settings held in
 * GameSystem.inst's soundConfig, uiSoundConfig, voiceConfig and voiceChatConfig, and keeps the
 * chosen voice pack id in m_Setting. Awake wires the buttons and sliders, and Start fills in the
 * static labels. SetManager must be called before Start, because text and click handling read the
 * manager's text table and flags. Button clicks arrive through OnChildClick, which dispatches on
 * the clicked object's name. Slider changes are written straight back to the config objects.
 * DefaultSetting, LoadSetting and SaveSetting move the values between the configs, PlayerPrefs and
 * the player, and ChangeDispObj repaints every control from them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// オプションウィンドウ｜サウンド設定
/// </summary>
public class OptionSoundSettingWindow : UiPanelControl 
{

    /// <summary>
    /// ボイス聞き取り範囲
    /// </summary>
    public enum Earshot
    {
        /// <summary>
        /// Values start at 0 and are consecutive, which lets ClickTask cycle them with modulo
        /// arithmetic.
        /// </summary>
        SHORT = 0,	// 短い
		MIDDLE,		// 中
		LONG,		// 長い
    }

    /// <summary>
    /// ボイス聞き取り制限タイプ
    /// </summary>
    public enum VoiceLimitType
    {
        /// <summary>
        /// Also consecutive from 0, so ClickTask can step ALL, PARTY, ME and wrap back to ALL.
        /// </summary>
        ALL = 0,	// すべて	
		PARTY,		// パーティのみ
		ME,			// 自分のみ
    }

    /// <summary>
    /// サウンド設定値
    /// </summary>
    public struct SoundSetting
    {
        /// <summary>
        /// Voice pack id. It is loaded from PlayerPrefs or the player, replaced by the selection
        /// window, and saved by SaveSetting.
        /// </summary>
        public string voicePack;
    }

    /// <summary>
    /// Set only through SetManager and dereferenced without a null check in SetText, OnChildClick,
    /// ChangeMuteLabel and the voice window callback.
    /// </summary>
    OptionWindowManager m_Mane = null;
    /// <summary>
    /// A public struct field, so code here that assigns m_Setting.voicePack changes the stored
    /// value in place.
    /// </summary>
    public SoundSetting m_Setting;

    [SerializeField] private UILabel m_TitleLabel;        // タイトル

    [SerializeField] private UILabel m_bgmLabel;    // Bgmのラベル
    [SerializeField] private UILabel m_seLabel;    // Seのラベル
    [SerializeField] private UILabel m_uiSeLabel;           // Uiのラベル
    [SerializeField] private UILabel m_voiceLabel;  // ボイスのラベル
    [SerializeField] private UILabel m_voicePackLabel;  // ボイスパックのラベル
    [SerializeField] private UILabel m_voiceLimitTypeLabel; // ボイス制限種類のラベル
    [SerializeField] private UILabel m_voiceEarshotLabel;   // ボイス聞き取り範囲のラベル

    /// <summary>
    /// Each on/off button is the parent object of its label, and the label text is swapped by
    /// ChangeMuteLabel.
    /// </summary>
    [SerializeField] private UILabel m_bgmOnOffButtonLabel; // Bgmのオンオフボタンのラベル
    [SerializeField] private UILabel m_seOnOffButtonLabel;  // Seのオンオフボタンのラベル
    [SerializeField] private UILabel m_uiSeOnOffButtonLabel; // Uiのオンオフボタンのラベル
    [SerializeField] private UILabel m_voiceOnOffButtonLabel;  // ボイスオンオフボタンのラベル

    [SerializeField] private UILabel m_voicePackNameButtonLabel;  // ボイスパック名ボタンラベル
    [SerializeField] private UILabel m_voiceLimitTypeButtonLabel; // ボイス制限種類のラベル
    [SerializeField] private UILabel m_voiceEarshotButtonLabel; // ボイス聞き取り範囲のラベル

    [SerializeField] private UISlider m_bgmSlider;
    [SerializeField] private UISlider m_seSlider;
    [SerializeField] private UISlider m_uiSeSlider;
    [SerializeField] private UISlider m_voiceSlider;
    

    /// <summary>
    /// 初期化処理
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // A UiComponentControl is added to each button object with this panel as its
        // panelControll, so the seven buttons report to this panel.
        m_bgmOnOffButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_seOnOffButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_uiSeOnOffButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_voiceOnOffButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_voicePackNameButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_voiceLimitTypeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_voiceEarshotButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        // The sliders call their handlers by string name, so renaming OnBGMSliderChange or its
        // siblings without changing these strings silently stops volume updates.
        m_bgmSlider.eventReceiver = this.gameObject;
        m_bgmSlider.functionName = "OnBGMSliderChange";

        m_seSlider.eventReceiver = this.gameObject;
        m_seSlider.functionName = "OnSESliderChange";

        m_uiSeSlider.eventReceiver = this.gameObject;
        m_uiSeSlider.functionName = "OnUISESliderChange";

        m_voiceSlider.eventReceiver = this.gameObject;
        m_voiceSlider.functionName = "OnVoiceSliderChange";

    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    private void Start()
    {
        // Needs m_Mane to be set already, because SetText reads the manager's text table.
        SetText(); // テキスト設定
    }

    /// <summary>
    /// テキスト初期化
    /// </summary>
    private void SetText()
    {
        //タイトルテキスト設定
        m_TitleLabel.text = m_Mane.m_TextDict[9];

        // These labels only change language text and are set once here; the button labels for
        // mute, limit type and earshot are set later by ChangeDispObj.
        m_bgmLabel.text = StringTable.GetStringTable((StringTable.TableData)1459); // Bgm音量
        m_seLabel.text = StringTable.GetStringTable((StringTable.TableData)1458);  // Se音量
        m_uiSeLabel.text = StringTable.GetStringTable((StringTable.TableData)1476); // UiSe音量
        m_voiceLabel.text = StringTable.GetStringTable((StringTable.TableData)1460);  // ボイス音量
        m_voicePackLabel.text = StringTable.GetStringTable((StringTable.TableData)1461); // ボイスパック
        m_voiceLimitTypeLabel.text = StringTable.GetStringTable((StringTable.TableData)1462); // ボイス限定タイプ
        m_voiceEarshotLabel.text = StringTable.GetStringTable((StringTable.TableData)1466); // ボイス聞き取り範囲

        // 設定画面提示用のボイスパック
        string packName = GlobalResources.GLOBAL_RESOURCES.voiceData.GetPackName(m_Setting.voicePack);

        // A pack id that resolves to no name, for example an empty id, shows the string 1475
        // instead.
        if (string.IsNullOrEmpty(packName))
        {
            // ボイス解除なら
            packName = StringTable.GetStringTable((StringTable.TableData)1475);
        }

        //ボタンラベル更新
        m_voicePackNameButtonLabel.text = packName;

        // 未ログインならボイス解除表示
        if (!NetManager.inst.isLogin)
        {
            // When not logged in, string 1475 replaces whatever pack name was resolved above,
            // whatever the stored id.
            m_voicePackNameButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1475);
        }

    }

    /// <summary>
    /// 子供ボタンが押された時
    /// </summary>
    /// <param name="component">イベントが発生したオブジェクト</param>
    public override void OnChildClick(GameObject component)
    {
        // Clicks are ignored while the manager reports an update task in progress.
        if (m_Mane.IsUpdateTask) return;
        StartCoroutine(this.ClickTask(component));
    }
    /// <summary>
    /// クリック時のタスク
    /// </summary>
    /// <param name="component">イベントが発生したオブジェクト</param>
    /// <returns></returns>
    private IEnumerator ClickTask(GameObject component)
    {
        // Dispatch depends on the clicked GameObject's name matching one of these keys exactly, so
        // renaming a button in the scene disables it here.
        var name = component.name;

        var ClickPatternDict = new Dictionary<string, int>(7)
        {
            { "BGM OnOff Button" , 0 },
            { "SE OnOff Button" , 1 },
            { "UiSE OnOff Button" , 2 },
            { "Voice OnOff Button" , 3 },
            { "Voice Pack Name Button" , 4 },
            { "Voice Limit Type Button" , 5 },
            { "Voice Earshot Button" , 6 },
        };

        int pattern;
        // An unknown name ends the coroutine with no effect. The coroutine never yields a value,
        // so every branch runs fully in the same frame as StartCoroutine.
        if (ClickPatternDict.TryGetValue(name, out pattern) == false) yield break;

        switch (pattern)
        {
            case 0: //bgmOnOFF
                this.ClickBGMOnOffButton();
                break;
            case 1: //seOnOFF
                this.ClickSEOnOffButton();
                break;
            case 2: //uiSEOnOFF
                this.ClickUISEOnOffButton();
                break;
            case 3: //voiceOnOFF
                this.ClickVoiceOnOffButton();
                break;
            case 4: //voicePack
                this.CreateVoiceTypeSelectWindow();
                break;
            case 5: //voiceLimitType
                // Steps to the next limit type and wraps: ME (2) + 1 = 3, and 3 % 3 = 0, which
                // gives ALL.
                GameSystem.inst.voiceConfig.voiceLimitType = (VoiceLimitType)(((int)GameSystem.inst.voiceConfig.voiceLimitType + 1) % (System.Enum.GetValues(typeof(VoiceLimitType)).Length));
                ChangeVoiceEarLimitButtonLabel(); // ラベル情報変更
                break;
            case 6: //voiceEarshot
                // Same cycle for earshot: LONG (2) wraps to SHORT (0), and the label is then
                // refreshed from the new value.
                GameSystem.inst.voiceConfig.earshot = (Earshot)(((int)GameSystem.inst.voiceConfig.earshot + 1) % (System.Enum.GetValues(typeof(Earshot)).Length));
                ChangeVoiceEarDistanceButtonLabel(); // ラベル情報の更新
                break;
            default:
                yield break;
        }


    }


    ///<summary>
    ///管理者登録
    ///</summary>
    public void SetManager(OptionWindowManager in_Mane)
    {
        m_Mane = in_Mane;
    }

    /// <summary>
    /// BGMボタンが押された時
    /// </summary>
    private void ClickBGMOnOffButton()
    {
        // Toggles the stored flag first, so the label below reflects the new state.
        GameSystem.inst.soundConfig.isMuteBgm = !GameSystem.inst.soundConfig.isMuteBgm;
        ChangeMuteLabel(m_bgmOnOffButtonLabel, GameSystem.inst.soundConfig.isMuteBgm);
        
    }

    /// <summary>
    /// SEボタンが押された時
    /// </summary>
    private void ClickSEOnOffButton()
    {
        GameSystem.inst.soundConfig.isMuteSe = !GameSystem.inst.soundConfig.isMuteSe;
        ChangeMuteLabel(m_seOnOffButtonLabel, GameSystem.inst.soundConfig.isMuteSe);
    }

    /// <summary>
    /// UiSEボタンが押された時
    /// </summary>
    private void ClickUISEOnOffButton()
    {
        GameSystem.inst.uiSoundConfig.isMuteUi = !GameSystem.inst.uiSoundConfig.isMuteUi;
        ChangeMuteLabel(m_uiSeOnOffButtonLabel, GameSystem.inst.uiSoundConfig.isMuteUi);
    }

    /// <summary>
    /// Voiceボタンが押された時
    /// </summary>
    private void ClickVoiceOnOffButton()
    {
        GameSystem.inst.voiceConfig.isMuteVoice = !GameSystem.inst.voiceConfig.isMuteVoice;
        ChangeMuteLabel(m_voiceOnOffButtonLabel, GameSystem.inst.voiceConfig.isMuteVoice);
    }

    /// <summary>
    /// ON,OFFラベル変更
    /// </summary>
    /// <param name="label">ラベル</param>
    /// <param name="isMute">設定値</param>
    private void ChangeMuteLabel(UILabel label, bool isMute)
    {
        // An unmuted channel shows manager text 47 and a muted one shows text 48.
        if (isMute == false)
        {
            label.text = m_Mane.m_TextDict[47];
            return;
        }
        label.text = m_Mane.m_TextDict[48];
    }

    /// <summary>
    /// Voice選択ウィンドウの生成
    /// </summary>
    private void CreateVoiceTypeSelectWindow()
    {
        VoiceTypeSelectWindow window;

        //ここでログインしているのか確認
        if (NetManager.inst.isLogin)
        {
            window = VoiceTypeSelectWindow.CreateUI();
            // The window receives the current id.
            window.VoicePackId = m_Setting.voicePack;

            // The view and the option screen buttons are hidden while the choice is shown.
            this.gameObject.SetActive(false);
            m_Mane.m_SelectCom.gameObject.SetActive(false);
            // This panel and the manager's option buttons stay inactive until the window calls
            // back.
            window.CloseCallback = (arg) =>
            {
                // An empty result keeps the current pack; a non-empty one replaces it and relabels
                // the button with the same 1475 fallback used in SetText.
                if (string.IsNullOrEmpty(arg) == false)
                {
                    m_Setting.voicePack = arg;

                    // 設定画面提示用のボイスパック
                    string packName = GlobalResources.GLOBAL_RESOURCES.voiceData.GetPackName(m_Setting.voicePack);

                    if (string.IsNullOrEmpty(packName))
                    {
                        // ボイス解除なら
                        packName = StringTable.GetStringTable((StringTable.TableData)1475);
                    }

                    //ボタンラベル更新
                    m_voicePackNameButtonLabel.text = packName;
                }

                // ビューを表示状態に戻す
                this.gameObject.SetActive(true);
                // Both views are restored whether or not a pack was chosen.
                m_Mane.m_SelectCom.gameObject.SetActive(true); //オプション画面ボタンアクティブ化
            };
        }
    }

    // ボイス限定タイプの設定ボタン
    private void ChangeVoiceEarLimitButtonLabel()
    {
        var type = GameSystem.inst.voiceConfig.voiceLimitType;

        // Any value outside the three members leaves the label as it was.
        switch (type)
        {
            case VoiceLimitType.ALL:
                m_voiceLimitTypeButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1463); // 全員
                break;
            case VoiceLimitType.PARTY:
                m_voiceLimitTypeButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1464); // パーティ
                break;
            case VoiceLimitType.ME:
                m_voiceLimitTypeButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1465); // 自分のみ
                break;
            default:
                break;
        }
        return;
    }

    // ボイス聞き取り距離設定ボタン
    private void ChangeVoiceEarDistanceButtonLabel()
    {
        var distance = GameSystem.inst.voiceConfig.earshot;

        // Like the limit-type label, an out-of-range earshot leaves the text unchanged.
        switch (distance)
        {
            case Earshot.SHORT:
                m_voiceEarshotButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1467); // 短い
                break;
            case Earshot.MIDDLE:
                m_voiceEarshotButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1468); // 中
                break;
            case Earshot.LONG:
                m_voiceEarshotButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1469); // 長い
                break;
            default:
                break;
        }
        return;
    }

    /// <summary>
    /// BGMスライダーが変更した時
    /// </summary>
    private void OnBGMSliderChange()
    {
        // Quantizes to whole percent: a slider value of 0.456 becomes 45.6, rounds to 46 and is
        // stored as 0.46.
        var volume = Mathf.RoundToInt(this.m_bgmSlider.sliderValue * 100);
        GameSystem.inst.soundConfig.bgmVolume = volume * 0.01f;
    }

    /// <summary>
    /// SEスライダーが変更した時
    /// </summary>
    private void OnSESliderChange()
    {
        var volume = Mathf.RoundToInt(this.m_seSlider.sliderValue * 100);
        GameSystem.inst.soundConfig.seVolume = volume * 0.01f;
    }

    /// <summary>
    /// UiSEスライダーが変更した時
    /// </summary>
    private void OnUISESliderChange()
    {
        var volume = Mathf.RoundToInt(this.m_uiSeSlider.sliderValue * 100);
        GameSystem.inst.uiSoundConfig.uiVolume = volume * 0.01f;
    }

    /// <summary>
    /// Voiceスライダーが変更した時
    /// </summary>
    private void OnVoiceSliderChange()
    {
        var volume = Mathf.RoundToInt(this.m_voiceSlider.sliderValue * 100);
        GameSystem.inst.voiceConfig.voiceVolume = volume * 0.01f;
    }

    /// <summary>
    /// デフォルト設定
    /// </summary>
    public void DefaultSetting()
    {
        // サウンド設定をデフォルトに
        GameSystem.inst.soundConfig.SetDefault();
        // All three configs are reset before the pack is chosen and the display is refreshed, so
        // ChangeDispObj shows the defaults.
        GameSystem.inst.voiceConfig.SetDefault();
        GameSystem.inst.uiSoundConfig.SetDefault();

        // Avatar情報からボイス設定を読み込み
        m_Setting.voicePack = (NetManager.inst.mainPlayer.FieldPlayerCtrl.GetAvatar.sex_no == 1) ? "male01" : "female01";
        // The fallback is chosen by sex_no: 1 gives "male01" and any other value gives "female01".
        // If the DEFAULT_VOICE_PACK constant exists, its value array indexed by sex_no overrides
        // that fallback.
        var constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.DEFAULT_VOICE_PACK);
        if (constElement != null)
        {
            // デフォルトボイスを設定
            m_Setting.voicePack = constElement.value[NetManager.inst.mainPlayer.FieldPlayerCtrl.GetAvatar.sex_no];
        }

        // 表示物の更新
        ChangeDispObj();
    }

    /// <summary>
    /// セーブファイルからロードして設定
    /// </summary>
    public void LoadSetting()
    {
        // ロード
        GameSystem.inst.soundConfig.Load();

        // ボイス設定はFiledから読み込み
        FieldPlayer playerData = NetManager.inst.mainPlayer;
        // With no main player, voicePack keeps its previous value. Otherwise the key is the player
        // number concatenated with KEY_PREFS_VOICE_ID, and the player's current VoiceID is used
        // when nothing is stored.
        if (playerData != null)
        {
            m_Setting.voicePack = PlayerPrefs.GetString(playerData.playerNo + GlobalDefine.KEY_PREFS_VOICE_ID, playerData.FieldPlayerCtrl.VoiceID);
        }

        // 設定情報反映
        GameSystem.inst.voiceConfig.Load();
        // This does not call ChangeDispObj, so a caller that loads the settings must refresh the
        // display itself.
        GameSystem.inst.uiSoundConfig.Load();
        GameSystem.inst.voiceChatConfig.Load();

    }

    /// <summary>
    /// 設定内容を保存
    /// </summary>
    public void SaveSetting()
    {
        // サウンド設定保存
        GameSystem.inst.soundConfig.Save();

        // ボイス選択ID
        FieldPlayer playerData = NetManager.inst.mainPlayer;

        // Uses the same per-player key that LoadSetting reads, and also pushes the id onto the
        // live player so it takes effect without reloading.
        PlayerPrefs.SetString(playerData.playerNo + GlobalDefine.KEY_PREFS_VOICE_ID, m_Setting.voicePack);
        playerData.FieldPlayerCtrl.VoiceID = m_Setting.voicePack;

        // voice設定保存
        GameSystem.inst.voiceConfig.Save();

        // UIサウンド設定保存
        GameSystem.inst.uiSoundConfig.Save();

        // チャットボイス限定設定保存
        GameSystem.inst.voiceChatConfig.Save();
    }

    /// <summary>
    /// 表示物を変更
    /// </summary>
    public void ChangeDispObj()
    {
        {
            // BGM
            var slider = m_bgmSlider.GetComponent<UISlider>();
            // The slider is set from the stored volume. A value of 1.0 or more is then shown as
            // 0.99, so a full volume appears as 0.99 on the slider, and the same applies to the
            // other three sliders.
            slider.sliderValue = GameSystem.inst.soundConfig.bgmVolume;

            if (slider.sliderValue >= 1.0f)
            {
                slider.sliderValue = 0.99f;
            }
        }

        {
            // SE
            var slider = m_seSlider.GetComponent<UISlider>();
            slider.sliderValue = GameSystem.inst.soundConfig.seVolume;

            if (slider.sliderValue >= 1.0f)
            {
                slider.sliderValue = 0.99f;
            }
        }

        {
            // UiSE
            var slider = m_uiSeSlider.GetComponent<UISlider>();
            slider.sliderValue = GameSystem.inst.uiSoundConfig.uiVolume;

            if (slider.sliderValue >= 1.0f)
            {
                slider.sliderValue = 0.99f;
            }
        }

        {
            // Voice
            var slider = m_voiceSlider.GetComponent<UISlider>();
            slider.sliderValue = GameSystem.inst.voiceConfig.voiceVolume;

            if (slider.sliderValue >= 1.0f)
            {
                slider.sliderValue = 0.99f;
            }
        }

        // 設定画面提示用のボイスパック
        string packName = GlobalResources.GLOBAL_RESOURCES.voiceData.GetPackName(m_Setting.voicePack);

        if (string.IsNullOrEmpty(packName))
        {
            // ボイス解除なら
            packName = StringTable.GetStringTable((StringTable.TableData)1475);
        }

        //ボタンラベル更新
        m_voicePackNameButtonLabel.text = packName;

        // Repaints every toggle and cycle label from the current configs; SetText does not set
        // these labels.
        ChangeMuteLabel(m_bgmOnOffButtonLabel, GameSystem.inst.soundConfig.isMuteBgm);
        ChangeMuteLabel(m_seOnOffButtonLabel, GameSystem.inst.soundConfig.isMuteSe);
        ChangeMuteLabel(m_uiSeOnOffButtonLabel, GameSystem.inst.uiSoundConfig.isMuteUi);
        ChangeMuteLabel(m_voiceOnOffButtonLabel, GameSystem.inst.voiceConfig.isMuteVoice);
        ChangeVoiceEarLimitButtonLabel();
        ChangeVoiceEarDistanceButtonLabel();
    }

    public void ButtonOff()
    {
        // Disables the BoxColliders under this panel, leaving the panel's own object untouched.
        CollsionChange(this.gameObject, false);
    }

    public void ButtonOn()
    {
        CollsionChange(this.gameObject, true);
    }

    /// <summary>
    /// Recurses depth-first through all descendants. Only BoxColliders on child objects are
    /// switched; rootobj's own collider is never changed.
    /// </summary>
    private void CollsionChange(GameObject rootobj, bool isFlag)
    {
        Collider box = null;
        GameObject ChildObj;

        for (var i = 0; i < rootobj.transform.childCount; i++)
        {
            ChildObj = rootobj.transform.GetChild(i).gameObject;
            CollsionChange(ChildObj, isFlag);
            // Children without a BoxCollider are still searched by the recursive call above before
            // being skipped here.
            box = ChildObj.GetComponent<BoxCollider>();
            if (box == null) continue;

            box.enabled = isFlag;
        }
    }

    /// <summary>
    /// Returns 11 objects in a fixed order: for BGM, SE, UI SE and voice, the on/off button and
    /// then its slider, followed by the pack, limit-type and earshot buttons.
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        var objList = new List<GameObject>();
        objList.Add(m_bgmOnOffButtonLabel.transform.parent.gameObject);
        objList.Add(m_bgmSlider.gameObject);
        objList.Add(m_seOnOffButtonLabel.transform.parent.gameObject);
        objList.Add(m_seSlider.gameObject);
        objList.Add(m_uiSeOnOffButtonLabel.transform.parent.gameObject);
        objList.Add(m_uiSeSlider.gameObject);
        objList.Add(m_voiceOnOffButtonLabel.transform.parent.gameObject);
        objList.Add(m_voiceSlider.gameObject);
        objList.Add(m_voicePackNameButtonLabel.transform.parent.gameObject);
        objList.Add(m_voiceLimitTypeButtonLabel.transform.parent.gameObject);
        objList.Add(m_voiceEarshotButtonLabel.transform.parent.gameObject);
        return objList;
    }

    public void SealedVoice()
    {
        // When voice playback is unavailable, every voice control and label is hidden. Nothing in
        // this class shows them again.
        if (!VoiceSoundManager.GetInstance().IsAvailable)
        {
            //音声が聞けない環境なら
            m_voiceOnOffButtonLabel.transform.parent.gameObject.SetActive(false);
            m_voicePackNameButtonLabel.transform.parent.gameObject.SetActive(false);

            m_voiceLimitTypeLabel.gameObject.SetActive(false);
            m_voiceEarshotLabel.gameObject.SetActive(false);
            // The pack label itself is hidden as well as its parent button above.
            m_voicePackNameButtonLabel.gameObject.SetActive(false);

            m_voiceEarshotButtonLabel.transform.parent.gameObject.SetActive(false);
            m_voiceSlider.gameObject.SetActive(false);
            m_voiceLabel.gameObject.SetActive(false);
            m_voicePackLabel.gameObject.SetActive(false);
            m_voiceLimitTypeButtonLabel.transform.parent.gameObject.SetActive(false);
        }
    }

}
