/*
 * Shows floating damage and heal numbers over characters on an overlay canvas, through one lazily
 * created shared instance. AddDamageDisp builds a label from a hit packet, picks its colour, scale
 * and critical background, and stores the world point above the target. Each frame Update projects
 * every displayed label to the screen, then moves it up, shrinks it and fades it over viewTime
 * seconds. It hides labels that fall off screen and sends expired ones back to a small pool or
 * destroys them. CreateLabel and DestroyLabel share that pool.
 */
namespace UGUI
{
    using System.Collections.Generic;

    using UnityEngine;
    /// <summary>
    /// 被ダメージのUIを表示するやつ
    /// </summary>
    public class DamageView : MonoBehaviour
    {
        /// <summary>
        /// Set on the first read of Instance and reused after that.
        /// </summary>
        private static DamageView instance = null;

        private const float showSelfDamageOffsetScale = 0.5f;                   //!< 自身のダメージ表示オフセットのスケール
        /// <summary>
        /// Each scale is a factor times 2.7: 2.7 for normal hits, 3.24 for effective hits and 2.16
        /// for weak hits.
        /// </summary>
        private const float showDefaultDamageScale = 1f * 2.7f;                 //!< 通常ダメージ表示スケール
        private const float showEffectiveDamageScale = 1.2f * 2.7f;             //!< 有効ダメージ表示スケール
        private const float showIneffectiveDamageScale = 0.8f * 2.7f;           //!< 低効ダメージ表示スケール
        private const float moveValueY = 400f;                                  //!< Y座標移動量
        private const float viewTime = 0.8f;                                    //!< 表示時間
        /// <summary>
        /// Sets the most labels kept for reuse, and also the count of shown labels at which
        /// repeated enemy hits start being dropped.
        /// </summary>
        private const int DamagePoolMax = 10;                                   //!< プール最大

        /// <summary>ダメージ種別</summary>
        public enum DamageType
        {
            EnemyDamage,        //!< 敵が受けたダメージ
            OwnDamage,          //!< 自分が受けたダメージ
            Heal,               //!< 回復
        }

        [SerializeField]
        private DamageLabel _labelPrefab;                                   //!< ダメージ表示用のプレハブ

        [SerializeField]
        private Sprite _damageCriticalSprite;                               //!< クリティカル時（ダメージ）に表示する背景スプライト

        [SerializeField]
        private Sprite _healCreaticalSprite;                                //!< クリティカル時（回復）に表示する背景スプライト

        private DamageLabel labelPrefab
        {
            get
            {
                return _labelPrefab;
            }
        }

        private Sprite damageCriticalSprite
        {
            get
            {
                return _damageCriticalSprite;
            }
        }

        private Sprite healCreaticalSprite
        {
            get
            {
                return _healCreaticalSprite;
            }
        }

        /// <summary>Viewを作成する</summary>
        private static DamageView Create()
        {
            return UIUtil.CreateUI<DamageView>("UI/Damage/DamageView", CanvasManager.Layer.OVERLAY_UI);
        }

        public static DamageView Instance
        {
            get
            {
                // The first access loads the view from its resource path onto the overlay layer,
                // and later reads return the same object.
                return instance ?? (instance = Create());
            }
        }

        /// <summary>表示ノード</summary>
        private List<DamageLabel> dispLabelList = new List<DamageLabel>();
        /// <summary>プール用リスト</summary>
        private List<DamageLabel> poolLabelList = new List<DamageLabel>();

        private RectTransform rectTransform;                            //!< このUIのRectTransform
        private readonly Color OwnDamageColor   = new Color( 180f / 255f,  16f / 255f,  0f / 255f);       //!< 自分が受けたダメージの色
        private readonly Color EnemyDamageColor = new Color(         1f,           1f,  1f);       //!< 敵が受けたダメージの色
        private readonly Color HealColor        = new Color( 125f / 255f, 197f / 255f,  0f / 255f);       //!< 回復の色

        private void Awake()
        {
            // Cached because RemoveCheckOrUpdate turns screen points into local positions inside
            // this rectangle.
            rectTransform = this.RectTransform();
        }

        private Vector3 tempScreenPos;                      //!< 作業用スクリーン座標
        private Vector2 tempRectTransPos;                   //!< 作業用ローカル座標
        private bool createdThisFrame = false;              //!< このフレームで作成したかどうか
        private Camera mainCamera;                          //!< MainCamera
        private Camera uiCamera;
        private float screenWidth;                          //!< 画面幅
        private float screenHeight;                         //!< 画面高さ

