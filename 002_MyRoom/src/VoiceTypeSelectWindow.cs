/*
 * Lets the player choose a voice pack and, for a chosen pack, browse its voice types and play a
 * sample of each unlocked one. Start builds a fixed pool of bars once and loads the pack list.
 * ChangeWindow then switches the mode and UpdateBar fills the pooled bars for the current page.
 * Clicking a bar either records the pack id or plays that type's sample. m_mode, m_voicePackId and
 * the pooled bars are shared by all of these, and each bar's CategoryNo is an absolute index into
 * whichever list the current mode uses. Button clicks go through OnChildClick, and closing reports
 * the chosen pack id, or null, to CloseCallback before the window destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
// 
// 音声タイプのUIクラス
// 
public class VoiceTypeSelectWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel;            //ウィンドウの一番上の文字
    [SerializeField]
    private UILabel m_leftButtonLabel;       //左ボタンのラベル
    [SerializeField]
    private UILabel m_middleButtonLabel;     //真ん中のボタンのラベル
    [SerializeField]
    private UILabel m_rightButtonLabel;      //右ボタンのラベル
    [SerializeField]
    private UILabel m_selectVoiceLabel;      //現在選択しているボイスパック、ボイス種類
    [SerializeField]
    private UISprite m_voiceSelectButton;    //ボイス種類一覧へ移るボタン

    [SerializeField]
    private BarPageControl m_BarPageCtrl;    //ページ数を管理するクラス
    private int m_nowPage;                   //現在のページ数
    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel;   //バーを管理するクラス
    private UIFocusableComponent m_focusCom;          //コントローラー管理クラス

    /// <summary>
    /// Pool of MAX_BAR_COUNT bars, created once in CreateBar and reused for every page and both
    /// modes; bar i shows list entry (page index * MAX_BAR_COUNT + i).
    /// </summary>
    private List<VoiceBar> m_barList;        //バーのデータ
    /// <summary>
    /// Decides which list the bars show and what ClickBar and the three bottom buttons do.
    /// </summary>
    private MODE m_mode;                     //ウィンドウの状態
    /// <summary>
    /// Entry 0 is always VoiceSoundManager.NONE_VOICEPACK, followed by the packs for the player's
    /// sex; in pack mode a bar's CategoryNo indexes this list.
    /// </summary>
    private List<string> m_voicePackList;    //ボイスパック一覧
    /// <summary>
    /// Rebuilt by GetVoiceTypes each time type mode is entered, with one entry per distinct voice
    /// type of m_voicePackId.
    /// </summary>
    private List<VoiceInfo> m_voiceList;     //ボイス種類一覧
    /// <summary>
    /// Can be set from outside through VoicePackId, is overwritten whenever a pack bar is selected,
    /// and is the value the left button hands to CloseCallback.
    /// </summary>
    private string m_voicePackId;            //現在選択しているボイスパック
    /// <summary>
    /// Kept so the next ClickBar can return the previously highlighted bar to its normal
    /// background.
    /// </summary>
    private CategoryBar m_selectBar;         //現在焦点が当たっているカテゴリーバー
    /// <summary>
    /// Set in OnChildClick and cleared at the end of OnChildTask or in OnEnable; while it is set,
    /// further button clicks are ignored.
    /// </summary>
    private bool m_isClickUpdate;            //クリック処理中の多重実行を防ぐ

    /// <summary>
    /// Entries built by GetVoiceTypes leave path null; PlayVoice builds the path from the pack id
    /// and type instead.
    /// </summary>
    struct VoiceInfo
    {
        public string type;     //パック内での種類
        public string path;     //音声のパス
        public bool isRelease;  //解放しているか

        public VoiceInfo(string _type, string _path, bool _release)
        {
            type = _type;
            path = _path;
            isRelease = _release;
        }
    }

    /// <summary>
    /// Pairs a pooled bar with the play icon created for it, so the page updates can show or hide
    /// the icon together with the bar.
    /// </summary>
    struct VoiceBar
    {
        public CategoryBar category;    //名前、位置、プレハブの情報
        public UISlicedSprite sprite;   //再生ボタン

        public VoiceBar(CategoryBar _category, UISlicedSprite _sprite)
        {
            category = _category;
            sprite = _sprite;
        }
    }

    /// <summary>
    /// Used both as the number of pooled bars and as the page size, so the page with index 1 starts
    /// at list entry 20.
    /// </summary>
    private readonly int MAX_BAR_COUNT = 20;      //バーの最大数


    /// <summary>
    /// 現在選択している音声パックをセット
    /// </summary>
    public string VoicePackId { set { m_voicePackId = value; } }

    /// <summary>
    /// Called with the selected pack id from the left button, or with null from the right button or
    /// the back key, just before the window destroys itself.
    /// </summary>
    public System.Action<string> CloseCallback { private get; set; }


    // 音声タイプのUIを生成
    public static VoiceTypeSelectWindow CreateUI()
    {
        // If the created object is active, Unity runs Awake now and Start before its first update,
        // so VoicePackId and CloseCallback set right after this returns are in place when Start
        // runs.
        return CommonApiBase.CreateUi("Prefabs/UI/OnHandnness/VoiceSelectWindow", "VoiceSelectWindow").GetComponent<VoiceTypeSelectWindow>();
    }


    protected override void Awake()
    {
        base.Awake();

        m_mode = MODE.VOICE_PACK;                               //ウィンドウの状態を初期化
        m_BarPageCtrl.NowPage = 1;                              //ページの初期化

        m_voicePackList = new List<string>();                   //ボイスパック一覧の配列を確保
        m_voiceList = new List<VoiceInfo>();                    //ボイス種類の一覧の配列を確保
        m_barList = new List<VoiceBar>();                       //バーのデータの配列を確保

        // The title is set once here because it is the same in both modes.
        m_TitleLabel.text               = StringTable.GetStringTable(StringTable.TableData.VOICE_SELECT_TITLE);
        m_voiceSelectButton.spriteName  = "akyon_hiragana-27"; 
    }

    void Start()
    {
        // Order matters: ChangeWindow writes into the pooled bars and reads m_voicePackList, so
        // both must be filled first.
        CreateBar();            //バーを生成
        GetVoicePacks();        //音声パック一覧を取得

        ChangeWindow(MODE.VOICE_PACK);  //ウィンドウの状態を音声パックに変更 

        //バーをクリックした時のイベント設定
        m_ScrollBarPanel.BarClickFunc = (GameObject bar) => { ClickBar(bar, true); };

        //ページの切り替えを行った時のイベント設定
        m_BarPageCtrl.UpdateFunc = (page) => {

            // Runs on every page change. The first bar is then selected without isClick, so in
            // type mode it is only highlighted and no sample plays; in pack mode the first entry
            // of the new page becomes m_voicePackId.
            UpdateBar();        //バーの更新

            //先頭のバーを選択する
            if (m_barList != null)
            {
                VoiceBar bar = m_barList[0];
                ClickBar(bar.category.gameObject);
            }
        };

        //ボタン群の作成と最初のボタンに焦点を当てる
        m_focusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }

    /// <summary>
    /// ボイスパック一覧の取得
    /// </summary>
    private void GetVoicePacks()
    {
        //1つ目はInfieldで使われているボイスを追加
        m_voicePackList.Add(VoiceSoundManager.NONE_VOICEPACK);

        //各性別のボイスパック一覧を取得
        VoiceData voiceData = GlobalResources.GLOBAL_RESOURCES.voiceData;
        // GetPackIdSexType receives the list by ref and so extends the list that already holds the
        // NONE_VOICEPACK entry.
        byte sexType = (byte)NetManager.inst.mainPlayer.FieldPlayerCtrl.GetAvatar.sex_no;
        voiceData.GetPackIdSexType(sexType, ref m_voicePackList);
    }

    /// <summary>
    /// ボイス種類の一覧を取得
    /// </summary>
    private void GetVoiceTypes()
    {
        // Cleared first so that types from a previously opened pack never mix into this one.
        m_voiceList.Clear();
        VoiceSettingsElement?[] _voiceSettings = GlobalResources.GLOBAL_RESOURCES.voiceSettingsData.FindPacks(m_voicePackId);
        // A pack with no settings leaves the list empty, and UpdateVoiceTypeBar then hides every
        // bar.
        if (_voiceSettings == null) return;
        VoiceData voiceData = GlobalResources.GLOBAL_RESOURCES.voiceData;

        CompactDictionary<string, bool> _voice = new CompactDictionary<string, bool>();
        for (int i = 0; i < _voiceSettings.Length; ++i)
        {
            VoiceElement? elem = voiceData.GetVoiceElement(m_voicePackId, _voiceSettings[i].Value.voiceId);
            // Settings whose voice element cannot be found are skipped and add no type.
            if (elem == null) continue;

            //同じ種類のボイスは1つでも解放していれば解放扱い
            if (!_voice.ContainsKey(_voiceSettings[i].Value.voiceType))
            {
                _voice.Add(_voiceSettings[i].Value.voiceType, elem.Value.release);
            }
            else if (elem.Value.release)
            {
                // A type is only ever switched to unlocked here, never back: the entries (A,
                // locked), (A, unlocked), (A, locked) give A = unlocked.
                _voice[_voiceSettings[i].Value.voiceType] = elem.Value.release;
            }
        }
        
        foreach(var voice in _voice.GetEnumerable())
        {
            // Each distinct type becomes one entry, carrying the merged unlocked flag.
            m_voiceList.Add(new VoiceInfo(voice.Key, null, voice.Value));
        }
    }

    /// <summary>
    /// ウィンドウを切り替える
    /// </summary>
    /// <param name="mode"></param>
    private void ChangeWindow(MODE mode)
    {
        m_mode = mode;
        // The page is reset before UpdateBar reads it, so the new list always starts on its first
        // page.
        m_BarPageCtrl.NowPage = 1;

        //ボイスパック、ボイス種類に応じてウィンドウの要素を切り替え
        switch (mode)
        {
            case MODE.VOICE_PACK:
                SettingVoicePackWindow();
                break;

            case MODE.VOICE_TYPE:
                SettingVoiceTypeWindow();
                break;
        }

        //バーの更新
        UpdateBar();

        //先頭のバーを選択する
        if (m_barList != null)
        {
            // In pack mode this makes the first visible entry the selected pack and writes its
            // name to m_selectVoiceLabel. On page 1 that entry is NONE_VOICEPACK.
            VoiceBar bar = m_barList[0];
            ClickBar(bar.category.gameObject);
        }

        // The set of visible buttons has just changed, so the controller selection is reset.
        if (m_focusCom != null) m_focusCom.SelectReset();
    }

    /// <summary>
    /// ボイスパック選択ウィンドウの設定
    /// </summary>
    private void SettingVoicePackWindow()
    {
        m_leftButtonLabel.gameObject.transform.parent.gameObject.SetActive(true);
        m_rightButtonLabel.gameObject.transform.parent.gameObject.SetActive(true);
        m_voiceSelectButton.gameObject.transform.parent.gameObject.SetActive(true);
        // In pack mode the selected-name label is moved 30 to the left to make room for the
        // voice-list button; type mode moves it back to 0.
        m_selectVoiceLabel.gameObject.transform.parent.SetLocalPosX(-30);

        //ボタンのラベルの更新
        m_leftButtonLabel.text      = StringTable.GetStringTable(StringTable.TableData.VOICE_SELECT_LEFT_BUTTON);
        m_middleButtonLabel.text    = StringTable.GetStringTable(StringTable.TableData.VOICE_SELECT_SHOP_BUTTON);
        m_rightButtonLabel.text     = StringTable.GetStringTable(StringTable.TableData.VOICE_SELECT_RIGHT_BUTTON);
        // Yellow marks the middle button as the shop button; type mode turns it white, where the
        // same button leads back to the pack list.
        m_middleButtonLabel.color = Color.yellow;

        //ショップを使わない場合はショップボタンを非表示
        if (AcShopManager.ignore_ac_shop || TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop == true)
        {
            // This hides only the shop button. SettingVoiceTypeWindow activates it again because
            // it is reused there.
            m_middleButtonLabel.gameObject.transform.parent.gameObject.SetActive(false);
        }

        //ボイスパック名
        string name = GlobalResources.GLOBAL_RESOURCES.voiceData.GetPackName(m_voicePackId);
        // A pack with no name shows the no-change text.
        if (string.IsNullOrEmpty(name))
        {
            name = StringTable.GetStringTable(StringTable.TableData.VOICE_SELECT_NO_CHANGE);
        }

        //表示文字の更新
        m_selectVoiceLabel.text     = name; //選択中の名前
    }

    /// <summary>
    /// ボイス種類選択ウィンドウの設定
    /// </summary>
    private void SettingVoiceTypeWindow()
    {
        //各部分の設定
        m_leftButtonLabel.gameObject.transform.parent.gameObject.SetActive(false);
        m_rightButtonLabel.gameObject.transform.parent.gameObject.SetActive(false);
        m_voiceSelectButton.gameObject.transform.parent.gameObject.SetActive(false);
        m_selectVoiceLabel.gameObject.transform.parent.SetLocalPosX(0);

        // The button is activated again here because pack mode may have hidden it when the shop is
        // unused.
        m_middleButtonLabel.gameObject.transform.parent.gameObject.SetActive(true);
        m_middleButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.VOICE_SELECT_PACK_LIST_BUTTON);

        m_middleButtonLabel.color = Color.white;

        // This must run before ChangeWindow's UpdateBar reads m_voiceList.
        GetVoiceTypes();        //ボイス種類一覧を取得
    }

    /// <summary>
    /// バーの初期化
    /// </summary>
    /// <param name="bar"></param>
    private void InitBar(CategoryBar bar)
    {
        // The background sprite and the collider are sized to the grid cell, so each bar fills its
        // cell and its click area matches what is drawn.
        float width = m_ScrollBarPanel.BarRoot.cellWidth;
        float height = m_ScrollBarPanel.BarRoot.cellHeight;
        bar.GetComponentInChildren<UISlicedSprite>().transform.localScale = new Vector3(width, height, 1.0f);
        bar.GetComponent<BoxCollider>().size = new Vector3(width, height, 1.0f);
        Destroy(bar.GetComponent<UIButton>());      //UIButton削除
    }

    /// <summary>
    /// 再生ボタンの生成
    /// </summary>
    /// <param name="icon"></param>
    /// <param name="bar"></param>
    private void CreatePlayIcon(GameObject icon, CategoryBar bar)
    {
        UISlicedSprite sprite = icon.AddComponent<UISlicedSprite>();
        sprite.atlas = AtlasResources.inst.main_atlas1;
        sprite.spriteName = "akyon_hiragana-27";
        // One depth above the bar background, so the icon draws on top of it.
        sprite.depth = bar.BackGround.depth + 1;
        // The icon is parented first, so the scale of 50x50 and the x offset of 150 below are
        // relative to the bar.
        icon.transform.parent = bar.transform;
        icon.transform.localScale = new Vector3(50, 50, 1);             //サイズ変更
        icon.transform.localPosition = new Vector3(150, 0, 0);          //位置変更
    }

    /// <summary>
    /// バーの生成
    /// </summary>
    private void CreateBar()
    {
        // The prefab is loaded once and instantiated MAX_BAR_COUNT times below.
        GameObject _obj = Resources.Load("Prefabs/UI/OnHandMenu/CategoryWindow/CategoryBar") as GameObject;

        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {    
            CategoryBar category = CommonApiBase.CreatePreUI(_obj, m_ScrollBarPanel.BarRoot.transform).GetComponent<CategoryBar>();
            // This links each bar to the scroll panel's draggable panel.
            UIDragPanelContents content = category.gameObject.AddComponent<UIDragPanelContents>();
            content.draggablePanel = m_ScrollBarPanel.draggablePanel;
            m_ScrollBarPanel.AddBar(category.gameObject);

            InitBar(category);

            //再生ボタンの生成
            GameObject icon = new GameObject("icon");
            CreatePlayIcon(icon, category);

            //Barのリストに追加
            m_barList.Add(new VoiceBar(category, icon.GetComponent<UISlicedSprite>()));
            
        }

        // Called once, after every bar has been added to the scroll panel.
        m_ScrollBarPanel.ScrollReset();
    }

    /// <summary>
    /// バーをクリック
    /// </summary>
    private void ClickBar(GameObject obj, bool isClick = false)
    {
        // The object passed in must carry a CategoryBar; here that is one of the pooled bars.
        CategoryBar bar = obj.GetComponent<CategoryBar>();

        //前のbarをリセット
        if (m_selectBar != null)
        {
            // The previous bar goes back to opaque black before the new bar gets the translucent
            // green highlight.
            m_selectBar.BackGround.color = new Color32(0, 0, 0, 255);
        }

        //UIウィンドウの色を変更
        bar.BackGround.color = new Color32(84, 255, 0, 80);

        //ウィンドウの状態ごとの動作
        MODE mode = m_mode;
        switch (mode)
        {
            case MODE.VOICE_PACK:
                //ボイスパックに変更
                m_selectVoiceLabel.text = bar.CategoryName;
                // CategoryNo is absolute, so the third bar on the page with index 1 maps to
                // m_voicePackList[22].
                m_voicePackId = m_voicePackList[bar.CategoryNo];      //選択中のボイスパックを更新
                break;

            case MODE.VOICE_TYPE:
                //クリックされたボイス種類が解放済みなら再生
                if (isClick)
                {
                    VoiceInfo info = m_voiceList[bar.CategoryNo];
                    if (info.isRelease)
                    {
                        // This runs as a coroutine because PlayVoice may have to wait for a
                        // download first.
                        StartCoroutine(PlayVoice(m_voiceList[bar.CategoryNo]));
                    }
                }
                break;
        }

        //現在のバーの更新
        m_selectBar = bar;
    }

    /// <summary>
    /// ボイスパック選択時のバーの更新
    /// </summary>
    /// <param name="_index"></param>
    void UpdateVoicePackBar(int _index)
    {          
        // The page controller's maximum page is recalculated from the list size and MAX_BAR_COUNT.
        m_BarPageCtrl.CalcMaxPage(m_voicePackList.Count, MAX_BAR_COUNT);

        string name = "";
        for (int i = 0; i < MAX_BAR_COUNT; ++i)
        {
            VoiceBar bar = m_barList[i];

            // For example, with 45 packs and _index 40, bars 0 to 4 show entries 40 to 44 and bars
            // 5 to 19 are hidden.
            if (i + _index < m_voicePackList.Count)
            {
                name = GlobalResources.GLOBAL_RESOURCES.voiceData.GetPackName(m_voicePackList[i + _index]);
                if (string.IsNullOrEmpty(name))
                    name = StringTable.GetStringTable(StringTable.TableData.VOICE_SELECT_NO_CHANGE);

                bar.category.CategoryName = name;
                bar.category.CategoryNo = i + _index;
                bar.category.gameObject.SetActive(true);
            }
            else
            {
                bar.category.gameObject.SetActive(false);
            }

            //ボイスパック選択画面では再生アイコンを非表示
            bar.sprite.gameObject.SetActive(false);
            bar.category.UILableColor = Color.white;
        }

        //先頭はボイス変更なし
        if (_index == 0)
        {
            VoiceBar none = m_barList[0];
            none.category.CategoryName = StringTable.GetStringTable(StringTable.TableData.VOICE_SELECT_NO_CHANGE);
        }
    }

    /// <summary>
    /// ボイス種類選択時のバーの更新
    /// </summary>
    /// <param name="_index"></param>
    void UpdateVoiceTypeBar(int _index)
    {
        m_BarPageCtrl.CalcMaxPage(m_voiceList.Count, MAX_BAR_COUNT);

        for (int i = 0; i < MAX_BAR_COUNT; ++i)
        {
            VoiceBar bar = m_barList[i];
            bar.category.UILableColor = Color.white;

            //再生ボタンを表示状態に設定
            bar.sprite.gameObject.SetActive(true);

            if (i + _index >= m_voiceList.Count)
            {
                bar.category.gameObject.SetActive(false);
                continue;
            }

            bar.category.CategoryName = m_voiceList[i + _index].type;
            bar.category.CategoryNo = i + _index;
            bar.category.gameObject.SetActive(true);

            //解放していない場合は文字をグレーにして再生ボタンを非表示
            VoiceInfo temp = m_voiceList[i + _index];
            // A locked type gets a grey label and no play icon, and ClickBar also refuses to play
            // it.
            if(!temp.isRelease)
            {
                bar.category.UILableColor = Color.grey;
                bar.sprite.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// バーの更新
    /// </summary>
    private void UpdateBar()
    {
        // The start index is the zero-based page times the page size; for example, NowPageAsIdx 1
        // gives 20.
        int _index = m_BarPageCtrl.NowPageAsIdx * MAX_BAR_COUNT;
        MODE mode = m_mode;
        switch (mode)
        {
            case MODE.VOICE_PACK:
                UpdateVoicePackBar(_index);
                break;

            case MODE.VOICE_TYPE:
                UpdateVoiceTypeBar(_index);
                break;
        }

        //コントローラーよる操作対象の再生成
        m_ScrollBarPanel.ScrollReset();
    }

    // 左ボタンの挙動
    // ボイスパック選択時は選択したボイスパックで決定して閉じる
    IEnumerator ClickLeftButton()
    {
        // This button is hidden in type mode, and this switch does nothing there.
        switch (m_mode)
        {
            case MODE.VOICE_PACK:
                // CloseCallback runs before Destroy, which Unity carries out at the end of the
                // frame.
                CloseCallback(m_voicePackId);
                Destroy(this.gameObject);
                break;
        }

        yield break;
    }

    // 真ん中のボタンの挙動
    // ボイスパック選択時はショップを開く
    // ボイス種類選択時はボイスパック一覧へ戻る
    IEnumerator ClickMiddleButton()
    {
        MODE mode = m_mode;

        switch (mode)
        {
            case MODE.VOICE_PACK:
                //ショップを開いている間はウィンドウを隠す
                this.gameObject.SetActive(false);

                // When the shop closes, the window is shown again and the main UI is kept hidden.
                System.Action<GameConstants.WindowResult> closeShop = (GameConstants.WindowResult res) => {
                    this.gameObject.SetActive(true);
                    UIManager.MainUIVisible = false;
                };

                // The shop opens on the voice gacha category.
                AcShopManager.Create(closeShop, AcShopTopWindow.AcShopCategory.VOICE_GACHA_ID, null);

                break;

            case MODE.VOICE_TYPE:
                // In type mode the middle button returns to the pack list.
                ChangeWindow(MODE.VOICE_PACK);
                break;
        }

        yield break;
    }

    // 右ボタンの挙動
    // ボイスパック選択時は変更せずに閉じる
    IEnumerator ClickRightButton()
    {
        switch (m_mode)
        {
            case MODE.VOICE_PACK:
                // Null tells the caller to leave the voice unchanged.
                CloseCallback(null);
                Destroy(this.gameObject);
                break;
        }

        yield break;
    }

    // ボイスパック再生ボタンの挙動
    // ボイス種類一覧へ遷移
    IEnumerator ClickVoiceButton()
    {
        // The Infield voice (no pack) has no type list to open.
        if (m_mode == MODE.VOICE_PACK && m_voicePackId != VoiceSoundManager.NONE_VOICEPACK)
        {
            ChangeWindow(MODE.VOICE_TYPE);
        }

        yield break;
    }

    /// <summary>
    /// ボイスを再生
    /// </summary>
    /// <param name="voice"></param>
    /// <returns></returns>
    IEnumerator PlayVoice(VoiceInfo voice)
    {
        // The sample path comes from the current pack id and the type name.
        string path = VoiceSoundManager.PlayVoiceName(m_voicePackId, voice.type);

        //リソースが無い場合はダウンロードする
        if (!VoiceSoundManager.IsResourceCheck(path))
        {
            // A connect dialog stays on screen while the missing resource downloads.
            CommonUtilBase.CreateConnectDialog();

            //ロードコルーチン
            yield return VoiceSoundManager.DownloadResourceCoroutine(path, m_voicePackId, VoiceSoundManager.DELETE_TYPE.SHORT );

            CommonUtilBase.DeleteConnectDialog();
        }

        // The sample plays at the main player's local position.
        VoiceSoundManager.Play_Sample(path, NetManager.inst.mainPlayer.playerNo, NetManager.inst.mainPlayer.transform.localPosition, 0, false);
    }

    /// <summary>
    /// クリック検出
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {
        //クリック処理中は次のクリックを受け付けない
        if (!m_isClickUpdate)
        {
            // The flag is set before the coroutine starts, so a second click in the same frame is
            // ignored.
            m_isClickUpdate = true;
            StartCoroutine(OnChildTask(component));
        }
    }

    IEnumerator OnChildTask(GameObject component)
    {
        // The clicked child is matched by object name; any other name runs no action and only
        // clears the flag.
        if (component.name == "LabelLeft")
        {
            yield return ClickLeftButton();
        }
        if (component.name == "LabelMiddle")
        {
            yield return ClickMiddleButton();
        }
        if (component.name == "LabelRight")
        {
            yield return ClickRightButton();
        }
        if (component.name == "VoiceButton")
        {
            yield return ClickVoiceButton();
        }

        m_isClickUpdate = false;
    }

    /// <summary>
    /// バックキー検出
    /// </summary>
    public override void OnBackKey()
    {
        // The back key closes with null in pack mode, like the right button, but in type mode only
        // goes back to the pack list.
        if (m_mode != MODE.VOICE_TYPE)
        {
            CloseCallback(null);
            Destroy(this.gameObject);
        }
        else
        {
            ChangeWindow(MODE.VOICE_PACK);
        }
    }

    /// <summary>
    /// 扱っているプレハブ
    /// </summary>
    /// <returns></returns>
    public List<GameObject> GetFocusObjList()
    {
        // The order is page controls, the pooled bars, then the left, middle, right and voice
        // buttons. Start passes this list to CreateAndSetFocus, so the bars must already exist.
        List<GameObject> focusObjList = new List<GameObject>();

        //バーページ
        focusObjList.AddRange(m_BarPageCtrl.GetFocusObjList());

        //カテゴリーバー
        for (int i = 0; i < m_barList.Count; i++)
        {
            focusObjList.Add(m_barList[i].category.gameObject);
        }

        focusObjList.Add(m_leftButtonLabel.transform.parent.gameObject);
        focusObjList.Add(m_middleButtonLabel.transform.parent.gameObject);
        focusObjList.Add(m_rightButtonLabel.transform.parent.gameObject);
        focusObjList.Add(m_voiceSelectButton.transform.parent.gameObject);

        return focusObjList;
    }

    /// <summary>
    /// ウィンドウの挙動状態
    /// </summary>
    private enum MODE
    {
        /// <summary>
        /// VOICE_PACK chooses the pack to return; VOICE_TYPE lists the selected pack's types for
        /// preview.
        /// </summary>
        VOICE_PACK,
        VOICE_TYPE,
    }

    private void OnEnable()
    {
        // Deactivating the object for the shop stops its running coroutines, so OnChildTask never
        // clears the flag itself; resetting it here lets clicks through again once the window is
        // shown.
        m_isClickUpdate = false;
    }

    private void OnDestroy()
    {

    }
}
