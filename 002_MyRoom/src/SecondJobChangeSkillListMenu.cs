/*
 * Shows, for one second job, a scrolling list of skill bars and a side panel with the selected
 * skill's description, name, icon and frame. The bars come from that job's skill tree nodes that
 * are displayable and learned. Awake must run before Init: it creates the bar list and the focus
 * controller that Init refills. Clicks are routed by object name through OnChildClick, and a flag
 * cleared every frame lets only one click or back key through per frame. Confirming runs a
 * coroutine on the menu manager that sends the selected skill to the server, clears shortcut slots
 * tied to the previously registered master skill, reloads job storage and then shows this panel
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 2次職転職時選択したスキル一覧メニュー
/// </summary>
public class SecondJobChangeSkillListMenu : UiPanelControl
{
    /// <summary> 左サイドのタイトルテキスト </summary>
    [SerializeField] UILabel m_LeftTitleLabel;
    /// <summary> 右サイドのタイトルテキスト </summary>
    [SerializeField] UILabel m_RightTitleLabel;
    /// <summary> 決定ボタンテキスト </summary>
    [SerializeField] UILabel m_OKButtonLabel;
    /// <summary> 戻るボタンテキスト </summary>
    [SerializeField] UILabel m_BackButtonLabel;
    /// <summary> スキル説明パネル </summary>
    [SerializeField] ItemDescPanel m_SkillDescPanel;
    /// <summary> スキル名ラベル </summary>
    [SerializeField] UILabel m_SkillNameLabel;
    /// <summary> スキルアイコンスプライト </summary>
    [SerializeField] UISprite m_SkillIconSprite;
    /// <summary> スキルアイコン枠スプライト </summary>
    [SerializeField] UISprite m_SkillFrameSprite;
    /// <summary> スキル一覧スクロールバーパネル </summary>
    [SerializeField] ScrollBarPanel_lambda m_ScrollBarPanel;
    /// <summary> 決定ボタン画像 </summary>
    [SerializeField] UISprite m_OKButtonSprite;
    /// <summary> 決定ボタン </summary>
    [SerializeField] GameObject m_OKButton;

    /// <summary> クリック時ボタン表示切替 </summary>
    bool m_isClick = false;
    /// <summary> バックキー処理有効フラグ </summary>
    bool m_isBackKey = false;
    /// <summary> マスタースキル表示管理フラグ </summary>
    bool m_isMaster = false;
    /// <summary> 選択中職業情報 </summary>
    JobElement m_JobInfo;
    /// <summary> バー保持リスト </summary>
    List<SecondJobChangeSkillBar> m_SkillBarList;
    /// <summary> 選択中スキル保持用変数 </summary>
    SecondJobChangeSkillBar m_NowSelectBar;
    /// <summary> フォーカス制御インスタンス </summary>
    UIFocusableComponent m_FocusCom;

    /// <summary>
    /// 起動時処理
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_isBackKey = false;
        // The list must exist before SetFocus, because GetFocsuObjList walks it; at this point it
        // is empty, so the first focus set holds only the buttons and description parts.
        m_SkillBarList = new List<SecondJobChangeSkillBar>();
        SetText();
        SetFocus();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="selectBar"></param>
    public void Init(SecondJobChangeMenuBar selectBar)
    {
        m_JobInfo = selectBar.JobInfo;
        // A rank 1 job never shows the confirm button; for other ranks it shows only when the
        // chosen menu bar's state is Master, and SetSkillDesc can still hide it per skill.
        if (m_JobInfo.jobRank == 1)
        {
            m_isMaster = false;
            m_OKButton.SetActive(false);
        }
        else
        {
            m_isMaster = (selectBar.JobState == SecondJobChangeMenuBar.SecondJobState.Master);
            m_OKButton.SetActive(m_isMaster);
        }
        CreateBar();
        // Focus parts are rebuilt after CreateBar so the new bars can take focus, and the back key
        // is enabled only once the panel has data.
        m_FocusCom.SetParts(GetFocsuObjList(), true);
        m_isBackKey = true;
    }

    /// <summary>
    /// 画面内テキスト設定
    /// </summary>
    void SetText()
    {
        m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SELECT_JOB_SKILL_TITLE);
        m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.JOB_CHANGE_BUTTON);
        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BACK_BUTTON);
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    void Update()
    {
        // Clearing the flag each frame means any further clicks in the same frame as a handled one
        // are dropped.
        m_isClick = false;
    }

    /// <summary>
    /// 各コンポーネント押下時の処理
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {
        if (m_isClick)
        {
            return;
        }
        m_isClick = true;
        string name = component.name;
        // Names that match none of the cases are ignored.
        switch (name)
        {
            default:
                break;
            case Module.f2d6ba0973c447f2bf5bc333b0f93484:
                ClickBackButton();
                break;
            case Module.f5fc09f8ab3949b9a0edbff90408f326:
                ClickBar(component);
                break;
            case Module.f8862fe4122e411d93f4f76f75076ac4:
                // The coroutine runs on the manager because this object is deactivated on the next
                // line, and Unity stops coroutines on an inactive object; ClickOKButton
                // reactivates the panel when it ends.
                SecondJobChangeMenuManager.Inst.StartCoroutine(ClickOKButton());
                gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// 戻るボタン押下時の処理
    /// </summary>
    public override void OnBackKey()
    {
        if (m_isBackKey && !m_isClick)
        {
            m_isClick = true;
            ClickBackButton();
        }
    }

    /// <summary>
    /// 決定ボタン押下時の処理
    /// </summary>
    IEnumerator ClickOKButton()
    {
        // Starting from FAIL means that if the callback never sets a result, the error window path
        // is taken.
        ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
        // The back key stays off while the request and dialogs are pending, and it is turned back
        // on at the end of both branches.
        m_isBackKey = false;
        CommonUtil.CreateConnectDialog();
        // The number sent is the highest learned level on the node, not the node's own item: if
        // the node holds a level 1 item and level 3 of that node is learned, the level 3 item
        // number is sent.
        int newSkillNo = GetSkillLearningMaxLevel(m_NowSelectBar.SkillNode.skillItem.skill_item_no).skill_item_no;
        yield return CommonApi.ModifyJobStrageInfo((res) => { result = res; }, m_JobInfo.id, newSkillNo);
        CommonUtil.DeleteConnectDialog();

        if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            // This runs before the job storage reload below, so it still reads the previously
            // registered master skill from JobStrageList.
            RemoveShortCutPreMasterSkill(newSkillNo);
            OKWindowWithFrame okFrame = OKWindowWithFrame.Create(false);
            okFrame.SetModal();
            okFrame.SetMsg(
                StringTable.GetStringTable(StringTable.TableData.SELECT_JOB_SKILL_TITLE),
                    string.Format(StringTable.GetStringTable(StringTable.TableData.JOB_SKILL_CONFIRM_MESSAGE), m_NowSelectBar.SkillNode.skillItem.japanese_name),
                        StringTable.GetStringTable(StringTable.TableData.JOB_SKILL_CONFIRM_COST));
            // A destroyed Unity object compares as false, so this loop waits until the player
            // closes the dialog.
            while (okFrame)
            {
                yield return null;
            }

            CommonUtil.CreateConnectDialog();
            // Yielding on the manager's coroutine holds this one until job storage has been
            // reloaded.
            yield return SecondJobChangeMenuManager.Inst.StartCoroutine(SecondJobChangeMenuManager.Inst.GetJobStrageInfo());
            CommonUtil.DeleteConnectDialog();
        }
        else
        {
            OKWindow okWindow = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, Module.f17c98d429a045e5a0bec942a101f336).AddComponent<OKWindow>();
            okWindow.SetText(
                StringTable.GetStringTable(StringTable.TableData.JOB_CHANGE_ERROR_TITLE),
                    StringTable.GetStringTable(StringTable.TableData.SERVER_ERROR_MESSAGE));
            okWindow.SetButtonText(StringTable.GetStringTable(StringTable.TableData.WINDOW_BUTTON_YES));
            okWindow.SetModal();
            while (okWindow)
            {
                yield return null;
            }
        }

        gameObject.SetActive(true);
        m_isBackKey = true;
    }

    /// <summary>
    /// 登録済みマスタースキル情報の削除
    /// </summary>
    void RemoveShortCutPreMasterSkill(int newSkillNo)
    {
        // If no storage entry matches the current job id, this fresh instance is what the checks
        // below read.
        JobStrageRespons.JobStrageInfo jobStrageInfo = new JobStrageRespons.JobStrageInfo();
        foreach (var jobInfo in SecondJobChangeMenuManager.Inst.JobStrageList)
        {
            if (m_JobInfo.id != jobInfo.job_no)
            {
                continue;
            }
            jobStrageInfo = jobInfo;
            break;
        }

        //マスタースキルを取得
        int removeSkill = jobStrageInfo.master_skillitem_no;

        //2職のマスタースキルに未登録の場合は何もしない
        if (removeSkill == 0)
        {
            return;
        }

        //登録済みと同じスキルの場合は何もしない
        if (newSkillNo == removeSkill)
        {
            return;
        }

        //装備から同一のマスタースキルのスロットを削除
        int[] skillSlotIndex = ShortCutManager.m_inst.myCharaShortcut.GetSkillIndexs(removeSkill);
        for ( int i = 0; i < skillSlotIndex.Length; ++i )
        {
            ShortCutManager.m_inst.ShortcutReset(skillSlotIndex[i]);
        }
        ShortCutManager.m_inst.ShortCutButtonUpdate();
    }

    /// <summary>
    /// 習得済みからマックスレベルのスキルを取得
    /// </summary>
    /// <param name="skillNodeID"></param>
    /// <returns></returns>
    SkillItemElement GetSkillLearningMaxLevel(int skillNodeID)
    {
        // Walks the learned list and replaces the current element with learned entries on the same
        // skill node that have an equal or higher skill_level. It returns null when no learned entry matched,
        // and callers treat null as "not learned": the bar is skipped and the OK button is hidden.
        SkillItemElement nowSelectElement = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(skillNodeID);
        bool available = false;
        foreach (int skillItemNo in SecondJobChangeMenuManager.Inst.LearningSkillList)
        {
            SkillItemElement skillItemDataElement = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(skillItemNo);
            // The node test compares against the element picked so far, and each new match raises
            // the bar. With learned entries of levels 3 then 2 on a level 1 node, level 3 replaces
            // level 1 and level 2 then fails, so level 3 is returned. With equal levels, the last
            // one in the list wins.
            if (nowSelectElement.skill_level <= skillItemDataElement.skill_level
                    && GlobalResources.GLOBAL_RESOURCES.skillItemData.CompareSkill_Node(skillItemDataElement.skill_item_no, nowSelectElement.skill_item_no))
            {
                available = true;
                nowSelectElement = skillItemDataElement;
            }
        }

        if (available == false)
        {
            nowSelectElement = null;
        }

        return nowSelectElement;
    }

    /// <summary>
    /// 戻るボタン押下時の処理
    /// </summary>
    void ClickBackButton()
    {
        SecondJobChangeMenuManager.Inst.ChangeMainMenu();
    }

    /// <summary>
    /// アイコン押下時の処理
    /// </summary>
    /// <param name="obj"></param>
    void ClickBar(GameObject obj)
    {
        // Clicking the bar that is already selected does nothing, so it is never deselected.
        if (obj == m_NowSelectBar.gameObject)
        {
            return;
        }
        SecondJobChangeSkillBar nextSelectBar = obj.GetComponent<SecondJobChangeSkillBar>();
        nextSelectBar.Select();
        // The new bar is selected before the old one is cleared, and the description then follows
        // the new bar.
        m_NowSelectBar.NonSelect();
        m_NowSelectBar = nextSelectBar;
        SetSkillDesc(nextSelectBar.SkillNode);
    }

    /// <summary>
    /// 表示対象スキル一覧の取得
    /// </summary>
    /// <returns></returns>
    List<SkillTreeNodeElement> GetDispSkillList()
    {
        List<SkillTreeNodeElement> ret = new List<SkillTreeNodeElement>();
        foreach (SkillTreeNodeElement ele in GlobalResources.GLOBAL_RESOURCES.skillTreeNodeList)
        {
            // Only nodes of the current job are kept, in the global list's order, which becomes
            // the bar order.
            if (ele.jobNo != m_JobInfo.id)
            {
                continue;
            }
            ret.Add(ele);
        }
        return ret;
    }

    /// <summary>
    /// スキルバー作成処理
    /// </summary>
    void CreateBar()
    {
        // Old bars are cleared first so calling Init again does not add duplicates.
        BarDestroy();
        List<SkillTreeNodeElement> list = GetDispSkillList();
        foreach (SkillTreeNodeElement ele in list)
        {
            if (ele.skillItem == null)
            {
                continue;
            }

            // Only nodes whose condition_display is 1 are listed; nodes without a skill item or
            // not yet learned are skipped too.
            if (ele.skillItem.condition_display != 1)
            {
                continue;
            }

            if (GetSkillLearningMaxLevel(ele.skillItem.skill_item_no) == null)
            {
                continue;
            }

            SecondJobChangeSkillBar bar = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, Module.f03167659cd34c098f8cffd417f11528, true).GetComponent<SecondJobChangeSkillBar>();
            m_SkillBarList.Add(bar);
            bar.SkillNode = ele;
            m_ScrollBarPanel.AddBar(bar.gameObject, this);
            // Toggling the object off and on re-runs the bar's disable and enable handling now
            // that SkillNode has been assigned.
            bar.gameObject.SetActive(false);
            bar.gameObject.SetActive(true);
        }
        m_ScrollBarPanel.ScrollReset(false);
        // The first bar starts selected; with no bars the description is blanked and the confirm
        // button is hidden.
        if (m_SkillBarList.Count != 0)
        {
            m_NowSelectBar = m_SkillBarList[0];
            SetSkillDesc(m_SkillBarList[0].SkillNode);
            m_SkillBarList[0].Select();
        }
        else
        {
            SetSkillDesc(null);
        }
    }
    
    /// <summary>
    /// スキル説明表示処理
    /// </summary>
    /// <param name="ele"></param>
    void SetSkillDesc(SkillTreeNodeElement ele)
    {
        // With no skill, the labels are emptied and fixed placeholder sprites from the novice
        // atlas are shown.
        if (ele == null)
        {
            m_SkillDescPanel.DescText = string.Empty;
            m_SkillNameLabel.text = string.Empty;
            m_SkillIconSprite.atlas = AtlasResources.inst.novice_atlas1;
            m_SkillIconSprite.spriteName = Module.f09cb1af3f73421a9bfd4c135d79fb26;
            m_SkillFrameSprite.atlas = AtlasResources.inst.novice_atlas1;
            m_SkillFrameSprite.spriteName = Module.gxo<string>(1186936187u);
            m_OKButton.SetActive(false);
            return;
        }

        SkillDescription desc = new SkillDescription(ele.skillItem);
        m_SkillDescPanel.DescText = desc.GetDescriptionText();
        m_SkillNameLabel.text = ele.skillItem.japanese_name;
        AtlasResources.inst.SetSkillSpriteAtlas(m_SkillIconSprite, ele.skillItem.icon_texture_name);

        SkillItemElement availableElement = GetSkillLearningMaxLevel(ele.skillItem.skill_item_no);
        m_RightTitleLabel.text = ele.skillItem.japanese_name;
        // The frame reuses whatever atlas SetSkillSpriteAtlas chose for the icon.
        m_SkillFrameSprite.atlas = m_SkillIconSprite.atlas;
        m_SkillFrameSprite.spriteName = Module.f76e699bd9b141f799307b335de65663;

        // The button shows only in master mode, for a learned skill, and when the learned
        // element's isMasterRegist is not 2.
        if (m_isMaster == false || availableElement == null || availableElement.isMasterRegist == 2)
        {
            m_OKButton.SetActive(false);
        }
        else
        {
            m_OKButton.SetActive(true);
        }
    }

    /// <summary>
    /// バー削除処理
    /// </summary>
    void BarDestroy()
    {
        // The list is only cleared here; the scroll panel destroys the bar objects themselves.
        m_SkillBarList.Clear();
        m_ScrollBarPanel.AllBarDestroy();
    }

    /// <summary>
    /// フォーカス制御神イサンタンス作成
    /// </summary>
    void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocsuObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }

    /// <summary>
    /// フォーカス制御対象リスト作成処理
    /// </summary>
    /// <returns></returns>
    List<GameObject> GetFocsuObjList()
    {
        // Focus order is the skill bars, then the back button (the parent of its label), then the
        // description panel's parts, then the confirm button.
        List<GameObject> ret = new List<GameObject>();
        foreach (SecondJobChangeSkillBar bar in m_SkillBarList)
        {
            ret.Add(bar.gameObject);
        }
        ret.Add(m_BackButtonLabel.transform.parent.gameObject);
        ret.AddRange(m_SkillDescPanel.GetFocusObjList());
        ret.Add(m_OKButton);
        return ret;
    }
}
