/*
 * Drives the look of a touch button that can show a skill, an item, an emotion or nothing. The Set
 * methods for content choose the atlas and sprite for the main icon and for the cooldown image.
 * The remaining setters switch the charge, cooldown, seal and boost overlays on and off, and write
 * their 0–1 fill values. The charge and cooldown toggles share one rule for the icon tint, so each
 * reads the other overlay's enabled flag. The burst-light boost effect and the tap effect are
 * created on first use, kept in fields and reused afterward.
 */
using UnityEngine;
using UnityEngine.UI;
using GachaDirection;

namespace UGUI
{
    public class SkillTouchButton : TouchButton
    {
        /// <summary>
        /// Cyan text color for the count label, paired with the blue outline below.
        /// </summary>
        private static readonly Color ITEM_COUNT_COLOR = new Color(0f, 0.8f, 1f, 1f);
        /// <summary>クールタイムの残りを「50%」のように表す書式.</summary>
        private const string STRING_INT_FORMAT = "D";
        /// <summary>
        /// Appended after the formatted integer, so SetCoolTime writes text such as "50%".
        /// </summary>
        private const string COOLTIME_PERCENT_FORMAT = "%";
        private static readonly Color ITEM_COUNT_OUTLINE_COLOR = new Color(0f, 0f, 1f, 1f);
        private static readonly Color CHARGE_COLOR = new Color(0.6f, 0.6f, 0.6f, 0.7f);
        /// <summary>
        /// Semi-transparent white tint for the icon while the charge or cooldown overlay is shown.
        /// Color.white restores it.
        /// </summary>
        private static readonly Color COOLING_BACK_COLOR = new Color(1f, 1f, 1f, 0.4f);

        [SerializeField]
        private AtlasImage buttonImage = null;
        [SerializeField]
        private AtlasImage coolTimeImage = null;
        [SerializeField]
        private Image coolTimeMask = null;
        [SerializeField]
        private Image chargeImage = null;
        [SerializeField]
        private Image boostFrameImage = null;
        [SerializeField]
        private Image sealedSkillImage = null;
        [SerializeField]
        private Text coolTimeText = null;
        [SerializeField]
        private Text itemCountText = null;
        [SerializeField]
        private Transform effectParent = null;
        /// <summary>
        /// May be left empty in the inspector; StartCoolTimeDoneEffect then creates one and stores
        /// it here.
        /// </summary>
        [SerializeField]
        private TapEffect tapEffect = null;
        /// <summary>
        /// Runtime-only instance made by CreateBoostEffect. It is hidden rather than destroyed, so
        /// later boosts reuse it.
        /// </summary>
        private GameObject boostEffect = null;

        /// <summary>
        /// スキルアイテム設定
        /// </summary>
        /// <param name="skillInstance">スキルアイテム</param>
        public void SetSkill(SkillInstance skillInstance)
        {
            string spriteName = skillInstance.skillitem.icon_texture_name;
            // The atlas is looked up by the sprite name itself, so skill icons can come from
            // different atlases.
            UIAtlas atlas = AtlasResources.inst.GetSkillSpriteAtlas(spriteName);

            buttonImage.atlas = atlas;
            buttonImage.spriteName = spriteName;
            // Resets the tint to white even if an overlay is active; the dim tint returns only on
            // the next SetChargeEnable or SetCoolTimeEnable call.
            buttonImage.color = Color.white;

            // The cooldown image shows the same sprite, so the fill mask reveals a copy of the
            // icon.
            coolTimeImage.atlas = atlas;
            coolTimeImage.spriteName = spriteName;

            // The name is read back after assignment. If it is null or empty, both images fall
            // back to "skill_base" in the atlas already assigned.
            if (string.IsNullOrEmpty(buttonImage.spriteName))
            {
                buttonImage.spriteName = "skill_base";
                coolTimeImage.spriteName = "skill_base";
            }
        }

        /// <summary>
        /// スキルアイテム設定
        /// </summary>
        /// <param name="skillItemElement">スキルアイテム</param>
        public void SetSkill(SkillItemElement skillItemElement)
        {
            string spriteName = skillItemElement.icon_texture_name;
            // Unlike the SkillInstance overload, this always uses the fixed novice atlas, whatever
            // the sprite name.
            UIAtlas atlas = AtlasResources.inst.novice_atlas1;

            buttonImage.atlas = atlas;
            buttonImage.spriteName = spriteName;
            buttonImage.color = Color.white;

            coolTimeImage.atlas = atlas;
            coolTimeImage.spriteName = spriteName;

            if (string.IsNullOrEmpty(buttonImage.spriteName))
            {
                coolTimeImage.spriteName = "skill_base";
                buttonImage.spriteName = "skill_base";
            }
        }