        private void Update()
        {
            // With nothing displayed, the camera lookup and the per-label pass are skipped.
            if (dispLabelList.Count <= 0)
            {
                // 更新不要
                return;
            }

            // メインカメラを探す
            mainCamera = Camera.main;
            // Without a main camera nothing can be projected, so the frame ends here and no label
            // ages or expires.
            if (mainCamera)
            {
                // MainCamera発見
            }
            else
            {
                // MainCamera未発見
                return;
            }

            uiCamera = CanvasManager.instance.uiCamera;
            screenWidth = Screen.width;
            screenHeight = Screen.height;
            // RemoveAll calls RemoveCheckOrUpdate on each label, and a true result takes the label
            // out of the list in the same pass.
            dispLabelList.RemoveAll(RemoveCheckOrUpdate);
            createdThisFrame = false;
        }

        /// <summary>デストロイチェック</summary>
        private bool RemoveCheckOrUpdate(DamageLabel disp)
        {
            // An expired label goes to DestroyLabel and returns true, so the list drops it; it is
            // not positioned again.
            if (disp.lifeTime >= viewTime)
            {
                // 寿命切れ
                DestroyLabel(disp);
                return true;
            }

            // A label with a negative lifeTime is not positioned but still ages below, so it first
            // appears once it reaches zero.
            if (disp.lifeTime >= 0f)
            {
                tempScreenPos = mainCamera.WorldToScreenPoint(disp.position);

                // The label is shown only if the point is in front of the camera, inside the
                // screen bounds, and maps into this rectangle; otherwise the else branch hides it.
                if (tempScreenPos.z > 0f &&
                    0f <= tempScreenPos.y && tempScreenPos.y <= screenHeight &&
                    0f <= tempScreenPos.x && tempScreenPos.x <= screenWidth &&
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, tempScreenPos, uiCamera, out tempRectTransPos))
                {
                    // 画面に表示
                    var rate = disp.lifeTime / viewTime;
                    // At lifeTime 0.4 the rate is 0.5, so the label is drawn at half its scale and
                    // 200 units above its projected point.
                    var scale = (1f - rate) * disp.scale;
                    tempRectTransPos.y += rate * moveValueY;
                    disp.critical.rectTransform.localScale = new Vector3(scale, scale, 1f);
                    disp.critical.rectTransform.anchoredPosition = tempRectTransPos;
                    // Alpha falls in a straight line from 1 to 0.3 over the lifetime; at rate 0.5
                    // it is 0.65.
                    var fadeValue = (1f - rate) * 0.7f + 0.3f;
                    if (fadeValue < 1f)
                    {
                        disp.canvasGroup.alpha = fadeValue;
                    }
                    if (!disp.gameObject.activeSelf)
                    {
                        disp.gameObject.SetActive(true);
                    }
                }
                else
                {
                    // 画面外
                    if (disp.gameObject.activeSelf)
                    {
                        // A label hidden this way keeps aging, so it can come back into view or
                        // expire while off screen.
                        disp.gameObject.SetActive(false);
                    }
                }
            }

            // Unscaled time keeps the animation running when Time.timeScale is changed.
            disp.lifeTime += Time.unscaledDeltaTime;
            return false;
        }

        /// <summary>ラベルを破棄する</summary>
        private void DestroyLabel(DamageLabel label)
        {
            // Once the pool holds DamagePoolMax labels, more labels are destroyed instead of being
            // kept.
            if (poolLabelList.Count >= DamagePoolMax)
            {
                Destroy(label.gameObject);
            }
            else
            {
                label.Dispose();
                poolLabelList.Add(label);
            }
        }

        /// <summary>ラベル生成</summary>
        private DamageLabel CreateLabel()
        {
            DamageLabel result = null;
            if (poolLabelList.Count > 0)
            {
                // Takes the most recently pooled label from the end of the list, so the removal
                // does not shift other entries.
                result = poolLabelList[poolLabelList.Count - 1];
                poolLabelList.RemoveAt(poolLabelList.Count - 1);
            }
            else
            {
                // A new label is created as a child of this view when the pool is empty.
                result = Instantiate(labelPrefab, transform);
            }
            return result;
        }

        /// <summary>表示スケールを取得する</summary>
        private float GetShowDamageScale(DamageType damageType, byte attackElementNo, byte defenceElementNo, bool isSelf)
        {
            // Element matchups change the scale only for hits that are not heals and do not target
            // the local player.
            if (!isSelf && damageType != DamageType.Heal)
            {
                var effectiveRate = GlobalResources.GLOBAL_RESOURCES.elementData.get_damage_rate(attackElementNo, defenceElementNo);
                // The 0.001 margin treats rates close to 1 as neutral: a rate of 1.5 gives 3.24,
                // 0.5 gives 2.16, and 1.0005 stays at 2.7.
                if (effectiveRate > 1.001f)
                {
                    // 優
                    return showEffectiveDamageScale;
                }
                else if (effectiveRate < 0.999f)
                {
                    // 劣
                    return showIneffectiveDamageScale;
                }
            }
            return showDefaultDamageScale;
        }

