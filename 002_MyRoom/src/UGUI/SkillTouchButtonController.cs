using UnityEngine;

namespace UGUI
{
    /// <summary>
    /// State of one shortcut button on the HUD: what it holds (skill, item, emotion or a special
    /// action), its press, charge and cool time, and the SkillTouchButton that shows it.
    /// </summary>
    public class SkillTouchButtonController
    {
        /// <summary>
        /// Button number counted from 1; also the TouchButtonManager.ButtonType of the button and
        /// its place in the item-use order (a smaller number is used first).
        /// </summary>
        public readonly byte priority;

        public ShortcutKind kind = ShortcutKind.Non;

        public SkillInstance skillInstance;

        public SkillItemElement skillItemElement;

        public ItemInfo itemInfo;

        public EmotionElement emotionElement;

        /// <summary>The press was cancelled: releasing it uses nothing.</summary>
        public bool pressCancel;

        public bool isPressing { get; private set; }

        public bool isItemUsing;

        public int chargeLv;

        /// <summary>Time.time at which the current (or last) press began.</summary>
        public float TouchStartTime { get; private set; }

        private float touchEndTime;

        private float coolStartTime;

        private float coolEndTime;

        private float forceNotUseSkillEndTime;

        private bool isSealedSkill;

        private EquipListResponsePacket eqListPacket;

        private InventoryListResponsePacket.Bag[] eqListBags;

        private float eqPacketUseTime;

        private SkillTouchButton button;

        public SkillTouchButtonController(byte priority)
        {
            this.priority = priority;
        }

        /// <summary>Seconds the button has been held, or was held at its last release.</summary>
        public float TouchedTime
        {
            get { return (isPressing ? Time.time : touchEndTime) - TouchStartTime; }
        }

        public float CooltimeRemain
        {
            get { return Mathf.Max(0f, coolEndTime - Time.time); }
        }

        /// <summary>A skill on this button is blocked for a while (e.g. while a run skill lasts).</summary>
        public bool notUseButton
        {
            get { return Time.time < forceNotUseSkillEndTime; }
        }

        /// <summary>The skill on this button is sealed.</summary>
        public bool IsUnavailable
        {
            get { return isSealedSkill; }
        }

        public bool sealedSkill
        {
            get { return isSealedSkill; }
            set
            {
                isSealedSkill = value;
                if (button != null)
                {
                    button.SetSealed(value);
                }
            }
        }

        public ItemElement itemElement
        {
            get { return itemInfo == null ? null : GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.m_itemNo); }
        }

        /// <summary>Whether this button holds the given skill item.</summary>
        public bool IsInSkillItem(int skill_item_no)
        {
            if (skillInstance != null && skillInstance.SkillItemNo == skill_item_no)
            {
                return true;
            }
            return skillItemElement != null && skillItemElement.skill_item_no == skill_item_no;
        }

        public void RegistEvent(SkillTouchButton in_button)
        {
            button = in_button;
            button.ButtonDownExecEvent += OnButtonDown;
            button.ButtonUpExecEvent += OnButtonUp;
            Show();
        }

        public void UnRegistEvent(SkillTouchButton in_button)
        {
            in_button.ButtonDownExecEvent -= OnButtonDown;
            in_button.ButtonUpExecEvent -= OnButtonUp;
            if (button == in_button)
            {
                button = null;
            }
        }

        private void OnButtonDown()
        {
            isPressing = true;
            pressCancel = false;
            chargeLv = 0;
            TouchStartTime = Time.time;
            // An item is queued for use on the press; ShortCutManager uses the queued button with
            // the smallest number.
            if (kind == ShortcutKind.Item && itemInfo != null && !isItemUsing && CooltimeRemain <= 0f && ShortCutManager.m_inst)
            {
                ShortCutManager.m_inst.ItemUseArrayAdd(priority);
            }
        }

        private void OnButtonUp()
        {
            isPressing = false;
            touchEndTime = Time.time;
            ChargeEffectReset();
        }

        /// <summary>Cancels a press in progress, so its release uses nothing.</summary>
        public void ButtonCancel()
        {
            if (isPressing)
            {
                pressCancel = true;
            }
            ChargeEffectReset();
        }

        /// <summary>Empties the button.</summary>
        public void ButtonReset()
        {
            kind = ShortcutKind.Non;
            skillInstance = null;
            skillItemElement = null;
            itemInfo = null;
            emotionElement = null;
            coolStartTime = 0f;
            coolEndTime = 0f;
            ButtonCancel();
            isSealedSkill = false;
            Show();
        }

        public void Reset()
        {
            ButtonReset();
            ResetForceNotUseSkill();
            ResetUsedWeaponCheckEqlistInfo();
        }

        /// <summary>A skill learnt by the character (boarding skills).</summary>
        public void ShortCutSet(SkillInstance skill, SkillItemElement skillitem)
        {
            ButtonReset();
            kind = ShortcutKind.Skill;
            skillInstance = skill;
            skillItemElement = skillitem;
            SetCoolTime(skill.CoolStartTime, skill.CoolEndTime, false);
            Show();
        }