        /// <summary>
        /// チャージ可能フラグを設定
        /// </summary>
        /// <param name="isOn">チャージ可能:True</param>
        public void SetChargeEnable(bool isOn)
        {
            chargeImage.enabled = isOn;
            // The icon stays dimmed while either overlay is on. For example,
            // SetChargeEnable(false) while the cooldown image is enabled keeps COOLING_BACK_COLOR.
            buttonImage.color = isOn || coolTimeImage.enabled ? COOLING_BACK_COLOR : Color.white;
        }

        /// <summary>
        /// チャージ中の値を設定
        /// </summary>
        /// <param name="val01">0～1の値</param>
        public void SetChargeTime(int lv, float val01)
        {
            // Only the fill is written; the charge image must already be enabled through
            // SetChargeEnable to be seen.
            chargeImage.fillAmount = val01;
        }

        /// <summary>
        /// 封印SE表示
        /// </summary>
        /// <param name="isOn">on:True</param>
        public void SetSealed(bool isOn)
        {
            sealedSkillImage.enabled = isOn;
        }

        /// <summary>
        /// ボタンの通常表示
        /// </summary>
        /// <param name="itemNum">アイテム数</param>
        public void SetButtonIndex(string itemNum)
        {
            // Null or empty hides the label. The previous text stays in the hidden component.
            if (string.IsNullOrEmpty(itemNum))
            {
                itemCountText.enabled = false;
            }
            else
            {
                itemCountText.enabled = true;
                itemCountText.color = ITEM_COUNT_COLOR;
                // The outline color is applied on every call, through GetOrAddComponent.
                itemCountText.GetOrAddComponent<Outline>().effectColor = ITEM_COUNT_OUTLINE_COLOR;

                itemCountText.text = itemNum;
                itemCountText.rectTransform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// チェンジセットのスキルを設置した際のボタンの通常
        /// </summary>
        /// <param name="itemNum">アイテム数</param>
        public void SetChangeSetIndex(string itemNum)
        {
            if (string.IsNullOrEmpty(itemNum))
            {
                itemCountText.enabled = false;
                // Unlike SetButtonIndex, the text is also overwritten when hidden, so no stale
                // count remains in the label.
                itemCountText.text = itemNum;
            }
            else
            {
                itemCountText.enabled = true;
                itemCountText.text = itemNum;
                itemCountText.color = ITEM_COUNT_COLOR;
                itemCountText.GetOrAddComponent<Outline>().effectColor = ITEM_COUNT_OUTLINE_COLOR;

                itemCountText.rectTransform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// アイテムを設置した際のボタンの通常表示
        /// </summary>
        /// <param name="in_info"></param>
        public void SetItem(ItemInfo in_info)
        {
            string spriteName = in_info.m_itemTexture;
            // Item icons resolve their atlas by sprite name, like the SkillInstance overload.
            UIAtlas atlas = AtlasResources.inst.GetItemSpriteAtlas(spriteName);

            buttonImage.atlas = atlas;
            buttonImage.spriteName = spriteName;
            buttonImage.color = Color.white;

            coolTimeImage.atlas = atlas;
            coolTimeImage.spriteName = spriteName;

            if (string.IsNullOrEmpty(buttonImage.spriteName))
            {
                buttonImage.spriteName = "skill_base";
                coolTimeImage.spriteName = "skill_base";
            }
        }

        public void SetItemCount(string itemNum)
        {
            if (string.IsNullOrEmpty(itemNum))
            {
                itemCountText.enabled = false;
            }
            else
            {
                itemCountText.enabled = true;
                itemCountText.color = ITEM_COUNT_COLOR;
                itemCountText.GetOrAddComponent<Outline>().effectColor = ITEM_COUNT_OUTLINE_COLOR;

                itemCountText.text = itemNum;
                itemCountText.rectTransform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// エモーションを設定
        /// </summary>
        public void SetEmotion(EmotionElement emotionElement)
        {
            string spriteName = emotionElement.iconPath;
            // Emotions always use the emotion atlas, and only the main icon sprite is changed
            // here.
            UIAtlas atlas = AtlasResources.inst.emotion_atlas1;

            buttonImage.atlas = atlas;
            buttonImage.spriteName = spriteName;

            if (string.IsNullOrEmpty(buttonImage.spriteName))
            {
                buttonImage.spriteName = "skill_base";
            }

            // Emotions have no charge, seal or cooldown. Those overlays are switched off, and the
            // tint is reset to white because no overlay remains to dim it.
            chargeImage.enabled = false;
            sealedSkillImage.enabled = false;
            coolTimeText.enabled = false;
            buttonImage.color = Color.white;
            coolTimeImage.enabled = false;
        }

        /// <summary>
        /// なしを設置した際のボタンの通常表示
        /// </summary>
        public void SetNone()
        {
            coolTimeImage.enabled = false;
            chargeImage.enabled = false;
            coolTimeText.enabled = false;

            buttonImage.atlas = AtlasResources.inst.novice_atlas1;
            // Instead of disabling the image, it shows the "transparency" sprite from the novice
            // atlas, so the button object stays in place.
            buttonImage.spriteName = "transparency";

            boostFrameImage.enabled = false;
            sealedSkillImage.enabled = false;
            buttonImage.color = Color.white;
        }

        /// <summary>
        /// 使用可能かどうかを設定
        /// </summary>
        /// <param name="isUseable"></param>
        public void SetUse(bool isUseable)
        {
            // The UIEffect is on when the button is not usable. SetCoolTimeEnable also writes this
            // flag, so whichever of the two runs last decides it.
            buttonImage.GetComponent<Coffee.UIExtensions.UIEffect>().enabled = !isUseable;
        }

        /// <summary>
        /// クールタイムの有効/無効を設定
        /// </summary>
        /// <param name="isOn">有効:True</param>
        public void SetCoolTimeEnable(bool isOn)
        {
            coolTimeMask.enabled = isOn;
            // Mask, cooldown image and percent text are toggled together, so they always share one
            // visibility state.
            coolTimeImage.enabled = isOn;
            coolTimeText.enabled = isOn;

            buttonImage.color = isOn || chargeImage.enabled ? COOLING_BACK_COLOR : Color.white;
            // Cooldown turns the same UIEffect on as an unusable button. Ending cooldown turns it
            // off, even if SetUse(false) was called before.
            buttonImage.GetComponent<Coffee.UIExtensions.UIEffect>().enabled = isOn;
        }

        /// <summary>
        /// クールタイム中の値を設定
        /// </summary>
        /// <param name="val01">0～1の値</param>
        public void SetCoolTime(float val01)
        {
            coolTimeMask.fillAmount = val01;
            // The cast truncates toward zero. For example, 0.257 gives 25.7, which becomes 25 and
            // displays "25%"; 0.999 shows "99%".
            int percentToCooldown = (int)(val01 * 100f);
            coolTimeText.text = percentToCooldown.ToString(STRING_INT_FORMAT) + COOLTIME_PERCENT_FORMAT;
        }

        /// <summary>
        /// クールタイム開始エフェクトを実行
        /// </summary>
        public void StartCoolTimeDoneEffect()
        {
            // Unity's overloaded bool check treats a missing or destroyed component as false.
            if (!tapEffect)
            {
                // Created from the "TapEffect" UI resource under this button, and cached in the
                // field so later calls reuse it.
                tapEffect = UIUtil.CreateUI<TapEffect>("TapEffect", this.transform);
            }
            // Emits on every call, so calling twice plays the effect twice.
            tapEffect.Emit();
        }

        /// <summary>
        /// スキルブーストの有効/無効
        /// </summary>
        /// <param name="isBoost">有効:True</param>
        public void SetSkillBoostEnable(bool isBoost)
        {
            // The frame is toggled directly, while the particle effect is created or only
            // deactivated.
            boostFrameImage.enabled = isBoost;

            if (isBoost)
            {
                CreateBoostEffect();
            }
            else
            {
                DeleteBoostEffect();
            }
        }

        /// <summary>
        /// スキルブースト中の値の設定
        /// </summary>
        /// <param name="val01">0～1</param>
        public void SetSkillBoost(float val01)
        {
            // Only the frame's fill changes; the particle effect is not affected.
            boostFrameImage.fillAmount = val01;
        }

        /// <summary>
        /// ブーストの効果を生成
        /// </summary>
        private void CreateBoostEffect()
        {
            if (!boostEffect)
            {
                // If this returns nothing, the field stays null and the next call tries again.
                boostEffect = EffectManager.GetBurstLightObject(7, 100.0f);

                if (boostEffect)
                {
                    // Sorting order -1 draws the particles behind the other content.
                    GachaDirection.GachaDirection.SetSortingOrder(boostEffect, -1);
                    // Passing false keeps the effect's local transform, so it is placed relative
                    // to effectParent rather than keeping its world position.
                    boostEffect.transform.SetParent(effectParent, false);

                    foreach (ParticleSystem ps in boostEffect.GetComponentsInChildren<ParticleSystem>())
                    {
                        var main = ps.main;
                        // Hierarchy scaling makes each particle system follow the scale of its UI
                        // parents, so the effect matches the canvas size.
                        main.scalingMode = ParticleSystemScalingMode.Hierarchy;
                    }

                    // Moves the effect's transform to the layer returned by
                    // TorrelixLayerMask.inst.UGUI.
                    CommonApiBase.SetLayer(boostEffect.transform, TorrelixLayerMask.inst.UGUI);
                }
            }

            // Runs for both a new and a cached instance. A cached effect that DeleteBoostEffect
            // hid is shown again here.
            if (boostEffect)
            {
                boostEffect.SetActive(true);
            }
        }

        /// <summary>
        /// ブーストの効果を削除
        /// </summary>
        private void DeleteBoostEffect()
        {
            if (boostEffect)
            {
                // Only deactivated, so the configured instance is kept for the next
                // CreateBoostEffect.
                boostEffect.SetActive(false);
            }
        }
    }
}
