/*
 * Keeps a UI marker over a world object, showing a text label and a blinking arrow above it. Awake
 * sets the target to the portal that leads to field 20101. Each Update projects the target into UI
 * coordinates and flips the arrow's visibility about once per second. The label and arrow appear
 * only while the target point is in front of the camera and inside the UI root. The static inst
 * refers to the live instance until DestroyObject clears it.
 */
using UnityEngine;

public class GuideArrow : MonoBehaviour
{
    public static GuideArrow inst;

    /// <summary>
    /// Destination field number of the portal the arrow points at.
    /// </summary>
    private const int GUIDE_ARROW_TARGET_NEXT_FIELD_NO = 20101;

    [SerializeField]
    private UISlicedSprite m_TextBack;
    [SerializeField]
    private UILabel m_Text;
    [SerializeField]
    private UISlicedSprite m_TargetArrow;
    private GameObject m_TargetObject;
    private float m_Tall;
    private float m_OnOffCnt;
    private bool m_isArrowDisp;
    /// <summary>
    /// Added after the height offset, this lifts the arrow 4 units above the target's top.
    /// </summary>
    private readonly Vector3 ADJUST_TARGET_ARROW_POS = new Vector3(0f, 4f, 0f);
    /// <summary>
    /// Seconds between arrow on/off toggles.
    /// </summary>
    private readonly float CHANGE_TIME = 1f;

    /// <summary>
    /// ガイド矢印を生成する
    /// </summary>
    public static void Create()
    {
        CommonApiBase.CreateUi(UIManager.AnchorBottomLeft.gameObject, Module.gxm<string>(109596958u), Module.gxo<string>(1253921725u), false);
    }

    /// <summary>
    /// 矢印を表示するターゲットを設定する(Ｚ矢印)
    /// </summary>
    public GameObject TargetObject
    {
        get { return m_TargetObject; }
        set
        {
            //位置を求める項目がどちらで設定されたかを判別して位置を求める
            m_TargetObject = value;
            // Height comes from the controller's fieldPlayer first, then from a FieldPlayer
            // component. If the target has neither, m_Tall keeps its previous value, which is 0
            // right after Awake.
            if (m_TargetObject.GetComponent<FieldPlayerController>() != null)
            {
                FieldPlayerController controller = m_TargetObject.GetComponent<FieldPlayerController>();
                m_Tall = controller.fieldPlayer.tall;
            }
            else
            {
                FieldPlayer player = m_TargetObject.GetComponent<FieldPlayer>();
                if (player != null)
                {
                    m_Tall = player.tall; //tall from FieldPlayer
                }
            }
            CalcTargetArrowPos();
        }
    }

    void Awake()
    {
        inst = this;

        // The arrow is hidden at first but flagged to show. CalcTargetArrowPos turns it on once
        // the target is on screen.
        m_isArrowDisp = true;
        m_TargetArrow.enabled = false;
        m_Tall = 0;
        m_OnOffCnt = 0;

        //テキストを表示する
        m_Text.text = StringTable.GetStringTable(StringTable.TableData.SystemUI18);

        //出口座標取得
        System.Collections.Generic.List<PortalController> print_portalLinkParameter = SceneManager.portalManager.Portal;

        //次のフィールドへ繋がるポータルをターゲットにする
        for (int i = 0; i < print_portalLinkParameter.Count; i++)
        {
            // The loop does not stop at a match, so when several portals lead to the field, the
            // last one wins.
            if (print_portalLinkParameter[i].toFieldNo == GUIDE_ARROW_TARGET_NEXT_FIELD_NO)
            {
                TargetObject = print_portalLinkParameter[i].gameObject;
            }
        }
    }

    void Start()
    {

    }

    void Update()
    {
        // With no target, everything is hidden and the blink timer stays paused.
        if (m_TargetObject == null)
        {
            m_TextBack.enabled = false;
            m_Text.enabled = false;
            m_TargetArrow.enabled = false;
            return;
        }
        //位置を更新
        CalcTargetArrowPos();

        m_OnOffCnt += Time.deltaTime;
        // With deltaTime 0.016, the counter passes 1 after about 63 frames and is reset to 0. The
        // arrow is therefore shown for about 1 s and hidden for about 1 s.
        if (m_OnOffCnt > CHANGE_TIME)
        {
            m_OnOffCnt = 0.0f;
            if (m_isArrowDisp == true)
            {
                m_isArrowDisp = false;
            }
            else
            {
                m_isArrowDisp = true;
            }
        }
    }

    /// <summary>
    /// ターゲットの座標から表示箇所を計算する
    /// </summary>
    private void CalcTargetArrowPos()
    {
        //スクリーン座標に変換
        Vector3 posA = m_TargetObject.transform.position;
        // Example: a target at y 0 with tall 1.5 ends up at world y 5.5 after the adjustment.
        posA.y += m_Tall;               //ターゲットの身長位置にする
        posA += ADJUST_TARGET_ARROW_POS; //座標の微調整
        Vector3 posB = Camera.main.WorldToScreenPoint(posA);

        //取得したスクリーン座標からUIRoot座標に変換
        Vector3 posUi = GameSystemBase.GetPositionOnUIRoot(posB);
        transform.localPosition = posUi; //nguiに反映

        //カメラの前方かつ画面内の場合のみ表示する
        if ((0f < posB.z)
            && (0f <= posUi.y) && (posUi.y < GameSystemBase.UIRootHeight)
            && (0f <= posUi.x) && (posUi.x < GameSystemBase.UIRootWidth))
        {
            m_TextBack.enabled = true;
            m_Text.enabled = true;
            m_TargetArrow.enabled = m_isArrowDisp;
        }
        else
        {
            m_Text.enabled = false;
            m_TextBack.enabled = false;
            m_TargetArrow.enabled = false;
        }
    }

    /// <summary>
    /// 削除用
    /// </summary>
    public void DestroyObject()
    {
        // Clearing the static reference stops later callers from reaching a destroyed instance
        // through inst.
        inst = null;
        Destroy(gameObject);
    }
}
