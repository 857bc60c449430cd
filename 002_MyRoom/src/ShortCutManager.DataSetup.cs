/*
 * Builds the character's shortcut bar from master data: a field's fixed layout, a given list of
 * skill, item, emotion and attack/jump/step entries, or older built-in defaults.
 * SetFixedShortcutData and SetShortcutDataWithoutSave fill myCharaShortcut in place without
 * saving, while SetShortcutData, SetEmotionShortcutData and the old-setting helpers write through
 * ShortcutSave or ShortcutReset. Each builder first clears its slots up to SHORTCUT_MAX_COUNT,
 * then routes each element by its kind to a small factory: SetItemShortcutData finds the item in
 * the bag, and SetSpecialShortcutData resolves the skill bound to a trigger.
 * SetDefaultShortcutData chains the saving builders and then starts the skill learning check
 * coroutine.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//ショートカットデータ生成
public partial class ShortCutManager : MonoBehaviour
{
    //ショートカットデータを固定値で設定
    public bool SetFixedShortcutData(InventoryListResponsePacket.Bag[] _bag)
    {
        //フィールドの所持品がweb未セットならスルー
        if (SceneManager.currentField == null)
            return false;

        // A settings entry for the field takes priority over the isFixedShortcutField flag. Its
        // layout uses the fixed shortcut elements for the field's fixedShortcutNo.
        FixedShortcutSettingsElement? settingEle = GlobalResources.GLOBAL_RESOURCES.fixedShortcutSettingsData.GetData(SceneManager.currentField.field_no);
        // Returns false when the field has neither a settings entry nor the fixed flag, or when
        // fixedShortcutNo resolves to no elements; true means the bar was replaced by the fixed
        // layout. Both branches read the same fixedShortcutNo, so the settings entry only decides
        // whether the flag is checked at all.
        if (settingEle != null)
        {
            //フィールド設定がある場合の固定ショートカットをセット
            FixedShortcutElement[] settingEles = GlobalResources.GLOBAL_RESOURCES.fixedShortcutData.GetElements(SceneManager.currentField.fixedShortcutNo);
            // A missing layout leaves the current bar untouched rather than clearing it, because
            // the clearing happens only inside SetShortcutDataWithoutSave.
            if (settingEles == null)
                return false;

            SetShortcutDataWithoutSave(settingEles, _bag);
            return true;
        }

        //ノーマルフィールドor限定イベント用フィールドではないなら処理しない
        if (SceneManager.isFixedShortcutField == false)
            return false;

        //フィールドの固定ショートカットをセット
        FixedShortcutElement[] eles = GlobalResources.GLOBAL_RESOURCES.fixedShortcutData.GetElements(SceneManager.currentField.fixedShortcutNo);
        // Reached only when the field has no settings entry and the fixed flag is set.
        if (eles == null)
            return false;

        SetShortcutDataWithoutSave(eles, _bag);

        return true;
    }

    /// <summary> ショートカットデータ設定(バーの保存がされない) </summary>
    public void SetShortcutDataWithoutSave(FixedShortcutElement[] elements, InventoryListResponsePacket.Bag[] _bag)
    {
        // Trigger skills for attack, jump and step, cached across the loop: SetSpecialShortcutData
        // fills each on first use, so several Attack entries cost one master lookup and share one
        // skill element.
        SkillItemElement gSkillEle = null;
        SkillItemElement rSkillEle = null;
        SkillItemElement lSkillEle = null;
        // Holds one SkillInstance per distinct skill element, so two slots holding the same skill
        // share an instance.
        List<SkillInstance> skillDatas = new List<SkillInstance>();

        //ショートカットを空にする
        ShortcutData sData = new ShortcutData();
        // Every slot is blanked first, so any slot not named by an element stays empty; the same
        // empty ShortcutData object is passed for each slot.
        for (int j = 0; j < SHORTCUT_MAX_COUNT; j++)
        {
            myCharaShortcut.ShortcutSet<ShortcutData>(j, sData);
        }

        //ショートカット設定(基本画面)
        for (int i = 0; i < elements.Length; i++)
        {
            // Caps how many elements are read, not the target slot, which comes from
            // elements[i].index; a list longer than the limit loses its tail elements whatever
            // their index.
            if (i >= SHORTCUT_MAX_COUNT)
                break;

            // Kinds outside the six cases fall through the switch with no effect, leaving that
            // slot empty.
            ShortcutKind kind = (ShortcutKind)elements[i].kind;

            switch (kind)
            {
                case ShortcutKind.Skill:
                    {
                        //スキル取得
                        SkillItemElement skillEle = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(elements[i].id);
                        // continue moves on to the next element, leaving this slot blank from the
                        // clear above.
                        if (skillEle == null)
                            continue;

                        //スキルに必要な情報を入れる
                        SkillInstance skill = skillDatas.Find(ele => 
                        {
                            // Matching is by reference to the master element, not by skill number.
                            if (ele.skillitem == null)
                                return false;

                            if (ele.skillitem == skillEle)
                                return true;

                            return false;
                        });

                        if (skill == null)
                        {
                            skill = new SkillInstance(skillEle);
                            skillDatas.Add(skill);
                        }

                        SkillShortcutData _data = new SkillShortcutData(skill);
                        // Fills the skill shortcut's display details from the skill number before
                        // it is placed.
                        SkillInfoCreate(skillEle.skill_item_no, ref _data);

                        myCharaShortcut.ShortcutSet<SkillShortcutData>(elements[i].index, _data);
                    }
                    break;
                case ShortcutKind.Item:
                    {
                        // Without a bag, item entries cannot be resolved and their slots stay
                        // empty.
                        if (_bag == null)
                            continue;

                        // Returns null when the bag holds no entry with that item number.
                        ItemShortcutData itemData = SetItemShortcutData(_bag, elements[i].id);

                        //アイテム情報を入れる
                        if (itemData == null)
                            continue;

                        myCharaShortcut.ShortcutSet<ItemShortcutData>(elements[i].index, itemData);
                    }
                    break;
                case ShortcutKind.Emotion:
                    {
                        //エモーション取得
                        EmotionElement emoEle = GlobalResources.GLOBAL_RESOURCES.emotionData.find(elements[i].id, false);

                        //エモーション情報を入れる
                        if (emoEle == null)
                            continue;

                        EmotionShortcutData eData = new EmotionShortcutData(emoEle);
                        myCharaShortcut.ShortcutSet<EmotionShortcutData>(elements[i].index, eData);
                    }
                    break;
                case ShortcutKind.Attack:
                    {
                        // gSkillEle is passed by ref: the first Attack entry looks the trigger
                        // skill up and later Attack entries reuse it.
                        SpecialShortcutData attack = SetSpecialShortcutData(SkillItemElement.SkillTrigger.attack, ref gSkillEle);
                        myCharaShortcut.ShortcutSet<SpecialShortcutData>(elements[i].index, attack);
                    }
                    break;
                case ShortcutKind.Jump:
                    {
                        SpecialShortcutData jump = SetSpecialShortcutData(SkillItemElement.SkillTrigger.jump, ref rSkillEle);
                        myCharaShortcut.ShortcutSet<SpecialShortcutData>(elements[i].index, jump);
                    }
                    break;
                case ShortcutKind.Step:
                    {
                        SpecialShortcutData step = SetSpecialShortcutData(SkillItemElement.SkillTrigger.step, ref lSkillEle);
                        myCharaShortcut.ShortcutSet<SpecialShortcutData>(elements[i].index, step);
                    }
                    break;
            }
        }

        // Refreshes the buttons once after all slots are set; nothing is saved in this method.
        ShortCutButtonUpdate();
    }


    /// <summary>
    /// ショートカットデータ設定(要素数はSHORTCUT_MAX_COUNTとする)
    /// 保存
    /// </summary>
    /// <param name="_bag">アイテム情報</param>
    /// <param name="elements">要素</param>
    public void SetShortcutData(InventoryListResponsePacket.Bag[] _bag, IShortcutElement[] elements)
    {
        SpecialShortcutData attack, jump, step;
        // Per-call caches for the trigger skills, filled by SetSpecialShortcutData on first use.
        SkillItemElement attackSkillEle = null;
        SkillItemElement jumpSkillEle = null;
        SkillItemElement stepSkillEle = null;

        ShortcutData sData = new ShortcutData();
        List<SkillInstance> skillDatas = new List<SkillInstance>();

        //保存しているかどうかのチェック用
        int count = 0;

        //ショートカットを空にして保存
        while (count < SHORTCUT_MAX_COUNT)
        {
            // Writes an empty Non entry for every slot under the logged-in character, so slots not
            // named by an element end up saved as empty.
            this.ShortcutSave<ShortcutData>(sData, ShortcutKind.Non, count, string.Empty, m_loginCharaNo);
            count++;
        }

        //要素がなければrank3設定前のデフォルトを設定
        if (elements == null || elements.Length <= 0)
        {
            // A null or empty list falls back to the older fixed layout, after every slot has
            // already been saved empty.
            SetDefaultShortcutData_OldSetting();
            return;
        }

        //ショートカット設定(基本画面)
        for (int i = 0; i < elements.Length; i++)
        {
            // Same cap as in SetShortcutDataWithoutSave: it limits elements read, while the slot
            // comes from each element's index.
            if (i >= SHORTCUT_MAX_COUNT)
                break;

            ShortcutKind kind = (ShortcutKind)elements[i].kind;

            switch (kind)
            {
                case ShortcutKind.Skill:
                    {
                        //スキル取得
                        SkillItemElement skillEle = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(elements[i].id);
                        if (skillEle == null)
                            continue;

                        //スキル情報を格納(ショートカットに入っているスキルはすべてリストに詰める
                        SkillInstance skill = skillDatas.Find(ele =>
                        {
                            if (ele.skillitem == null)
                                return false;

                            if (ele.skillitem == skillEle)
                                return true;

                            return false;
                        });

                        if (skill == null)
                        {
                            skill = new SkillInstance(skillEle);
                            skillDatas.Add(skill);
                        }

                        SkillShortcutData _data = new SkillShortcutData(skill);
                        SkillInfoCreate(skillEle.skill_item_no, ref _data);
                        // The string passed is the skill number; item entries pass the inventory
                        // unique ID instead, emotions the emotion number, and trigger entries
                        // their skill number.
                        this.ShortcutSave<SkillShortcutData>(_data, ShortcutKind.Skill, elements[i].index, skillEle.skill_item_no.ToString());
                    }

                    break;

                case ShortcutKind.Item:
                    {
                        if (_bag == null)
                            continue;

                        ItemShortcutData itemData = SetItemShortcutData(_bag, elements[i].id);

                        //アイテム情報を入れる
                        if (itemData == null)
                            continue;

                        this.ShortcutSave<ItemShortcutData>(itemData, ShortcutKind.Item, elements[i].index, itemData.itemUniqueID.ToString());
                    }
                    break;
                case ShortcutKind.Emotion:
                    {
                        //エモーション取得
                        EmotionElement emoEle = GlobalResources.GLOBAL_RESOURCES.emotionData.find(elements[i].id, false);

                        //エモーション情報を入れる
                        if (emoEle == null)
                            continue;

                        EmotionShortcutData eData = new EmotionShortcutData(emoEle);
                        this.ShortcutSave<EmotionShortcutData>(eData, ShortcutKind.Emotion, elements[i].index, emoEle.emotion_no.ToString());
                    }
                    break;
                case ShortcutKind.Attack:
                    {
                        attack = SetSpecialShortcutData(SkillItemElement.SkillTrigger.attack, ref attackSkillEle);
                        // The saved kind is taken from the built data object rather than from the
                        // case label.
                        this.ShortcutSave<SpecialShortcutData>(attack, attack.kind, elements[i].index, attack.ele.skill_item_no.ToString());
                    }
                    break;
                case ShortcutKind.Jump:
                    {
                        jump = SetSpecialShortcutData(SkillItemElement.SkillTrigger.jump, ref jumpSkillEle);
                        this.ShortcutSave<SpecialShortcutData>(jump, jump.kind, elements[i].index, jump.ele.skill_item_no.ToString());
                    }
                    break;
                case ShortcutKind.Step:
                    {
                        step = SetSpecialShortcutData(SkillItemElement.SkillTrigger.step, ref stepSkillEle);
                        this.ShortcutSave<SpecialShortcutData>(step, step.kind, elements[i].index, step.ele.skill_item_no.ToString());
                    }
                    break;
            }
        }
    }

    /// <summary> エモーションショートカットのみセットする </summary>
    public void SetEmotionShortcutData(IEmotionShortcutElement[] elements)
    {
        // A null or empty list resets every emotion slot instead of leaving old saved entries in
        // place.
        if (elements == null || elements.Length <= 0)
        {
            //要素のデフォルト値がないので作る(既存ユーザー向けの対応)
            SetDefaultEmotionShortcutData_OldSetting();
            return;
        }

        // Reads at most SHORTCUT_MAX_COUNT elements and stops early at the end of a shorter array.
        for (int i = 0; i < SHORTCUT_MAX_COUNT; i++)
        {
            if (i >= elements.Length)
                break;

            //エモーション取得
            EmotionElement emoEle = GlobalResources.GLOBAL_RESOURCES.emotionData.find(elements[i].emoId, false);

            //データがなければリセット
            if (emoEle == null)
            {
                // An unknown emotion id clears that slot in the saved data rather than skipping
                // it, so an old entry there is removed.
                myEmotionCharaShortcut.ShortcutReset(elements[i].index, m_loginCharaNo);
                continue;
            }

            EmotionShortcutData eData = new EmotionShortcutData(emoEle);
            // The key saved is the emotion number of the found master element.
            myEmotionCharaShortcut.ShortcutSave<EmotionShortcutData>(eData, ShortcutKind.Emotion, elements[i].index, eData.emotionEle.emotion_no.ToString(), m_loginCharaNo);
        }
    }

    /// <summary> rank3設定前のバージョンのデフォルトショートカットを設定</summary>
    private void SetDefaultShortcutData_OldSetting()
    {
        // Emotion number 1 is placed in slot 0; the battle defaults follow below.
        EmotionElement emoEle = GlobalResources.GLOBAL_RESOURCES.emotionData.find(1, false);
        EmotionShortcutData eData = new EmotionShortcutData(emoEle);

        this.ShortcutSave<EmotionShortcutData>(eData, ShortcutKind.Emotion, 0, emoEle.emotion_no.ToString());

        //ショートカット設定(戦闘画面)
        SkillItemElement attackSkillEle = GlobalResources.GLOBAL_RESOURCES.skillItemData.Find(e => e.trigger == (int)SkillItemElement.SkillTrigger.attack);
        // Find returns the first skill element whose trigger matches; this attack object goes to
        // slot 3 here and is reused for every attack slot below.
        SpecialShortcutData attack = new SpecialShortcutData(attackSkillEle);
        this.ShortcutSave<SpecialShortcutData>(attack, ShortcutKind.Attack, 3, attackSkillEle.skill_item_no.ToString());

        SkillItemElement jumpSkillEle = GlobalResources.GLOBAL_RESOURCES.skillItemData.Find(e => e.trigger == (int)SkillItemElement.SkillTrigger.jump);
        SpecialShortcutData jump = new SpecialShortcutData(jumpSkillEle);

        SkillItemElement stepSkillEle = GlobalResources.GLOBAL_RESOURCES.skillItemData.Find(e => e.trigger == (int)SkillItemElement.SkillTrigger.step);
        SpecialShortcutData step = new SpecialShortcutData(stepSkillEle);

        //バーチャルスティック設定(戦闘画面)
        this.ShortcutSave<SpecialShortcutData>(attack, ShortcutKind.Attack, 9, attackSkillEle.skill_item_no.ToString());
        // Attack, jump and step first fill slots 3, 4 and 5, then repeat every 6 slots: attack at
        // 3, 9, 15, 21 and 27, jump at 4 through 28, step at 5 through 29.
        this.ShortcutSave<SpecialShortcutData>(attack, ShortcutKind.Attack, 15, attackSkillEle.skill_item_no.ToString());
        this.ShortcutSave<SpecialShortcutData>(attack, ShortcutKind.Attack, 21, attackSkillEle.skill_item_no.ToString());
        this.ShortcutSave<SpecialShortcutData>(attack, ShortcutKind.Attack, 27, attackSkillEle.skill_item_no.ToString());
        this.ShortcutSave<SpecialShortcutData>(jump, ShortcutKind.Jump, 4, jumpSkillEle.skill_item_no.ToString());
        this.ShortcutSave<SpecialShortcutData>(jump, ShortcutKind.Jump, 10, jumpSkillEle.skill_item_no.ToString());
        this.ShortcutSave<SpecialShortcutData>(jump, ShortcutKind.Jump, 16, jumpSkillEle.skill_item_no.ToString());
        this.ShortcutSave<SpecialShortcutData>(jump, ShortcutKind.Jump, 22, jumpSkillEle.skill_item_no.ToString());
        this.ShortcutSave<SpecialShortcutData>(jump, ShortcutKind.Jump, 28, jumpSkillEle.skill_item_no.ToString());
        this.ShortcutSave<SpecialShortcutData>(step, ShortcutKind.Step, 5, stepSkillEle.skill_item_no.ToString());
        this.ShortcutSave<SpecialShortcutData>(step, ShortcutKind.Step, 11, stepSkillEle.skill_item_no.ToString());
        this.ShortcutSave<SpecialShortcutData>(step, ShortcutKind.Step, 17, stepSkillEle.skill_item_no.ToString());
        this.ShortcutSave<SpecialShortcutData>(step, ShortcutKind.Step, 23, stepSkillEle.skill_item_no.ToString());
        this.ShortcutSave<SpecialShortcutData>(step, ShortcutKind.Step, 29, stepSkillEle.skill_item_no.ToString());
    }

    /// <summary> エモーションショートカットをリセット rank3設定前のバージョン </summary>
    private void SetDefaultEmotionShortcutData_OldSetting()
    {
        // Resets each emotion slot from 0 to SHORTCUT_MAX_COUNT - 1 for the logged-in character.
        for (int i = 0; i < SHORTCUT_MAX_COUNT; i++)
        {
            myEmotionCharaShortcut.ShortcutReset(i, m_loginCharaNo);
        }
    }


    /// <summary> ラーニングランクによってデフォルトのショートカット設定を行う </summary>
    public void SetDefaultShortcutData(InventoryListResponsePacket.Bag[] _bag)
    {
        // The same master array feeds both the general and the emotion setup, since it is passed
        // as both element interface arrays. The coroutine is started last, after both synchronous
        // saves have finished.
        DefaultShortcutElement[] defaultEles = GlobalResources.GLOBAL_RESOURCES.defaultShortcutData.elements;

        //デフォルトのショートカットをセット
        SetShortcutData(_bag, defaultEles);

        //デフォルトであるエモーションショートカットをセット
        SetEmotionShortcutData(defaultEles);

        //スキルラーニングランクの基づくデフォルトショートカットをセット
        StartCoroutine(ShortcutSkillLearningCheck());
    }

    //ショートカットデータを生成(データ1つ分)----------------------------------------------
    private ItemShortcutData SetItemShortcutData(InventoryListResponsePacket.Bag[] _bag, int _itemNo)
    {
        // Both initial values are overwritten before use; the method returns on the first bag
        // entry whose item number matches.
        ItemInfo itemInfo = default(ItemInfo);
        ItemElement ele = default(ItemElement);

        // Linear scan in which the earlier entry wins when two share an item number; e.g. entries
        // A with unique number 10 and A with unique number 11 give a shortcut for 10.
        for (int j = 0; j < _bag.Length; j++)
        {
            //入っているアイテムを走査
            if (_bag[j].itemNo != _itemNo)
                continue;

            // The shortcut is keyed by the entry's unique number, which SetShortcutData later
            // saves as the key string.
            ItemShortcutData itemData = new ItemShortcutData(_bag[j].itemUniqueNo);

            //ステータスから情報を設定
            itemInfo = new ItemInfo(_bag[j].itemUniqueNo, _bag[j].itemNo, _bag[j].itemCount);
            //マスターから情報を設定
            ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.m_itemNo);
            // Name and icon come from the item master, looked up by item number; count and unique
            // number come from the bag entry.
            itemInfo.m_itemName = ele.jpName;
            itemInfo.m_itemTexture = ele.iconPath;
            itemData.itemInfo = itemInfo;

            return itemData;
        }

        // No matching entry yields null, which both builders treat as a reason to skip the
        // element.
        return null;
    }

    //スペシャルショートカット生成-------------------
    private SpecialShortcutData SetSpecialShortcutData(SkillItemElement.SkillTrigger _trigger, ref SkillItemElement _ele)
    {
        SpecialShortcutData r = default(SpecialShortcutData);

        // Looked up only when the caller's cached element is still null; the result is written
        // back through ref so the caller keeps it.
        if (_ele == null)
            _ele = GlobalResources.GLOBAL_RESOURCES.skillItemData.Find(e => e.trigger == (int)_trigger);

        // A new data object is built on every call, even when the element was cached, so slots
        // share the skill element but not the shortcut data.
        r = new SpecialShortcutData(_ele);

        return r;
    }
}
