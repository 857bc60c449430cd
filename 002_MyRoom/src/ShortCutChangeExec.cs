/*
 * Shows a confirmation panel for replacing the entry in one shortcut slot: the "before" entry is
 * shown beside the "after" entry. Create instantiates the prefab and Init stores both entries and
 * draws each column through ShortCutLabelSet. Pressing OK runs ShortCutRejist, which saves or
 * clears the slot through ShortCutManager, refreshes the shortcut buttons, hides this panel and
 * opens an OK window. Closing that window passes true to the caller's callback and destroys the
 * panel. Cancel and the back key pass false and destroy the panel at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShortCutChangeExec : UiPanelControl
{
    private const string SKILL_LEVEL_LABEL = "";

    [SerializeField]
    private UILabel[] WordingLabels;

    [SerializeField]
    private UILabel[] m_shortCutName = new UILabel[(int)ShortCutType.Max];
    [SerializeField]
    private UILabel[] m_skillLevelLabel = new UILabel[(int)ShortCutType.Max];
    [SerializeField]
    private UILabel[] m_skillLevel = new UILabel[(int)ShortCutType.Max];
    [SerializeField]
    private UILabel[] m_skillUseSp = new UILabel[(int)ShortCutType.Max];
    [SerializeField]
    private UISprite[] m_itemTexture = new UISprite[(int)ShortCutType.Max];
    [SerializeField]
    private UILabel[] m_shortCutNumLabel = new UILabel[(int)ShortCutType.Max];

    /// <summary>
    /// One-based slot number: saves and resets use shortcutIndex - 1, while the number label shows
    /// it unchanged. For example, 3 saves into slot 2 and displays "3".
    /// </summary>
    private int shortcutIndex;
    /// <summary>
    /// Stored as object and cast back with "as ShortcutData". An entry that is null or not a
    /// ShortcutData reaches ".kind" as null and throws.
    /// </summary>
    private object[] m_shortCutDatas = new object[(int)ShortCutType.Max];
    /// <summary>
    /// Read only by ShortCutRejist, for the messages shown when the slot is cleared.
    /// </summary>
    private string beforeShortcutName = string.Empty;

    private enum ShortCutType
    {
        Before,
        After,
        Max
    }

    //コールバック
    private System.Action<bool> result = null;

    //staticの参照
    public static ShortCutChangeExec m_inst;

    /// <summary>
    /// ページ生成
    /// </summary>
    public static ShortCutChangeExec Create(System.Action<bool> res, object beforeData,object afterData,int index,string beforeName)
    {
        // CreateUi builds the prefab under the "ShortCut" group, and GetComponent takes this
        // script from the new object so Init can be called on it.
        ShortCutChangeExec change = CommonApiBase.CreateUi("ShortCut/Prefabs/ShortCutChangeExec", "ShortCut").GetComponent<ShortCutChangeExec>();
        change.Init(res, beforeData, afterData, index, beforeName);

        return change;
    }

    /// <summary>
    /// shortcutIndex has to be set before the two ShortCutLabelSet calls, because each one writes
    /// it into its column's number label. The result callback must be set before OK, Cancel or the
    /// back key can call it.
    /// </summary>
    private void Init(System.Action<bool> res, object beforeData, object afterData, int index, string beforeName)
    {
        result = res;
        shortcutIndex = index;

        m_shortCutDatas[(int)ShortCutType.Before] = beforeData;
        m_shortCutDatas[(int)ShortCutType.After] = afterData;

        ShortCutLabelSet(ShortCutType.Before);
        ShortCutLabelSet(ShortCutType.After);

        beforeShortcutName = beforeName;
    }

    protected override void Awake()
    {
        base.Awake();
        // Each new panel overwrites the static reference, so it points at the latest panel that
        // ran Awake.
        m_inst = this;

        //親のMessage
        WordingLabels[0].text = StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_EQUIP_MESSAGE_1);

        // The second wording label joins two table strings with a single space between them.
        WordingLabels[1].text = StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_EQUIP_MESSAGE_2) + " " + StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_EQUIP_MESSAGE_3);
        WordingLabels[2].text = StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_EQUIP_MESSAGE_4);
        WordingLabels[3].text = StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_EQUIP_MESSAGE_5);

        //ボタンの主線制御
        SetFocus();
    }

    /// <summary>
    /// Applies the "after" entry to the slot and builds the message for the confirmation window.
    /// The branch taken depends on ShortCutManager's current mode and then on the entry's kind.
    /// </summary>
    private void ShortCutRejist()
    {
        ShortcutData shortcutData = m_shortCutDatas[(int)ShortCutType.After] as ShortcutData;
        EmotionShortcutData emotionShortcutData;
        SkillShortcutData skillShortcutData;
        ItemShortcutData itemShortcutData;
        SpecialShortcutData specialShortcutData;
        string message = string.Empty;

        // In emotion mode only emotion entries are saved, into the per-character emotion
        // shortcuts. An entry of any other kind clears the slot for that player instead.
        if (ShortCutManager.m_inst.Mode == ShortcutMode.Emotion)
        {
            // The field player's number selects which character's emotion shortcuts are changed.
            int playerNo = PlayerController.inst.fieldPlayer.playerNo;
            ShortcutKind shortKind = shortcutData.kind;

            if (shortKind != ShortcutKind.Emotion)
            {
                ShortCutManager.m_inst.myEmotionCharaShortcut.ShortcutReset(shortcutIndex - 1, playerNo);
                message = string.Format(StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_EQUIP_MESSAGE_7), StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_BUTTON_NUMBER) + beforeShortcutName + StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_BUTTON_NUMBER_AFTER));
            }
            else
            {
                emotionShortcutData = shortcutData as EmotionShortcutData;

                // If the cast fails, nothing is saved and the message stays empty, but the button
                // refresh and the OK window below still run.
                if (emotionShortcutData != null)
                {
                    ShortCutManager.m_inst.myEmotionCharaShortcut.ShortcutSave(emotionShortcutData, ShortcutKind.Emotion, (shortcutIndex - 1), emotionShortcutData.emotionEle.emotion_no.ToString(), playerNo);
                    message = string.Format(StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_EQUIP_MESSAGE_6), StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_BUTTON_NUMBER) + emotionShortcutData.emotionEle.emotion_name + StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_BUTTON_NUMBER_AFTER));
                }
            }
        }
        else
        {
            // In any mode other than emotion, entries are saved through ShortCutManager's own
            // slots, with an id string that depends on the kind.
            switch (shortcutData.kind)
            {
                case ShortcutKind.Skill:
                    skillShortcutData = shortcutData as SkillShortcutData;

                    if (skillShortcutData != null)
                    {
                        // The master skill element is looked up by the entry's skill item number.
                        // Its skill_item_no becomes the saved id and its name goes into the
                        // message.
                        SkillItemElement element = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(skillShortcutData.skillInfo.skillItemNo);
                        ShortCutManager.m_inst.ShortcutSave(skillShortcutData, ShortcutKind.Skill, (shortcutIndex-1), element.skill_item_no.ToString());

                        message = string.Format(StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_EQUIP_MESSAGE_6), StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_BUTTON_NUMBER) + element.japanese_name + StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_BUTTON_NUMBER_AFTER));

                        // Asks EffectManager to load the effects tied to the newly assigned skill
                        // item.
                        EffectManager.inst.LoadEffectsBySkillItem(element);
                    }

                    break;
                case ShortcutKind.Item:

                    itemShortcutData = shortcutData as ItemShortcutData;

                    if (itemShortcutData != null)
                    {
                        // Items are saved by their unique ID rather than by an item-type number.
                        ShortCutManager.m_inst.ShortcutSave(itemShortcutData, ShortcutKind.Item, (shortcutIndex - 1), itemShortcutData.itemUniqueID.ToString());
                        message = string.Format(StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_EQUIP_MESSAGE_6), StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_BUTTON_NUMBER) + itemShortcutData.itemInfo.m_itemName + StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_BUTTON_NUMBER_AFTER));
                    }

                    break;
                case ShortcutKind.Emotion:

                    emotionShortcutData = shortcutData as EmotionShortcutData;

                    if (emotionShortcutData != null)
                    {
                        ShortCutManager.m_inst.ShortcutSave(emotionShortcutData, ShortcutKind.Emotion, (shortcutIndex - 1), emotionShortcutData.emotionEle.emotion_no.ToString());
                        message = string.Format(StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_EQUIP_MESSAGE_6), StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_BUTTON_NUMBER) + emotionShortcutData.emotionEle.emotion_name + StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_BUTTON_NUMBER_AFTER));
                    }

                    break;
                // These four kinds share SpecialShortcutData, and the save passes the entry's own
                // kind so they stay distinct.
                case ShortcutKind.Attack:
                case ShortcutKind.Jump:
                case ShortcutKind.Step:
                case ShortcutKind.SkillBoost:
                    specialShortcutData = shortcutData as SpecialShortcutData;

                    if (specialShortcutData != null)
                    {
                        ShortCutManager.m_inst.ShortcutSave(specialShortcutData, shortcutData.kind, (shortcutIndex - 1), specialShortcutData.ele.skill_item_no.ToString());
                        message = string.Format(StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_EQUIP_MESSAGE_6), StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_BUTTON_NUMBER) + specialShortcutData.ele.japanese_name + StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_BUTTON_NUMBER_AFTER));
                    }
                    break;

                // Any other kind, such as Non, clears the slot and then saves it as kind Non with
                // an empty id. This message ends with SHORT_CUT_EQUIP_MESSAGE_8 instead of the
                // button-number suffix.
                default:
                    ShortCutManager.m_inst.ShortcutReset(shortcutIndex - 1);
                    message = string.Format(StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_EQUIP_MESSAGE_7), StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_BUTTON_NUMBER) + beforeShortcutName + StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_EQUIP_MESSAGE_8));

                    ShortCutManager.m_inst.ShortcutSave(shortcutData, ShortcutKind.Non, (shortcutIndex - 1), string.Empty);
                    break;
            }
        }

        // Refreshes the shortcut buttons so they show the slot as it now stands.
        ShortCutManager.m_inst.ShortCutButtonUpdate();

        // The panel is only hidden here, not destroyed, because the OK window's callback still
        // uses result and this.gameObject.
        CommonUtilBase.SetActiveRecursively(this.gameObject, false);

        OkWindowExec.Create(
            (bool res) =>
            {
                // The caller is told true no matter what value the OK window passes in.
                result(true);
                UnityEngine.Object.DestroyImmediate(this.gameObject);
            },
            StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_EQUIP_TITLE),
            message
            );
    }

    //スキル、アイテム、エモーションのラベル再定義
    private void ShortCutLabelSet(ShortCutType in_type)
    {
        // Max is the count of columns, not a column, so it would index past the two-element
        // arrays.
        if (in_type == ShortCutType.Max)
            return;

        int type = (int)in_type;
        ShortcutData shortcutData = m_shortCutDatas[type] as ShortcutData;
        // A null entry throws here, before any widget is touched.
        ShortcutKind kind = shortcutData.kind;
        SkillShortcutData skillShortcutData;
        SkillItemElement element;
        ItemShortcutData itemData;
        ItemInfo info;
        EmotionShortcutData emotionDataB;
        EmotionElement emotionEle;
        SpecialShortcutData specialDataB;
        SkillItemElement pe;

        switch (kind)
        {
            case ShortcutKind.Skill:
                // The skill level caption and value are switched on here, then hidden again
                // further down for unique skills.
                m_skillLevelLabel[type].text = SKILL_LEVEL_LABEL;
                m_skillLevelLabel[type].enabled = true;
                m_skillLevel[type].enabled = true;
                m_skillUseSp[type].enabled = true;

                skillShortcutData = shortcutData as SkillShortcutData;

                if (skillShortcutData != null)
                {
                    element = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(skillShortcutData.skillInfo.skillItemNo);

                    AtlasResources.inst.SetSkillSpriteAtlas(m_itemTexture[type], element.icon_texture_name);
                    m_shortCutName[type].text = element.japanese_name;
                    m_skillLevel[type].text = element.skill_level.ToString();

                    // The cost label is shown when either the SP cost or the jexp cost is above
                    // zero. For SP 10 and jexp 0 the text is the formatted SP string plus a
                    // trailing space. When both are set, the jexp text is added after that space.
                    m_skillUseSp[type].enabled = (skillShortcutData.skillInfo.skillUseSp > 0) ? true : (skillShortcutData.skillInfo.skillUsejexp > 0);
                    m_skillUseSp[type].text = string.Empty;

                    if (skillShortcutData.skillInfo.skillUseSp > 0)
                    {
                        m_skillUseSp[type].text = string.Format(StringTable.GetStringTable(StringTable.TableData.SKILL_USE_SP), skillShortcutData.skillInfo.skillUseSp) + " ";
                    }

                    if (skillShortcutData.skillInfo.skillUsejexp > 0)
                    {
                        m_skillUseSp[type].text = m_skillUseSp[type].text + string.Format(StringTable.GetStringTable(StringTable.TableData.SKILL_USE_JEXP), skillShortcutData.skillInfo.skillUsejexp);
                    }

                    m_skillLevelLabel[type].enabled = !element.unique_flg;
                    m_skillLevel[type].enabled = !element.unique_flg;
                }

                break;
            case ShortcutKind.Item:

                // For items, the level caption shows the SHORT_CUT_BUTTON_ARM1 text and the level
                // value shows the item count.
                m_skillLevelLabel[type].text = StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_BUTTON_ARM1);
                m_skillLevelLabel[type].enabled = true;

                m_skillLevel[type].enabled = true;
                m_skillUseSp[type].enabled = false;

                itemData = shortcutData as ItemShortcutData;

                if (itemData != null)
                {
                    info = itemData.itemInfo;

                    if (info != null)
                    {
                        AtlasResources.inst.SetItemSpriteAtlas(m_itemTexture[type], info.m_itemTexture);
                        m_shortCutName[type].text = info.m_itemName;

                        // Only the count is written. The cost label stays disabled for items.
                        m_skillLevel[type].text = info.m_itemNum.ToString();
                    }
                }

                break;
            case ShortcutKind.Emotion:

                m_skillLevelLabel[type].enabled = false;
                m_skillLevel[type].enabled = false;
                m_skillUseSp[type].enabled = false;

                // The emotion atlas is set before the sprite name, so iconPath is looked up in
                // that atlas.
                m_itemTexture[type].atlas = AtlasResources.inst.emotion_atlas1;

                emotionDataB = shortcutData as EmotionShortcutData;

                if (emotionDataB != null)
                {
                    emotionEle = emotionDataB.emotionEle;

                    if (emotionEle != null)
                    {
                        m_shortCutName[type].text = emotionEle.emotion_name;
                        m_itemTexture[type].spriteName = emotionEle.iconPath;
                    }
                }

                break;
            case ShortcutKind.Attack:
            case ShortcutKind.Jump:
            case ShortcutKind.Step:
            case ShortcutKind.SkillBoost:
                m_skillLevelLabel[type].enabled = false;
                m_skillLevel[type].enabled = false;
                m_skillUseSp[type].enabled = false;

                // The special kinds draw their icons from the novice atlas.
                m_itemTexture[type].atlas = AtlasResources.inst.novice_atlas1;

                specialDataB = shortcutData as SpecialShortcutData;

                if (specialDataB != null)
                {
                    pe = specialDataB.ele;
                    if (pe != null)
                    {
                        m_shortCutName[type].text = pe.japanese_name;
                        m_itemTexture[type].spriteName = pe.icon_texture_name;
                    }
                    else
                    {
                        // When the entry has no element, it falls back to the same placeholder
                        // icon and "empty" caption as the default branch.
                        m_itemTexture[type].spriteName = "novice_t_skill_b_21";
                        m_shortCutName[type].text = StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_EMPTING);
                    }
                }
                break;
            // Kinds that none of the cases above match, such as Non, show as an empty slot.
            default:
                m_skillLevelLabel[type].enabled = false;
                //ラベル非アクティブで
                m_skillLevel[type].enabled = false;
                //ラベル非アクティブで
                m_skillUseSp[type].enabled = false;

                m_itemTexture[type].atlas = AtlasResources.inst.novice_atlas1;
                m_itemTexture[type].spriteName = "novice_t_skill_b_21";
                m_shortCutName[type].text = StringTable.GetStringTable(StringTable.TableData.SHORT_CUT_EMPTING);
                break;
        }

        // Both columns show the same slot number, because both entries belong to one slot.
        m_shortCutNumLabel[type].text = shortcutIndex.ToString();
    }

    /// <summary>
    /// 子供が(ボタンとかが)クリックされた時のコールバック
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        string componentName = component.name;
        // Buttons are told apart by their GameObject names, which are compared with localized
        // string-table values, so each child must be named with those same strings.
        if (componentName == null) return;

        //キャンセルは戻るのみ
        if (componentName == StringTable.GetStringTable(StringTable.TableData.CANCEL))
        {
            // Cancel calls the callback with false before destroying the panel, so the caller runs
            // while this object still exists.
            result(false);
            UnityEngine.Object.DestroyImmediate(this.gameObject);
        }
        else if (componentName == StringTable.GetStringTable(StringTable.TableData.OK))
        {
            // The panel is not destroyed on this path. ShortCutRejist hides it, and the OK
            // window's callback destroys it later.
            ShortCutRejist();
        }
    }

    /// <summary>
    /// 前のページに戻る
    /// </summary>
    public override void OnBackKey()
    {
        // The back key acts just like the Cancel button.
        result(false);
        UnityEngine.Object.DestroyImmediate(this.gameObject);
    }

    //矢印・タッチ・キー入力に対してボタンの表示を操作
    private void SetFocus()
    {
        // Focus order follows the list: Cancel first, then OK.
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        // Cancel is found by a fixed hierarchy path. OK is found as a direct child named with the
        // localized OK string. If either lookup finds nothing, Find returns null and the
        // .gameObject access throws.
        List<GameObject> objList = new List<GameObject>();

        //キャンセルボタン
        objList.Add(this.transform.Find("btn_base/btn_base_plane/btn_setting_bottom/Btn_Cancel").gameObject);
        //OKボタン
        objList.Add(this.transform.Find(StringTable.GetStringTable(StringTable.TableData.OK)).gameObject);

        return objList;
    }
}