        /// <summary>ダメージ種別を取得する</summary>
        private DamageType GetDamageType(int damageValue, bool isSelf)
        {
            // Only negative values count as heals, so a value of zero is shown as damage.
            if (damageValue < 0)
            {
                return DamageType.Heal;
            }
            else
            {
                if (isSelf)
                {
                    return DamageType.OwnDamage;
                }
                else
                {
                    return DamageType.EnemyDamage;
                }
            }
        }

        /// <summary>色を取得する</summary>
        private Color GetColor(DamageType type)
        {
            switch (type)
            {
                case DamageType.Heal:
                    return HealColor;
                case DamageType.OwnDamage:
                    return OwnDamageColor;
                default:
                    return EnemyDamageColor;
            }
        }

        /// <summary>背景画像を取得する</summary>
        private Sprite GetBackgroundSprite(bool isCritical, DamageType type)
        {
            if (!isCritical)
            {
                return null;
            }
            switch (type)
            {
                case DamageType.Heal:
                    return healCreaticalSprite;
                default:
                    return damageCriticalSprite;
            }
        }

        /// <summary>ダメージ表示を追加する</summary>
        public void AddDamageDisp(HitSkillResponsePacket packet, FieldPlayerController targetFieldPlayer, bool isSelf)
        {
            // 種別判定
            var type = GetDamageType(packet.inDamage, isSelf);

            DamageLabel lastLabel;
            // When at least DamagePoolMax labels are shown, an enemy hit is dropped if any label
            // for the same hit seat is 0.08 seconds old or younger.
            if (type == DamageType.EnemyDamage && dispLabelList.Count >= DamagePoolMax)
            {
                // 表示数が多いときは同じ対象への直近の表示があれば追加しない
                for (var i = dispLabelList.Count - 1; i >= 0; i--)
                {
                    lastLabel = dispLabelList[i];
                    if (lastLabel.lifeTime <= 0.08f && packet.inHitSeatNumber == lastLabel.packet.inHitSeatNumber)
                    {
                        return;
                    }
                }
            }

            // 頭下から表示する
            for (var i = dispLabelList.Count - 1; i >= 0; i--)
            {
                lastLabel = dispLabelList[i];
                // The scan goes from newest to oldest and stops at the first label older than 0.17
                // seconds.
                if (lastLabel.lifeTime > 0.17f)
                {
                    break;
                }
                // If a recent label has the same owner seat and hit seat, its lifeTime jumps to
                // 0.17, which is 85 units of rise. The new label then starts below it instead of
                // on top of it, and only that most recent match is moved.
                if (packet.res_owner_seat_no == lastLabel.packet.res_owner_seat_no &&
                    packet.inHitSeatNumber == lastLabel.packet.inHitSeatNumber)
                {
                    // 表示を遅らせるので最後のノードの高さに依存する
                    lastLabel.lifeTime = 0.17f;
                    break;
                }
            }

            // The shown number has no sign, so a heal of -30 shows as 30 and only its colour marks
            // it as a heal.
            int damagevalue = Mathf.Abs(packet.inDamage);
            // ダメージラベルの生成
            var backgroundSprite = GetBackgroundSprite(packet.criticaled, type);
            var label = CreateLabel();
            label.packet = packet;
            label.scale = GetShowDamageScale(type, packet.atkElementNo, packet.defElementNo, isSelf);
            label.label.color = GetColor(type);
            label.label.text = damagevalue.ToString();

            // The critical image stays as the label's positioned element even when it is disabled,
            // because Update moves and scales through its rectTransform.
            label.critical.enabled = (!(backgroundSprite == null));
            // 背景の設定
            label.critical.sprite = backgroundSprite;

            var world = targetFieldPlayer.transform.position;
            // The number sits at the target's full height for other characters and at half height
            // for the local player.
            world.y += targetFieldPlayer.fieldPlayer.tall * (isSelf ? showSelfDamageOffsetScale : 1f);
            label.position = world;

            // New labels go at the end of the list, so the list runs from oldest to newest, which
            // the backward scans above rely on.
            dispLabelList.Add(label);
        }

        /// <summary>ラベルをリセットする</summary>
        public void DestroyAll()
        {
            // Each shown label goes through DestroyLabel, filling the pool up to its limit, and
            // then the list is cleared in one step instead of inside the loop.
            if (dispLabelList.Count > 0)
            {
                for (int i = 0; i < dispLabelList.Count; i++)
                {
                    DestroyLabel(dispLabelList[i]);
                }
                dispLabelList.Clear();
            }
        }
    }
}
