/*
 * Runs the character creation screen: Awake resets the selection and spawns the rotatable model
 * set, and the Start coroutine then builds the background map, the main window and the default
 * avatar in that order. After placing the camera and fading in, it shows a one-time message before
 * enabling rotation and the back key. UpdateAvatar turns selection indices into ids and fixed
 * equipment into an AvatarDisplay and applies it to the model. Each frame, Update rotates the
 * avatar from touch, keys or stick, and lerps the camera between two fixed positions when
 * StartZoomIn or StartZoomOut asks for a move.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Torrelix.Context;

/// <summary>
///   キャラムーバー呼び出しの際に起動するウインドウのスクリプト
/// </summary>
public class CharacterCreateWindowManager : MonoBehaviour
{
    // ズームにかかる時間(秒)
    private const float CAMERA_MOVE_TIME = 0.3f;

    /// <summary>
    /// Current selection, reset in Awake so any inspector values are overwritten; the window passes
    /// it, or a copy, to UpdateAvatar.
    /// </summary>
    [SerializeField]
    public CharacterSetting m_CharaSetting;
    private GameObject m_CCMainObj;
    private CharacterCreateMainWindow m_CCMainCom;
    private GameObject m_ModelSet;
    private GameObject m_CharacterModel;
    private GameObject m_Camera;
    /// <summary>
    /// Set by StartMoveCamera together with m_EndLerpCameraPos; Update lerps between the two.
    /// </summary>
    public Vector3 m_StartLerpCameraPos;
    private Vector3 m_EndLerpCameraPos;
    /// <summary>
    /// Start places the camera here and zoom-in always lerps from here, so the first zoom starts
    /// without a jump.
    /// </summary>
    private readonly Vector3 START_CAMERA_POS = new Vector3(4.5f, 0f, 15f); // カメラのスタートポジション変数
    private readonly Vector3 ZOOM_CAMERA_POS = new Vector3(4f, 0.45f, 13.3f);       // カメラのズーム時のポジション変数

    /// <summary>
    /// Compared with Time.time in Update to get move progress; set only when a move starts.
    /// </summary>
    private float     m_StartTime;      // 計測開始時刻
    private bool      m_isCameraMoving; // カメラが動いているかどうか
    /// <summary>
    /// Flipped only when a move finishes, so it stays at its old value during the lerp.
    /// </summary>
    private bool      m_isZoomIn;       // カメラがズームインしているかどうか
    private bool      m_isRotatable;    // 回転可能かどうか

    public bool IsCameraMoving { get { return m_isCameraMoving; } }
    /// <summary>
    /// True only while AvatarUtil.SetAvatarTask is running inside UpdateAvatar.
    /// </summary>
    public bool IsAvatarUpdating { get; private set; }

    public bool IsRotatable { set { m_isRotatable = value; } }

    // キャラクリ見た目決定用ヘルパーデータ
    public CharacterCreateSelectionData selDat;

    /// <summary>
    /// タッチマネージャ.
    /// </summary>
    private TouchManager m_touchMane;

    /// <summary>
    /// キャラクター変更設定情報
    /// </summary>
    [System.Serializable]
    public struct CharacterSetting
    {
        public string name;
        public int job; // 未使用
        /// <summary>
        /// These cur fields are indices into selDat lists, not item ids; UpdateAvatar converts
        /// them, and face and hair also depend on curGender.
        /// </summary>
        public int curGender;
        public int curFace;
        public int curSkin;
        public int curHairStyle;
        public int curHairColor;
        public int curVoice;
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        m_CharaSetting.name = string.Empty;
        m_CharaSetting.job = 1;
        m_CharaSetting.curGender = 0;
        m_CharaSetting.curFace = 0;
        m_CharaSetting.curSkin = 0;
        m_CharaSetting.curHairStyle = 0;
        m_CharaSetting.curHairColor = 0;
        m_CharaSetting.curVoice = 0;
        // Rotation stays off until Start has shown the first message.
        IsRotatable = false;
        // selDat must be set before UpdateAvatar runs, since every id lookup goes through it.
        selDat = GlobalResources.GLOBAL_RESOURCES.charCreateSelDat;
        // Created in Awake so SettingDefaultChara can find its "CharactorModel" and "Avator"
        // children later in Start.
        m_ModelSet = (GameObject)Instantiate(Resources.Load("Window/CharactorRotator"));

        // ロード前に取っておく
        m_touchMane = CommonUtilBase.FindUnityComponent<TouchManager>();
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    private IEnumerator Start()
    {
        // 最初の案内表示
        yield return NetManager.inst.FirstLoginLog(Torrelix.Context.PlayerPrefsService.ApplicationConfig.FirstLaunchState.TitleDisp);

        // The KPI request is started here but only awaited at the end of Start, so it runs
        // alongside the scene setup.
        var request = CommonApi.KpiCallTask(KpiEventRequest.KpiType.MakingSetup);
        var coroutine = CommonUtilBase.StartCoroutine(request);

        // 城を生成
        LoadBackMap();

        // ウインドウ生成
        CreateWindow();

        // The default avatar is fully built before the camera is placed and the screen fades in.
        yield return StartCoroutine(SettingDefaultChara());

        // カメラ
        m_Camera = GameObject.Find("ChrMarked_A_ST_S");
        // Update's zoom lerp moves this same camera object found above.
        m_Camera.transform.localPosition = START_CAMERA_POS;
        m_Camera.transform.localRotation = Quaternion.Euler(-1.8005f, 183.5898f, -0.4691f);

        yield return UGUI.FadeView.instance.FadeInTask(CAMERA_MOVE_TIME);

        // メッセージ表示
        m_CCMainCom.IsBackKey = false;
        yield return ShowFirstCharacterCreate();

        //カメラの移動を許可
        m_CCMainCom.IsBackKey = true;
        // Touch, key and stick rotation in Update only starts from here.
        IsRotatable = true;

        // Waits for the KPI coroutine started at the top, if it has not already finished.
        yield return coroutine;

        yield return NetManager.inst.FirstLoginLog(Torrelix.Context.PlayerPrefsService.ApplicationConfig.FirstLaunchState.BeginCharMake);
    }

    /// <summary>
    /// Creates the main window, links it back to this manager and gives its left-side controls
    /// focus.
    /// </summary>
    private void CreateWindow()
    {
        m_CCMainObj = CommonApiBase.CreateUi("Window", "Window_CharacterCreateMain");
        m_CCMainCom = m_CCMainObj.GetComponent<CharacterCreateMainWindow>();
        // Only z is forced to 0; x and y stay as the created window had them.
        m_CCMainObj.transform.localPosition = new Vector3(m_CCMainObj.transform.localPosition.x, m_CCMainObj.transform.localPosition.y, 0);
        // Links the window back to this manager before focus is set.
        m_CCMainCom.SetMane(this);
        // フォーカスを合わせる
        SetFocus();
    }

    /// <summary>
    /// Builds the default avatar from m_CharaSetting, hands the model to the window and
    /// recalculates tangents on the body mesh.
    /// </summary>
    private IEnumerator SettingDefaultChara()
    {
        var modelComponent = m_ModelSet.transform.Find("CharactorModel").GetComponent<CharacterSelectPlayer>();
        m_CharacterModel = m_ModelSet.transform.Find("Avator").gameObject;
        yield return UpdateAvatar(modelComponent, m_CharaSetting);
        // Given to the window only after the avatar has finished loading.
        m_CCMainCom.TargetPlayer = modelComponent;

        SkinnedMeshRenderer mesh = m_CharacterModel.transform.Find(GameDefine.Gobj.PLAYER_ROOT).Find(GameDefine.Gobj.PLAYER_BODY).GetComponent<SkinnedMeshRenderer>();

        // Works on sharedMesh, so any other renderer using the same mesh gets the new tangents
        // too.
        TangentSolver.calculateMeshTangents(mesh.sharedMesh);
    }

    /// <summary>
    /// Wraps the window's left-side objects in a focus handler in NORMAL mode, owned by the window
    /// object, and requests focus for it.
    /// </summary>
    private void SetFocus()
    {
        var leftFocusObj = new List<GameObject>();
        leftFocusObj.AddRange(m_CCMainCom.GetLeftFocusObjList());
        var leftFocusAndBackKeyHandler = UIFocusableComponent.CreateAndSetFocus(leftFocusObj.ToArray(),
            UIFocusableComponent.OperationMode.NORMAL, m_CCMainCom.gameObject);
        UIFocusManager.RequestFocus(leftFocusAndBackKeyHandler);
    }

    private IEnumerator ShowFirstCharacterCreate()
    {
        // The flag is set before the window opens, so the message shows only once per device even
        // if it is never closed.
        if (PlayerPrefs.GetInt("CharacterCreateFieldMessageDispFlg", 0) == 0)
        {
            PlayerPrefs.SetInt("CharacterCreateFieldMessageDispFlg", 1);

            var okWindow = CommonApiBase.CreateUi("Window", "Window_OK");
            var ok = okWindow.AddComponent<OKWindow>();
            ok.SetModal();
            ok.SetText(StringTable.GetStringTable(StringTable.TableData.UI_WINDOW_CHARACURI), StringTable.GetStringTable(StringTable.TableData.UI_WINDOW_CHARACURI_MASSAGE));
            ok.SetButtonText(StringTable.GetStringTable(StringTable.TableData.BTN_RE_CONFIRM));

            // Skips one frame before polling; the OK window counts as closed once it deactivates
            // itself.
            yield return null;
            while (okWindow.activeSelf)
            {
                yield return null;
            }

            //  自分自身を破壊する
            DestroyImmediate(okWindow);
        }
    }

    // キャラクタを変更する非同期コルーチン
    public IEnumerator UpdateAvatar(CharacterSelectPlayer tgtPl, CharacterSetting setting)
    {
        // Face and hair ids come from gender plus index, so the same curFace gives different ids
        // for each gender.
        int faceId = selDat.GetFaceIdBySex(setting.curGender, setting.curFace);
        int hairId = selDat.GetHairIdBySex(setting.curGender, setting.curHairStyle);
        // Skin and hair colour indices go straight into selDat lists, so an out-of-range index
        // throws here.
        int bodyColor_id = selDat.playerBodyColorList[setting.curSkin];
        int hairColor_id = selDat.playerHairColorList[setting.curHairColor];

        // Turned off at the end; if the avatar task throws, the label stays visible.
        NowLoadingOnOff(true);
        AvatarDisplay dis = new AvatarDisplay();

        dis.sex_no = setting.curGender; //性別
        dis.face_id_org = faceId;   //顔
        dis.hair_id_org = hairId;   //髪
        dis.body_color_id_org = bodyColor_id; // 肌の色
        dis.hair_color_id_org = hairColor_id; // 髪の色

        GlobalResources g = GlobalResources.GLOBAL_RESOURCES;
        // An id missing from the colour list falls back to entry 0 instead of failing.
        int selectedIdx = g.charaSkinColorList.FindIndex(obj => obj.id == bodyColor_id);
        var skinColor = g.charaSkinColorList[(selectedIdx >= 0) ? selectedIdx : 0].color;
        selectedIdx = g.charaHairColorList.FindIndex(obj => obj.id == hairColor_id);
        var hairColor = g.charaHairColorList[(selectedIdx >= 0) ? selectedIdx : 0].color;

        dis.body_color = skinColor;
        dis.hair_color = hairColor;

        //装備を解除
        dis.acce1_id_org = 0;
        // All slots are cleared so only the fixed charaCreateEquips list below sets equipment.
        dis.tops_id_org = 0;
        dis.head_id_org = 0;
        dis.bottoms_id_org = 0;
        dis.leftweapon_id_org = 0;
        dis.rightweapon_id_org = 0;
        dis.acce2_id_org = 0;

        // Ids of 0 and ids not found in itemData are skipped; later items can overwrite slots set
        // earlier.
        foreach (var eqp in GlobalResources.GLOBAL_RESOURCES.charaCreateEquips)
        {
            int subKind = 0;

            if (eqp == 0)
            {
                // 0は無視する
                continue;
            }

            ItemElement testEl = GlobalResources.GLOBAL_RESOURCES.itemData.find(eqp);
            if (testEl == null)
            {
                continue;
            }

            switch (testEl.itemKind)
            {
                // Kinds 2 and 6: the first goes to the right hand, every later one to the left;
                // with A, B, C the right hand holds A and the left holds C.
                case 2: //武器
                case 6:
                    if (dis.rightweapon_id_org == 0)
                    {
                        dis.rightweapon_id_org = testEl.itemNo;
                    }
                    else
                    {
                        dis.leftweapon_id_org = testEl.itemNo;
                    }
                    continue;
                // Kind 3 fills head, tops, bottoms, or the left hand for subkind 52; other
                // subkinds are ignored.
                case 3: //防具
                    subKind = testEl.itemsubKind;
                    switch (subKind)
                    {
                        case 1: //頭
                            dis.head_id_org = testEl.itemNo;
                            break;
                        case 2: //上半身
                            dis.tops_id_org = testEl.itemNo;
                            break;
                        case 3: //下半身
                            dis.bottoms_id_org = testEl.itemNo;
                            break;
                        case 52:
                            dis.leftweapon_id_org = testEl.itemNo;
                            break;
                    }
                    continue;
                // Kind 7 maps like kind 3, plus subkind 4 filling acce1 and then acce2, and
                // composite armor of other subkinds filling tops.
                case 7:
                    subKind = testEl.itemsubKind;
                    switch (subKind)
                    {
                        case 1: //頭
                            dis.head_id_org = testEl.itemNo;
                            break;
                        case 2: //上半身
                            dis.tops_id_org = testEl.itemNo;
                            break;
                        case 3: //下半身
                            dis.bottoms_id_org = testEl.itemNo;
                            break;
                        case 4: //足
                            // The first subkind 4 item goes to acce1, later ones overwrite acce2.
                            if (dis.acce1_id_org != 0)
                            {
                                dis.acce2_id_org = testEl.itemNo;
                            }
                            else
                            {
                                dis.acce1_id_org = testEl.itemNo;
                            }
                            break;
                        case 52:
                            dis.leftweapon_id_org = testEl.itemNo;
                            break;
                        default:
                            if (testEl.isCompositeArmor) // 複合防具の場合
                            {
                                dis.tops_id_org = testEl.itemNo;
                            }
                            break;
                    }
                    continue;
            }
        }

        // Called only after every id field is filled.
        dis.SetFromIds();

        IsAvatarUpdating = true;

        yield return CommonUtilBase.StartCoroutine(AvatarUtil.SetAvatarTask(tgtPl, dis, AvatarUtilBase.GraphicsQualityType.high));

        // Changes the model's sheathe state once the new look has been applied.
        tgtPl.ChangeSheatheState();
        IsAvatarUpdating = false;

        NowLoadingOnOff(false);
    }
    /// <summary>
    /// 広げる
    /// </summary>
    public bool StartZoomIn()
    {
        // Refused while already zoomed in or mid-move; the caller gets false and nothing changes.
        if (!m_isZoomIn && !m_isCameraMoving)
        {
            StartMoveCamera(START_CAMERA_POS, ZOOM_CAMERA_POS);
            return true;
        }
        return false;
    }
    /// <summary>
    /// 狭める
    /// </summary>
    public bool StartZoomOut()
    {
        // The mirror of StartZoomIn: allowed only when zoomed in and not moving.
        if (m_isZoomIn && !m_isCameraMoving)
        {
            StartMoveCamera(ZOOM_CAMERA_POS, START_CAMERA_POS);
            return true;
        }
        return false;
    }
    /// <summary>
    ///   カメラの移動準備メソッド
    /// </summary>
    private void StartMoveCamera(Vector3 startPos, Vector3 endPos)
    {
        // Time.time is used here and in Update, so the move follows scaled time.
        m_StartTime = Time.time;
        m_StartLerpCameraPos = startPos;
        m_EndLerpCameraPos = endPos;
        m_isCameraMoving = true;
    }

    void Update()
    {
        float angle = 0;
        int angleLeftOrRight = 0;
        float tt;

        if (m_isRotatable == true && m_CharacterModel != null)
        {
            //タッチ入力用
            angle = 360f * m_touchMane.deltaMousePos.x / Screen.width;
            m_CharacterModel.transform.Rotate(Vector3.up, -angle);

            if (Input.GetKey(KeyCode.K) || PadController.inst.isDown(ControllerAnalogSticks.LStickLeft))
            {
                angleLeftOrRight = -1;
            }
            // Checked after the left input, so right wins when both are held.
            if (Input.GetKey(KeyCode.L) || PadController.inst.isDown(ControllerAnalogSticks.LStickRight))
            {
                angleLeftOrRight = 1;
            }

            // Turns at 180 degrees per second, in the opposite sign to the input direction.
            if (angleLeftOrRight == 1) m_CharacterModel.transform.Rotate(Vector3.up, -180f * Time.deltaTime);
            if (angleLeftOrRight == -1) m_CharacterModel.transform.Rotate(Vector3.up, 180f * Time.deltaTime);
        }

        //カメラ移動
        if (m_isCameraMoving == true)
        {
            // Progress from 0 to 1 over CAMERA_MOVE_TIME: 0.15 s after the start gives 0.5,
            // halfway.
            tt = (Time.time - m_StartTime) / CAMERA_MOVE_TIME;

            if (tt <= 1)
            {
                m_Camera.transform.localPosition = (Vector3.Lerp(m_StartLerpCameraPos, m_EndLerpCameraPos, tt));
            }
            else
            {
                // The last frame snaps exactly to the end, because tt rarely lands on 1.
                m_Camera.transform.localPosition = m_EndLerpCameraPos;
                m_isCameraMoving = false;
                m_isZoomIn = !m_isZoomIn;
            }
        }
    }
    /// <summary>
    /// キャラセレクトにシーンを切り替え
    /// </summary>
    /// <returns>The select.</returns>
    public IEnumerator ChangeCharaSelect()
    {
        // Fades out first so the scene switch is hidden.
        yield return UGUI.FadeView.instance.FadeOutTask(CAMERA_MOVE_TIME);
        UnityEngine.SceneManagement.SceneManager.LoadScene("CharacterSelect");
    }

    /// <summary>
    /// Same fade-out as ChangeCharaSelect, then loads the GameStart scene.
    /// </summary>
    public IEnumerator ChangeTitle()
    {
        yield return UGUI.FadeView.instance.FadeOutTask(CAMERA_MOVE_TIME);
        UnityEngine.SceneManagement.SceneManager.LoadScene("GameStart");
    }


    /// <summary>
    /// NowLoading表示のオンオフを切り替え
    /// </summary>
    /// <param name="in_IsSwitch">If set to <c>true</c> in_ is switch.</param>
    public void NowLoadingOnOff(bool in_IsSwitch)
    {
        // Uses the window's label, so it depends on CreateWindow having run first.
        CommonUtilBase.SetActiveRecursively(m_CCMainCom.m_NowLoadingLabel, in_IsSwitch);
    }

    /// <summary>
    /// 表示を消す
    /// </summary>
    public void Close()
    {
        // ウインドウを削除する
        Destroy(m_CCMainObj);

        // 自分自身を削除する
        Destroy(gameObject);
    }

    /// <summary>
    /// 城を生成
    /// </summary>
    private void LoadBackMap()
    {
        // 城　Instantiate
        Instantiate(Resources.Load("BackMap/Roadmap_Samsy"));

        // UI以外を表示
        Camera cameraUGUI = Camera.main;
        // Clears every UI layer from the main camera's mask so it renders only the world.
        cameraUGUI.cullingMask &= ~(1 << TorrelixLayerMask.inst.UGUI | 1 << TorrelixLayerMask.inst.UI | 1 << TorrelixLayerMask.inst.WORK | 1 << TorrelixLayerMask.inst.FULLSCREEN_UI | 1 << TorrelixLayerMask.inst.OVERLAY_UI);
        // The main camera's AudioListener is disabled.
        cameraUGUI.GetComponent<AudioListener>().enabled = false;
        PlayerController.inst.SetLightDirection();
    }
}
