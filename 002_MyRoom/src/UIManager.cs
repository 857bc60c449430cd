/*
 * Keeps one persistent UI manager that owns the main UI, the overhead panels, the tap effect, the
 * touch manager and the NGUI anchors, and exposes them through static members. Awake sets the
 * singleton and builds the touch and anchor objects, while CreateMainUI must run afterwards,
 * because the static flag properties read inst.mainUI without a null check. Whether the main UI is
 * shown depends on two flags: MainUIVisible and visibleForScreenshot, and it appears only while
 * both are true. Update polls taps and the pad menu button each frame, and AllUIDelete tears the
 * common UI down between scenes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UGUI;
using PortraitChat;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;


//UI机能整理到的场所


public class UIManager : MonoBehaviour
{
    //单例
    public static UIManager inst;

    /// <summary>The kind of place the UI is on: a town (lobby field) or any other field.</summary>
    public enum SceneType
    {
        UI_FIELD,
        UI_LOBBY,
    }

    /// <summary>UI_LOBBY while the character is on a field of the lobby kind.</summary>
    public static SceneType GetScene()
    {
        // With no NetManager the field is null and the result is UI_FIELD; only a found field
        // whose field_type is Lobby gives UI_LOBBY.
        FieldElement field = NetManager.inst != null ? GlobalResources.GLOBAL_RESOURCES.fieldData.find(NetManager.inst.channelFieldNo) : null;
        return field != null && field.field_type == FieldType.Lobby ? SceneType.UI_LOBBY : SceneType.UI_FIELD;
    }


    /// <summary>
    /// 用于禁止删除UI的object名(只能删除un_***系统UI)
    /// 因为现在是直接访问路径的方式，所以直接写路径字符串。
    /// </summary>
    HashSet<string> uiDeleteIgnoreList;

    /// <summary>
    /// Set in Awake to a TouchManager component added to this same object.
    /// </summary>
    public static TouchManager touchManager;


    /// <summary>
    /// 管理主要UI的表示和隐藏
    /// </summary>
    public UGUI.IMainUI mainUI { get; private set; }

    /// <summary>
    /// 管理聊天表示的PortraitCheatWindow
    /// </summary>
    public PortraitChat.PortraitChatWindow portraitUI { get; set; }

    /// <summary>
    /// 管理头像表示的OverheadPanelRoot
    /// </summary>
    public OverheadPanel.OverheadPanelRoot overheadRoot { get; private set; }

    //タッチした時に表示するエフェクト
    public UGUI.TapEffect tapEffect { get; private set; }

    /// <summary>
    /// ゲーム外のUI (開いている間は砦の復活カウントダウンを出さない). 無ければ null.
    /// </summary>
    public GameObject outGameUI;

    /// <summary>
    /// Each anchor getter returns null until Awake has created anchores, or once that Unity object
    /// is destroyed, since the Unity bool conversion treats a destroyed object as false.
    /// </summary>
    public static UIAnchor AnchorCenter
    {
        get
        {
            return anchores ? anchores.anchor_center : null;
        }
    }

    public static UIAnchor AnchorBottomLeft
    {
        get
        {
            return anchores ? anchores.anchor_bottom_left : null;
        }
    }

    public static UIAnchor NPCNameAnchor
    {
        get
        {
            return anchores ? anchores.anchor_npc_name : null;
        }
    }

    public static UIAnchor MobNameAnchor
    {
        get
        {
            return anchores ? anchores.anchor_mob_name : null;
        }
    }

    public static UIAnchor AnchorParty
    {
        get
        {
            return anchores ? anchores.anchor_party : null;
        }
    }


    /// <summary>
    /// UITransformEditorでつけたAnchor情報を保持しておくためのゲームオブジェクト
    /// リソースフォルダMainUICanvas/NGUIAnchorObject
    /// シーンオブジェクトは.DontDontroyOnLoadがついている
    /// </summary>
    protected static NGUIAnchores anchores { get; set; }

    /// <summary>
    /// Starts false, so the main UI stays hidden until something sets MainUIVisible.
    /// </summary>
    static bool _mainUIVisible = false;

    /// <summary>
    /// Starts true, so only MainUIVisible decides visibility until a screenshot mode turns this
    /// off.
    /// </summary>
    static bool _visibleForScreenshot = true;

    /// <summary>
    /// MainUIの表示フラグ
    /// </summary>
    public static bool MainUIVisible
    {
        get { return _mainUIVisible; }
        set
        {
            // The value is stored even while hidden for a screenshot, so that setting
            // visibleForScreenshot back to true later shows the UI again. For example,
            // MainUIVisible=true while visibleForScreenshot=false keeps the UI hidden until the
            // screenshot flag returns.
            _mainUIVisible = value;

            if (visibleForScreenshot)
            {
                SetMainUIVisible(value);
            }
        }
    }

    /// <summary>
    /// Applies one shown or hidden state to the main UI, the portrait window, the tutorial flow and
    /// the guide lines. It needs inst, and GameSystem.inst is read without a null check.
    /// </summary>
    static void SetMainUIVisible(bool value)
    {
        if (inst.mainUI != null)
        {
            inst.mainUI.active = value;
        }

        if (inst.portraitUI)
        {
            inst.portraitUI.visibleRoot.SetActive(value);
        }

        if (TutorialFlowManager.instance)
        {
            TutorialFlowManager.instance.MainUIVisibleFunc(value);
        }

        GameSystem.inst.guideLineManager.Visible = value;
        TutorialGuideCreate.visible = value;

        // On hiding, VisibleFocus(false) clears the EventSystem selection and gives control back
        // to the pad, so no hidden button keeps focus.
        if (!value && inst.mainUI != null)
        {
            inst.VisibleFocus(false);
        }
    }

    /// <summary>
    /// スクリーンショット取得用画面表示フラグ
    /// 表示と非表示を切りたい時に用いる。
    /// </summary>
    public static bool visibleForScreenshot {
        get { return _visibleForScreenshot; }
        set {
            _visibleForScreenshot = value;

            // UIの表示非表示設定
            SetMainUIVisible(MainUIVisible && value);

            // SetActiveを切り替えることでUIの表示非表示を切り替える

            var layer = CanvasManager.Layer.All;
  
            // With this setting on, the After3D canvas layer is left out of the toggle, so NPC and
            // monster names keep their current state while the rest of the UI is switched.
            if (CommonApi.LoadScreenshotNPCMonsterNameEnable() == true)
            {
                 layer &= ~CanvasManager.Layer.After3D;
            }

            CanvasManager.instance.SetLayerVisible(layer, value);

            
        }
    }

    /// <summary>
    /// 日本語スクリーンショット用日本語メニュー表示フラグ
    /// </summary>
    public static bool menuActive {
        // This and the flag properties below pass straight through to inst.mainUI, so they fail if
        // used before CreateMainUI.
        get { return inst.mainUI.menuActive; }
        set { inst.mainUI.menuActive = value; }
    }

    /// <summary>
    /// ゲーム内メニュー表示フラグ
    /// </summary>
    public static bool mainMenuActive {
        get { return inst.mainUI.mainMenuActive; }
        set { inst.mainUI.mainMenuActive = value; }
    }

    /// <summary>
    /// スキルショートカットバー表示フラグ
    /// </summary>
    public static bool shortcutActive {
        get { return inst.mainUI.skillActive; }
        set { inst.mainUI.skillActive = value; }
    }

    /// <summary>
    /// キャラクターステータスパネル表示フラグ
    /// </summary>
    public static bool stickActive {
        get { return inst.mainUI.stickActive; }
        set { inst.mainUI.stickActive = value; }
    }

    /// <summary>
    /// 画面下部中央のボタンパネル表示フラグ
    /// </summary>
    public static bool touchScreenActive {
        get { return inst.mainUI.touchScreenActive; }
        set { inst.mainUI.touchScreenActive = value; }
    }

    /// <summary>
    /// チャット欄表示フラグ
    /// </summary>
    public static bool chatActive {
        get { return inst.mainUI.chatActive; }
        set { inst.mainUI.chatActive = value; }
    }

    /// <summary>
    /// Portrait欄表示フラグ
    /// </summary>
    public static bool portraitEnable {
        get { return inst.mainUI.portraitEnable; }
        set { inst.mainUI.portraitEnable = value; }
    }

    /// <summary>
    /// PVP欄表示フラグ
    /// </summary>
    public static bool pvpPanelActive {
        get { return inst.mainUI.pvpPanelActive; }
        set { inst.mainUI.pvpPanelActive = value; }
    }

    /// <summary>
    /// ExitButtonが表示しているかのフラグ
    /// </summary>
    public static bool existExitButton {
        // Read-only: only CreateExitButton and DestroyExitButton change it.
        get { return inst.mainUI.exitButtonExist; }
    }

    /// <summary>
    /// ショートをメインUI側で生成するかのフラグ
    /// </summary>
    public bool isShortcutRegist { get; set; }


    /// <summary>
    /// ExitButtonを生成し、ボタン効果を付与する。
    /// </summary>
    /// <param name="clickAction">ボタンを押した時に停止したい処理があれば渡す。</param>
    /// <param name="dispText">ExitButtonの文言指定（UnityでExitButtonを美グラしている場合、この列は利用しない）</param>
    public static void CreateExitButton(UnityAction clickAction = null, string dispText = null)
    {
        // Clicks do nothing while the player is dead.
        Action DoAction = () => {
            if (!PlayerController.inst.IsDead)
            {
                if (clickAction != null)
                {
                    clickAction();
                }
            }
        };

        // The lambda above captures the variable clickAction, not its value, so this default of
        // CommonApi.ExitRoomStart is what DoAction calls when no action was passed.
        if (clickAction == null)
        {
            clickAction = CommonApi.ExitRoomStart;
        }

        if (string.IsNullOrEmpty(dispText))
        {
            dispText = StringTable.GetStringTable(StringTable.TableData.LiveEscapeButton);
        }

        // The button text falls back to the string table entry when dispText is null or empty.
        inst.mainUI.CreateExitButton(dispText, () => { DoAction(); });
    }

    /// <summary>
    /// ExitButtonを消す
    /// </summary>
    public static void DestroyExitButton() {
        inst.mainUI.DestroyExitButton();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    void Awake() {
        // The manager survives scene loads, so inst and the objects built below stay valid across
        // scenes.
        DontDestroyOnLoad(this);

        inst = this;
        uiDeleteIgnoreList = new HashSet<string>();
        // Names added here are the CommonUICanvas children that AllUIDelete leaves in place.
        uiDeleteIgnoreList.Add(BackGroundVisionLoader.PrefabName);
        // The collect book menu wakes only after this (its Awake hides the main UI through inst).
        if (CollectBookMenuManager.Inst != null) uiDeleteIgnoreList.Add(CollectBookMenuManager.Inst.gameObject.name);
        uiDeleteIgnoreList.Add(TouchManager.PrefabName);
        // The component is added to this same object, so it lives and persists with the manager.
        touchManager = gameObject.AddComponent<TouchManager>();
        anchores = NGUIAnchores.Create(transform);
        tapEffect = TapEffect.Create();
    }

    ///毎フレームの処理
    void Update() {
        TapManager.OnUpdate();

        // Pad input is checked only during valid gameplay and while the main UI flag is on.
        if (!SceneManager.invalidGamePlay && MainUIVisible)
        {
            PadInputCheck();
        }

        //UIのタッチエフェクト
        if (!tapEffect.effectActive && TouchManager.GetTouchBegan(out tapPos))
        {
            // A new tap starts an effect only when the previous one has finished; tapPos is filled
            // by GetTouchBegan.
            tapEffect.Emit(tapPos);
        }
    }

    /// <summary>
    /// ボタンのアトラス
    /// アッセトバンドルより読み込む
    /// </summary>
    public static IEnumerator SetupRenewalResource(Action<string> errorDest)
    {
        // Languages not listed in the switch leave the name null, and it is passed to the loader
        // as it is.
        string loadResourceName = null;

        switch (StringTable.languageType)
        {
            case LanguageType.English:
                loadResourceName = "MainUICanvas/Atlas/atlas_renewal_en";
                break;

            case LanguageType.French:
                loadResourceName = "MainUICanvas/Atlas/atlas_renewal_fr";
                break;


            case LanguageType.Korean:
                loadResourceName = "MainUICanvas/Atlas/atlas_org_english";
                break;
            case LanguageType.Chinese:
                loadResourceName = "MainUICanvas/Atlas/atlas_org_english";
                break;

            case LanguageType.TraditionalChinese:
                loadResourceName = "MainUICanvas/Atlas/atlas_org_english";
                break;
            case LanguageType.German:
                loadResourceName = "MainUICanvas/Atlas/atlas_org_english";
                break;
            case LanguageType.Indonesian:
                loadResourceName = "MainUICanvas/Atlas/atlas_org_english";
                break;
            case LanguageType.Italian:
                loadResourceName = "MainUICanvas/Atlas/atlas_org_english";
                break;
            case LanguageType.Portuguese:
                loadResourceName = "MainUICanvas/Atlas/atlas_org_english";
                break;
            case LanguageType.Spanish:
                loadResourceName = "MainUICanvas/Atlas/atlas_org_english";
                break;
            case LanguageType.Turkish:
                loadResourceName = "MainUICanvas/Atlas/atlas_org_english";
                break;
            default:
                break;
        }

        UIAtlas atlas = null;
        // The coroutine waits for the loader. On an error, errorDest receives the message and
        // atlas stays null, which is still handed to SetRenewalButtonAtlas.
        yield return AssetBundleManager.LoadResourceStart((arg1, arg2) =>
        {
            if (!string.IsNullOrEmpty(arg1))
            {
                errorDest(arg1);
                return;
            }

            atlas = ((GameObject)arg2).GetComponent<UIAtlas>();
        }, loadResourceName);

        AtlasResources.inst.SetRenewalButtonAtlas(atlas);
    }

    /// <summary>
    /// パッドの入力監視を行う
    /// </summary>

    public void PadInputCheck()
    {
        // The menu button toggles focus: with nothing selected it focuses the first main UI
        // object, otherwise it clears the selection.
        if (PadInput.GetMenuButton())
        {
            VisibleFocus(!EventSystem.current.currentSelectedGameObject);
        }
    }

    /// <summary>
    /// Focus表示、非表示
    /// </summary>
    /// <param name="isVisible"></param>
    public void VisibleFocus(bool isVisible)
    {
        // Focus and pad control are kept opposite: selecting a UI object turns off
        // controlPadEnable, and clearing the selection turns it back on.
        EventSystem.current.SetSelectedGameObject(isVisible ? mainUI.GetFirstFocusObject() : null);
        mainUI.controlPadEnable = !isVisible;
    }

    /// <summary>
    /// タッチ時のアトラス 他でも使うのでプロパティにした
    /// </summary>
    public static UIAtlas touchAtlas { get { return _touchAtlas != null ? _touchAtlas : (_touchAtlas = CreateTouchEffectAtlas()); } }

    /// <summary>
    /// Builds a hidden, persistent atlas that shares main_atlas1's texture and holds one sprite,
    /// "touch_effect". touchAtlas creates it once on first use and caches it in _touchAtlas.
    /// </summary>
    public static UIAtlas CreateTouchEffectAtlas()
    {
        Shader shader = Shader.Find("Unlit/Transparent Colored");
        Material mat = new Material(shader);
        mat.mainTexture = AtlasResources.inst.main_atlas1.texture;

        const string TOUCH_EFF_SPRITE_NAME = "touch_effect";

        UIAtlas.Sprite sprite = new UIAtlas.Sprite();
        sprite.name = TOUCH_EFF_SPRITE_NAME;

        List<UIAtlas.Sprite> list = new List<UIAtlas.Sprite>();
        // The default rect is 322 to 450 by 314 to 442 in pixels, a 128 by 128 area, with the
        // inner rect equal to it, so nothing is sliced.
        sprite.outer.xMin = 322;
        sprite.outer.xMax = 450;
        sprite.outer.yMin = 314;
        sprite.outer.yMax = 442;

        sprite.inner.xMin = 322;
        sprite.inner.xMax = 450;
        sprite.inner.yMin = 314;
        sprite.inner.yMax = 442;

        list.Add(sprite);

        GameObject go = new GameObject();

        const string TOUCH_EFF_ATLAS_NAME = "TouchEffAtlas";

        UIAtlas uiAtlas = go.AddComponent<UIAtlas>();
        go.name = TOUCH_EFF_ATLAS_NAME;
        uiAtlas.coordinates = UIAtlas.Coordinates.Pixels;

        // If main_atlas1 has its own touch_effect sprite, its rects and coordinate mode replace
        // the defaults above.
        UIAtlas.Sprite spr = AtlasResources.inst.main_atlas1.GetSprite(TOUCH_EFF_SPRITE_NAME);
        if (spr != null) {
            uiAtlas.coordinates = AtlasResources.inst.main_atlas1.coordinates;

            sprite.outer = spr.outer;
            sprite.inner = spr.inner;
        }

        uiAtlas.spriteMaterial = mat;
        uiAtlas.spriteList = list;

        // The atlas object is kept across scene loads and left inactive, so it acts only as a data
        // holder.
        DontDestroyOnLoad(uiAtlas);

        uiAtlas.gameObject.SetActive(false);

        return uiAtlas;
    }


    /// <summary>
    /// 管理UIのデリート
    /// ゲーム起動時にDontDestroyのついているUIを全削除する。
    /// 最終的に消せないモノは無視させる
    /// </summary>

    public void AllUIDelete()
    {
        // This needs an active object named CommonUICanvas, or .transform throws.
        Transform trans = GameObject.Find("CommonUICanvas").transform;

        // Destroy takes effect only at the end of the frame, so childCount and the indexes stay
        // stable during this loop.
        for (int i = 0; i < trans.childCount; ++i)
        {
            Transform obj = trans.GetChild(i);
            if (!uiDeleteIgnoreList.Contains(obj.name))
            {
                // Deactivating first hides the child at once, since the destroy itself is delayed.
                obj.gameObject.SetActive(false);
                Destroy(obj.gameObject);
            }
        }

        // 一括削除の対象として登録した UI も消す.
        CommonApiBase.DeleteAllUIObject();

        CanvasManager.instance.Reset();

        mainUI.DestroyPvpPanel();

        // The exit button is kept when there is no current field, on non-rule maps, and in room
        // edit.
        if (SceneManager.currentField != null && !SceneManager.currentField.is_non_rule_map && !SceneManager.inst.isRoomEdit)
        {
            mainUI.DestroyExitButton();
        }

        // Only the current window manager component is destroyed, not its GameObject.
        if (GameSystem.inst.nowWindowManager != null)
        {
            Destroy(GameSystem.inst.nowWindowManager);
        }

        OverlayUiPanelControl.Reset();

        FriendManager.m_inst.AllDelete();

        if(CollectBookMenuManager.Inst != null)
        {
            CollectBookMenuManager.Inst.Close();
        }
    }

    /// <summary>
    /// The main UI has to exist before portraitEnable and MainUIVisible are set, because both go
    /// through mainUI. Setting MainUIVisible here leaves the new UI hidden.
    /// </summary>
    public void CreateMainUI() {
        mainUI = MainUI.Create();
        mainUI.RegistEvent();

        overheadRoot = OverheadPanel.OverheadPanelRoot.Create();

        portraitEnable = false;

        MainUIVisible = false;
    }

    #region ## タッチ時のエフェクト ##
    /// <summary>
    /// Written by TouchManager.GetTouchBegan in Update and passed to the tap effect.
    /// </summary>
    Vector2 tapPos;
    #endregion


    #region ## Atlas ##
    /// <summary>
    /// タッチ時のアトラス
    /// </summary>
    private const string TOUCH_EFF_SPRITE_NAME = "touch_effect";
    private const string TOUCH_EFF_ATLAS_NAME = "TouchEffAtlas";
    /// <summary>
    /// Backing cache for touchAtlas; null until the first read.
    /// </summary>
    private static UIAtlas _touchAtlas;
    #endregion
}
