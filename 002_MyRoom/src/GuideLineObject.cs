/*
 * Draws a guide line from the player to a target as a 15-vertex Hermite arch on a LineRenderer,
 * plus an optional marker effect at the target and an arrow effect that travels along the arch.
 * Init runs first: it clears previous effects, resolves the target through GetFieldPosition
 * (directly in the current field, or through GuidelineUtils.FindPath from another field) and
 * stores the element. Init also starts coroutines that load the marker and arrow prefabs. Update
 * then rebuilds the curve every frame from the player's position and fades the line and arrow as
 * the player gets close. Storing m_guideLineEle is the switch that enables drawing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuideLineObject : MonoBehaviour
{
    // 頂点の数
    private const int VERTEXCOUNT_MAX = 15;
    // 透明になりはじめるプレイヤー距離
    private const float ALPHA_START_LENGTH = 20.0f;
    // 透明度が最低値になるプレイヤー距離
    private const float ALPHA_END_LENGTH = 5.0f;
    // 線の不透明度のマックス値
    private const float LINE_ALPHA_MAX = 0.45f;
    // 矢印の不透明度のマックス値
    private const float ARROW_ALPHA_MAX = 1.0f;
    // 矢印の最大不透明度になる開始地点
    private const float ARROW_FADE_START = 0.3f;
    // 矢印の不透明度が0になる最後の地点
    private const float ARROW_FADE_END = 0.5f;
    // プレイヤーの遠近によって変化させる線の不透明度の変化率
    private const float LINE_ALPHA_RATE = (LINE_ALPHA_MAX / (ALPHA_START_LENGTH - ALPHA_END_LENGTH));
    // プレイヤーの遠近によって変化させる矢印の不透明度の変化率
    private const float ARROW_ALPHA_RATE = (ARROW_ALPHA_MAX / (ALPHA_START_LENGTH - ALPHA_END_LENGTH));
    // 矢印の不透明率を計算する
    private const float ARROW_FADE_RATE = -5.0000005f;
    /// <summary>
    /// Together with ARROW_FADE_RATE this maps arrowCurrent to arrow opacity: 0.3 * -5 + 2.5 = 1
    /// and 0.5 * -5 + 2.5 = 0, so after clamping the arrow is fully opaque up to ARROW_FADE_START
    /// and gone at ARROW_FADE_END.
    /// </summary>
    private const float ARROW_FADE_OFFSET = 2.5000002f;
    // 目標位置を上に伸ばす距離
    private const float LINE_HEIGHT = 10.0f;
    // エルミート曲線計算用
    private const float LINE_COEFFICIENT = 0.6f;

    /// <summary>
    /// Curve control points, rebuilt each Update and shared by the line vertices and the arrow
    /// placement.
    /// </summary>
    private HermiteInfo vec;

    /// <summary>
    /// Null until Init fully resolves a target; Update and SetActive treat null as nothing to draw.
    /// </summary>
    private GuideLineElement m_guideLineEle = null;

    private GameObject arrowObject { get; set; } // 矢印のゲームオブジェクト
    /// <summary>
    /// Each LoadArrowEffect run increments this before waiting. A run whose id no longer matches
    /// after the wait drops its result, so only the newest request attaches an arrow.
    /// </summary>
    private int m_arrowLoadId = 0;               // 最新の矢印読み込みの識別番号
    private float arrowStartSpeed { get { return _arrowStartSpeed; } }
    private float arrowEndSpeed { get { return _arrowEndSpeed; } }
    private float arrowEnd { get { return _arrowEnd; } }
    [SerializeField] private float _arrowStartSpeed = 0.5f;// 矢印円の外周が動く最高速度
    [SerializeField] private float _arrowEndSpeed = 0.2f;  // 矢印円の外周が動く最低速度
    [SerializeField] private float _arrowEnd = 0.5f;       // 矢印円の最低速度に切り替わる地点
    /// <summary>
    /// Curve parameter t of the arrow. It advances in Update and wraps to 0 past arrowEnd, so with
    /// the default 0.5 the arrow only covers the first half of the arch.
    /// </summary>
    private float arrowCurrent { get; set; }               // 矢印円の外周が動く現在の位置
    private Renderer arrowRenderer { get; set; }           // 矢印の透明度を操作するためのレンダラー


    [SerializeField] UnityEngine.LineRenderer m_lineRenderer;// 線を表示するコンポーネント
    [SerializeField] Transform m_startTrans;                 // 起点.プレイヤーを格納
    [SerializeField] Vector3 m_targetPos;                    // 目標座標
    GameObject m_makerObj;

    // ガイドラインの描画を許可している間はtrue
    private bool m_isPermitDraw = true;
    /// <summary>
    /// The flag is stored before SetActive runs because SetActive combines the requested state with
    /// it.
    /// </summary>
    public bool IsPermitDraw
    {
        set
        {
            m_isPermitDraw = value;
            SetActive(value);
        }
    }

    /// <summary>
    /// 矢印とガイドライン処理の表示・非表示
    /// </summary>
    public void SetActive(bool enable)
    {
        // Without a resolved element the object is hidden even when enable is true.
        if (m_guideLineEle != null)
        {
            gameObject.SetActive(enable && m_isPermitDraw);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// ターゲットとなるオブジェクトのFieldNoを返す
    /// </summary>
    /// <returns>ターゲットオブジェクトのFieldNo</returns>
    private bool GetFieldPosition(GuideLineElement ele, out int targetFieldNo, out Vector3? targetPosition)
    {
        // Returns true when the target was resolved, but the position can still be null: field
        // targets never set it, and portals may not find their entrance. fixTarget leaves the
        // field number at 0.
        targetFieldNo = 0;
        targetPosition = null;

        if (ele == null)
        {
            return false;
        }

        switch (ele.targetInfo.type)
        {
            case GuideLineElement.TargetType.NPC: { // NPC
                    var targetNPCEle = GlobalResources.GLOBAL_RESOURCES.npcData.find(ele.targetInfo.id);
                    if (targetNPCEle != null)
                    {
                        targetFieldNo = targetNPCEle.fieldNo;
                        targetPosition = targetNPCEle.position;

                        return true;
                    }
                }
                break;
            case GuideLineElement.TargetType.npcshopid: // NPCショップ
                {
                    var targetNPCEle = GuidelineUtils.GetNearestNPCByShopNo(ele.targetInfo.id, (NPCType)ele.targetInfo.npcType, false);
                    if (targetNPCEle != null)
                    {
                        targetFieldNo = targetNPCEle.fieldNo;
                        targetPosition = targetNPCEle.position;

                        return true;
                    }
                }
                break;
            case GuideLineElement.TargetType.PortalId: { // ポータル
                    var targetPortalEle = GlobalResources.GLOBAL_RESOURCES.fieldPortalData.FindFromPortalId(ele.targetInfo.id);
                    if (targetPortalEle != null)
                    {
                        targetFieldNo = targetPortalEle.to_field_no;

                        // A negative spawn number means the portal's own to_position is used.
                        // Otherwise the entrance is looked up, and if no entrance is found the
                        // position stays null while the method still returns true.
                        if (targetPortalEle.to_spwan_no >= 0)
                        {
                            var entranceEle = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(targetPortalEle.to_field_no, (byte)targetPortalEle.to_spwan_no);
                            if (entranceEle != null)
                            {
                                var position = new Vector3(entranceEle.position_x, entranceEle.position_y, entranceEle.position_z);
                                targetPosition = position;
                            }
                        }
                        else
                        {
                            targetPosition = targetPortalEle.to_position;
                        }

                        return true;
                    }
                }
                break;
            case GuideLineElement.TargetType.gotoHome: // 自宅へ
                var no = ele.targetInfo.id;
                // Id 0 falls back to the first entry of showFieldsNo, which throws if that
                // collection is empty.
                if (no == 0)
                {
                    no = ele.showFieldsNo[0];
                }
                var fieldEle = GlobalResources.GLOBAL_RESOURCES.fieldData.find(no);
                if (fieldEle != null)
                {
                    targetFieldNo = fieldEle.field_no;
                    targetPosition = null;

                    return true;
                }
                break;
            case GuideLineElement.TargetType.FieldNo: // 指定フィールド
                var targetEle = GlobalResources.GLOBAL_RESOURCES.fieldData.find(ele.targetInfo.id);
                if (targetEle != null)
                {
                    targetFieldNo = targetEle.field_no;
                    targetPosition = null;
                    return true;
                }
                break;
            case GuideLineElement.TargetType.fixTarget: // 指定位置
                targetPosition = ele.targetInfo.pos;
                return true;
        }

        return false;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(GuideLineElement ele, bool isDraw)
    {
        // Reset runs first so earlier arrow and marker objects are destroyed and the element is
        // cleared. Every early return below therefore leaves m_guideLineEle null, which makes
        // Update draw nothing.
        Reset();
        m_isPermitDraw = isDraw;

        if (SceneManager.currentField == null)
        {
            return;
        }

        // 目標のフィールド取得 
        int targetFieldNo;
        Vector3? targetPosition;
        if (!GetFieldPosition(ele, out targetFieldNo, out targetPosition))
        {
            return;
        }

        // 同一Fieldなら目標座標へ直接線を引く
        if (SceneManager.currentField.field_no == targetFieldNo)
        {
            // A same-field target with no position, such as a field target, has nowhere to point,
            // so nothing is drawn.
            if (!targetPosition.HasValue)
            {
                return;
            }

            // 目標座標
            m_targetPos = targetPosition.Value;
        }
        else
        {
            // ガイドラインの描画経路
            List<GuidelineUtils.TargetFieldPosition> positionList;

            // Routing goes straight to the target when transport is not allowed or the field is
            // walkable, and otherwise to the home portal NPC. A negative FindPath result means no
            // route; on success the line ends at the TargetPosition of the list's first entry.
            if (!ele.via_transport || GuidelineUtils.isWalkableDistance(targetFieldNo))
            {
                positionList = new List<GuidelineUtils.TargetFieldPosition>();

                // ガイド対象と最短距離の経路を取得
                if (GuidelineUtils.FindPath(SceneManager.currentField.field_no, PlayerController.inst.transform.position, targetFieldNo, targetPosition, ref positionList) < 0.0f)
                {
                    return;
                }
            }
            else
            {
                // 自宅
                var homeNPCEle = GlobalResources.GLOBAL_RESOURCES.npcData.findByFieldAndNpcType(NetManager.inst.homeFieldNo, 0, NPCType.home_portal);
                if (homeNPCEle == null)
                {
                    return;
                }

                positionList = new List<GuidelineUtils.TargetFieldPosition>();

                // ガイド対象と最短距離の経路を取得
                if (GuidelineUtils.FindPath(SceneManager.currentField.field_no, PlayerController.inst.transform.position, homeNPCEle.fieldNo, homeNPCEle.position, ref positionList) < 0.0f)
                {
                    return;
                }
            }

            // 目標座標
            m_targetPos = positionList[0].TargetPosition.Value;
        }

        // The element is stored only after the target position is settled; from here on Update
        // draws every frame.
        m_guideLineEle = ele;

        // 起点.プレイヤーを格納
        m_startTrans = PlayerController.inst.transform;

        // まずは設定文の要素数分Lineを設置します
        m_lineRenderer.SetVertexCount(VERTEXCOUNT_MAX);
        // 始点の太さ0.1、終点の太さ0.3にします
        m_lineRenderer.SetWidth(0.1f, ARROW_FADE_START);

        // 線と矢印の色を同期させる
        var lineColor = ele.lineColor;
        // This is only the starting alpha; Update overwrites it each frame from the player's
        // distance.
        lineColor.a = LINE_ALPHA_MAX;
        m_lineRenderer.SetColors(lineColor, lineColor);

        if (!string.IsNullOrEmpty(ele.makerEffectName))
        {
            // The marker is placed at m_targetPos as a local position under this object's
            // transform.
            CommonUtilBase.StartCoroutine(LoadMakerEffect(ele.makerEffectName, m_targetPos));
        }

        // 矢印を表示
        CommonUtilBase.StartCoroutine(LoadArrowEffect());
    }


    /// <summary>
    /// プレハブからオブジェクトを読み込みを開始
    /// </summary>
    private IEnumerator LoadMakerEffect(string effectName, Vector3 pos)
    {
        var e_ele = GlobalResources.GLOBAL_RESOURCES.effectData.find(effectName);
        if (e_ele != null)
        {
            yield return EffectManager.inst.LoadResidentEffectPrehabStart(e_ele);

            if (this == null)
            {
                yield break;
            }

            // フィールドエフェクト(マーカー)の取得
            m_makerObj = EffectManager.inst.GetEffectObject(SceneManager.inst.GetSystemEffectQualityPath(e_ele));
            if (m_makerObj != null)
            {
                m_makerObj.transform.parent = this.transform;
                m_makerObj.transform.localPosition = pos;
                m_makerObj.transform.rotation = Quaternion.identity;
                CommonUtilBase.SetActiveRecursively(m_makerObj, true);
            }
        }
    }

    /// <summary>
    /// プレハブからオブジェクトを読み込みを開始
    /// </summary>
    private IEnumerator LoadArrowEffect()
    {
        // The id is taken before the first yield so a later Init can invalidate this run while it
        // waits.
        var loadId = ++m_arrowLoadId;
        var e_ele = GlobalResources.GLOBAL_RESOURCES.effectData.find("residentEffect/Prefabs/RE_UI_PlayerMarker_KeyClear");
        if (e_ele == null)
        {
            yield break;
        }

        yield return EffectManager.inst.LoadResidentEffectPrehabStart(e_ele);

        // During the wait this component may have been destroyed, or a newer load may have
        // started.
        if (this == null || loadId != m_arrowLoadId)
        {
            yield break;
        }

        // 矢印を取得
        arrowObject = EffectManager.inst.GetEffectObject(SceneManager.inst.GetSystemEffectQualityPath(e_ele));
        if (arrowObject == null)
        {
            yield break;
        }

        arrowObject.transform.parent = this.transform;
        // This is a temporary spot; Update moves and turns the arrow along the curve every frame.
        arrowObject.transform.position = Vector3.zero;
        arrowObject.transform.rotation = Quaternion.identity;
        CommonUtilBase.SetActiveRecursively(arrowObject, true);

        if (m_guideLineEle != null)
        {
            arrowRenderer = arrowObject.GetComponentInChildren<Renderer>();
            if (arrowRenderer)
            {
                // Editing sharedMaterials changes the material itself, so any other renderer using
                // it also gets the tint.
                var materials = arrowRenderer.sharedMaterials;
                for (int i = 0; i < materials.Length; i++)
                {
                    materials[i].SetColor(TorrelixShaders.tintColorId, m_guideLineEle.lineColor);
                }
            }
        }
    }

    private void Update()
    {
        if (m_guideLineEle == null)
        {
            return;
        }

        // 矢印円の速度調整
        var dif_spd = arrowStartSpeed - arrowEndSpeed;

        // 矢印の外周を円を動かす速度計算
        var arrowRingSpeed = arrowStartSpeed - dif_spd * arrowCurrent / arrowEnd;

        // 矢印円の位置進行
        arrowCurrent += Time.deltaTime * arrowRingSpeed;

        // Before this check, arrowRingSpeed falls linearly from the start speed at t = 0 to the
        // end speed at arrowEnd: with the defaults, 0.5 at 0, 0.35 at 0.25 and 0.2 at 0.5, per
        // second through Time.deltaTime. Past arrowEnd the arrow jumps back to the start.
        if (arrowCurrent > arrowEnd)
        {
            // 矢印円が終点地までいったら終了
            arrowCurrent = 0.0f;
        }

        // 矢印の位置に応じた不透明度
        var arrowColor = Mathf.Clamp01(arrowCurrent * ARROW_FADE_RATE + ARROW_FADE_OFFSET);

        // The line starts one unit above the player's pivot.
        var startPos = m_startTrans.position + Vector3.up;
        var targetPos = m_targetPos;

        // プレイヤーから目標への距離
        var distance = (startPos - targetPos).magnitude;

        // 頂点の数回分ループしながら時間を加算して補完で求めた地点(vec2.Lerpとか)と線を引く地点を繋げる
        vec.p0 = startPos;
        vec.p1 = targetPos;
        // Both tangents point straight up, scaled by distance: at distance 32, 32^0.6 = 8, so m0 =
        // up * 18.
        vec.m0 = Vector3.up * (Mathf.Pow(distance, LINE_COEFFICIENT) + LINE_HEIGHT);
        // The opposite end tangent makes the curve rise from the player and drop onto the target.
        // At t = 0.5 the tangent terms add 0.25 * m0, or 4.5 units above the midpoint in the
        // example above.
        vec.m1 = -vec.m0;

        for (int i = 1; i < VERTEXCOUNT_MAX - 1; i++)
        {
            // t runs from 1/14 to 13/14, evenly spaced up to the last vertex at t = 1. The two
            // end vertices are set directly below instead of being evaluated.
            var currentTime = (float)i / (VERTEXCOUNT_MAX - 1);
            m_lineRenderer.SetPosition(i, CalcVertexPos(vec, currentTime));
        }

        m_lineRenderer.SetPosition(VERTEXCOUNT_MAX - 1, targetPos);
        m_lineRenderer.SetPosition(0, startPos);


        // プレイヤーの距離に応じて線描画のアルファをクランプして不透明度を変更
        var lineColor = m_guideLineEle.lineColor;
        // LINE_ALPHA_RATE is 0.45 / 15 = 0.03. At distance 20 or more the alpha is 0.45, at 12.5
        // it is 0.225, and at 5 or less it is 0.
        lineColor.a = Mathf.Clamp(LINE_ALPHA_MAX - ((ALPHA_START_LENGTH - distance) * LINE_ALPHA_RATE), 0.0f, LINE_ALPHA_MAX);
        m_lineRenderer.SetColors(lineColor, lineColor);

        // Same ramp for the arrow with rate 1/15: at distance 12.5 the arrow's position fade is
        // halved. At 20 or more the factor would already clamp to 1, so it is skipped.
        if (distance < ALPHA_START_LENGTH)
        {
            // プレイヤーの距離に応じて矢印不透明度をクランプして不透明度を変更
            arrowColor *= Mathf.Clamp(1.0f - ((ALPHA_START_LENGTH - distance) * ARROW_ALPHA_RATE), 0.0f, 1.0f);
        }

        // The arrow may still be loading; the line is drawn anyway.
        if (!arrowObject)
        {
            return;
        }

        // 矢印の外周を回転して移動
        arrowObject.transform.position = CalcVertexPos(vec, arrowCurrent);
        // Looking at a point slightly further along the curve turns the arrow in its direction of
        // travel.
        arrowObject.transform.LookAt(CalcVertexPos(vec, arrowCurrent + 0.01f));

        if (!arrowRenderer)
        {
            return;
        }

        // 矢印の色と不透明度を設定
        var materials = arrowRenderer.sharedMaterials;
        // The arrow keeps the line's RGB and takes only its own alpha.
        lineColor.a = arrowColor;
        for (int i = 0; i < materials.Length; i++)
        {
            materials[i].SetColor(TorrelixShaders.tintColorId, lineColor);
        }
    }

    /// <summary>
    /// エルミート曲線を使った線の描画
    /// </summary>
    private Vector3 CalcVertexPos(HermiteInfo vec, float t)
    {
        // Cubic Hermite basis: t = 0 returns p0 and t = 1 returns p1, while m0 and m1 shape how
        // the curve leaves and enters them.
        float tpow3 = Mathf.Pow(t, 3.0f);
        float tpow2 = Mathf.Pow(t, 2.0f);

        return (2 * tpow3 - 3 * tpow2 + 1) * vec.p0 +
               (tpow3 - 2 * tpow2 + t) * vec.m0 +
               (-2 * tpow3 + 3 * tpow2) * vec.p1 +
               (tpow3 - tpow2) * vec.m1;
    }

    /// <summary>
    /// Clears the element and the line vertices and destroys loaded effects. Unity also calls a
    /// method with this name in the editor when the component is added or reset.
    /// </summary>
    void Reset()
    {
        m_guideLineEle = null;

        m_lineRenderer.SetVertexCount(0);

        if (arrowObject)
        {
            Destroy(arrowObject);
        }

        if (m_makerObj != null)
        {
            Destroy(m_makerObj);
        }
    }

    /// <summary>
    /// Destroys the arrow and marker too, since both were parented under this object by the load
    /// coroutines.
    /// </summary>
    private void OnDestroy()
    {
        Reset();
    }


    // エルミート曲線制御点構造体
    private struct HermiteInfo
    {
        /// <summary>
        /// p0 and p1 are the end points; m0 and m1 are the tangents at those ends.
        /// </summary>
        public Vector3 p0, p1, m0, m1;
    }

}