        /// <summary>A skill from the shortcut data, with its weapon check, block time and seal.</summary>
        public void ShortCutSet(SkillInstance skill, string textureName, float coolStart, float coolEnd, EquipListResponsePacket in_eqListPacket, InventoryListResponsePacket.Bag[] in_eqListBags, float in_eqPacketUseTime, float forceNotUseSkillTime, bool is_sealed)
        {
            ButtonReset();
            kind = ShortcutKind.Skill;
            skillInstance = skill;
            skillItemElement = skill.skillitem;
            SetUsedWeaponCheckEqlistInfo(in_eqListPacket, in_eqListBags, in_eqPacketUseTime);
            if (forceNotUseSkillTime > 0f)
            {
                SetForceNotUseSkill(forceNotUseSkillTime);
            }
            isSealedSkill = is_sealed;
            SetCoolTime(coolStart, coolEnd, false);
            Show();
        }

        public void ShortCutSet(ItemInfo in_itemInfo, float coolStart, float coolEnd)
        {
            ButtonReset();
            kind = ShortcutKind.Item;
            itemInfo = in_itemInfo;
            SetCoolTime(coolStart, coolEnd, false);
            Show();
        }

        public void ShortCutSet(EmotionElement in_emotionElement)
        {
            ButtonReset();
            kind = ShortcutKind.Emotion;
            emotionElement = in_emotionElement;
            Show();
        }

        /// <summary>A special action (attack, jump, step, skill boost).</summary>
        public void ShortCutSet(ShortcutKind in_kind, SkillItemElement ele, bool is_sealed)
        {
            ButtonReset();
            kind = in_kind;
            skillItemElement = ele;
            isSealedSkill = is_sealed;
            Show();
        }

        /// <summary>Cool time from start to end (Time.time); showDoneEffect plays the effect when it ends.</summary>
        public void SetCoolTime(float start, float end, bool showDoneEffect = true)
        {
            bool wasCooling = CooltimeRemain > 0f;
            coolStartTime = start;
            coolEndTime = end;
            if (button != null && showDoneEffect && wasCooling && CooltimeRemain <= 0f)
            {
                button.StartCoolTimeDoneEffect();
            }
        }

        public void SetSkillCoolTime(float start, float end)
        {
            SetCoolTime(start, end);
        }

        /// <summary>Charge gauge: fills from start to end (Time.time); (0, 0) clears it.</summary>
        public void SetChargeTime(float start, float end)
        {
            if (button == null)
            {
                return;
            }
            if (end <= start)
            {
                button.SetChargeEnable(false);
                return;
            }
            button.SetChargeEnable(true);
            button.SetChargeTime(chargeLv, Mathf.Clamp01((Time.time - start) / (end - start)));
        }

        /// <summary>The charge reached level lv.</summary>
        public void ChargeEffectCreate(int lv)
        {
            chargeLv = lv + 1;
        }

        public void ChargeEffectReset()
        {
            chargeLv = 0;
            if (button != null)
            {
                button.SetChargeEnable(false);
            }
        }

        public void SetSkillBoostEnable(bool isBoost)
        {
            if (button != null)
            {
                button.SetSkillBoostEnable(isBoost);
            }
        }

        /// <summary>Blocks the skill on this button for the given seconds.</summary>
        public void SetForceNotUseSkill(float forceNotUseSkillTime)
        {
            forceNotUseSkillEndTime = Time.time + forceNotUseSkillTime;
        }

        public void ResetForceNotUseSkill()
        {
            forceNotUseSkillEndTime = 0f;
        }

        public void SetUsedWeaponCheckEqlistInfo(EquipListResponsePacket in_eqListPacket, InventoryListResponsePacket.Bag[] bags, float in_eqPacketUseTime)
        {
            eqListPacket = in_eqListPacket;
            eqListBags = bags;
            eqPacketUseTime = in_eqPacketUseTime;
        }

        public void ResetUsedWeaponCheckEqlistInfo()
        {
            eqListPacket = null;
            eqListBags = null;
            eqPacketUseTime = 0f;
        }

        /// <summary>Each frame: the cool-time display.</summary>
        public void Update()
        {
            if (button == null)
            {
                return;
            }
            float remain = CooltimeRemain;
            float length = coolEndTime - coolStartTime;
            if (remain > 0f && length > 0f)
            {
                button.SetCoolTimeEnable(true);
                button.SetCoolTime(remain / length);
            }
            else
            {
                button.SetCoolTimeEnable(false);
            }
        }

        private void Show()
        {
            if (button == null)
            {
                return;
            }
            switch (kind)
            {
                case ShortcutKind.Skill:
                    button.SetSkill(skillInstance);
                    break;
                case ShortcutKind.Item:
                    button.SetItem(itemInfo);
                    break;
                case ShortcutKind.Emotion:
                    button.SetEmotion(emotionElement);
                    break;
                case ShortcutKind.Attack:
                case ShortcutKind.Jump:
                case ShortcutKind.Step:
                case ShortcutKind.SkillBoost:
                    button.SetSkill(skillItemElement);
                    break;
                default:
                    button.SetNone();
                    break;
            }
            button.SetSealed(isSealedSkill);
        }
    }
}
