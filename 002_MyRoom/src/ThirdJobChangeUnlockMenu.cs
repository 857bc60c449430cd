/*
 * Shows a confirmation panel for unlocking a third job and runs the unlock. Init looks up the
 * job's unlock settings, fills the four condition rows (level, two mastered jobs, cost items) and
 * tallies held materials from the menu manager's item list. The OK button is enabled only when all
 * conditions pass. On OK, LiberationJob calls the server, then shows a success or failure window.
 * After success, a job change call follows and player, storage and item data are reloaded before
 * returning to the main menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThirdJobChangeUnlockMenu : UiPanelControl
{
    [SerializeField]
    UILabel m_TitleLabel = null;
    [SerializeField]
    UILabel m_MsgLabel = null;
    [SerializeField]
    UILabel m_OKButtonLabel = null;
    [SerializeField]
    UILabel m_CancelButtonLabel = null;
    [SerializeField]
    UILabel m_NeedMatLabel = null;
    [SerializeField]
    UISprite m_OKButtonSprite = null;
    [SerializeField]
    UILabel[] m_ConditionDescLabels = null;
    [SerializeField]
    UILabel[] m_ConditionResultLabels = null;
    [SerializeField]
    BoxCollider m_OKButtonCollider = null;

    /// <summary>
    /// Set on any handled click or back key and cleared every frame by Update, so at most one input
    /// is acted on per frame.
    /// </summary>
    bool m_isClick;
    /// <summary>
    /// Cleared while server calls and result windows run so the back key cannot leave mid-unlock,
    /// and restored when they finish.
    /// </summary>
    bool m_isBackKey;
    /// <summary>
    /// Item number mapped to (item unique number → count), so several held stacks of one item can
    /// be summed by HasCostItem.
    /// </summary>
    CompactDictionary<int, CompactDictionary<long, int>> m_MatItemDict;
    JobElement m_JobInfo;

    /// <summary>
    /// SetFocus runs here, before Init, so the focus list reflects the OK collider's state at Awake
    /// time.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_isBackKey = true;
        SetText();
        m_MatItemDict = new CompactDictionary<int, CompactDictionary<long, int>>();
        SetFocus();
    }

    void SetText()
    {
        m_TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)5898);
        m_MsgLabel.text = StringTable.GetStringTable((StringTable.TableData)5899);
        m_OKButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3187);
        m_CancelButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2);
        m_NeedMatLabel.text = StringTable.GetStringTable((StringTable.TableData)5897);
        // Every result row starts with text 5904 until CheckJobChangeCondition rewrites rows by
        // pass/fail.
        for (int i = 0; i < m_ConditionResultLabels.Length; i++)
        {
            m_ConditionResultLabels[i].text = StringTable.GetStringTable((StringTable.TableData)5904);
        }
        SetDescription();
    }

    void SetDescription()
    {
        // Placeholder arguments (0 and empty strings) fill the formats until Init supplies real
        // values.
        m_ConditionDescLabels[0].text = string.Format(StringTable.GetStringTable((StringTable.TableData)5900), 0);
        m_ConditionDescLabels[1].text = string.Format(StringTable.GetStringTable((StringTable.TableData)5901), "");
        m_ConditionDescLabels[2].text = string.Format(StringTable.GetStringTable((StringTable.TableData)5901), "");
        m_ConditionDescLabels[3].text = string.Format(StringTable.GetStringTable((StringTable.TableData)5902), "", 0);
    }

    void SetDescription(SecondFeatureSettingElement ele)
    {
        m_ConditionDescLabels[0].text = string.Format(StringTable.GetStringTable((StringTable.TableData)5900), ele.unlockLevel);
        // Master job i goes to row i + 1, so rows 1 and 2 hold the required jobs and row 3 is left
        // for items.
        for (int i = 0; i < ele.needMasterJobIDList.Count; i++)
        {
            JobElement elem = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(ele.needMasterJobIDList[i]);
            m_ConditionDescLabels[i + 1].text = string.Format(StringTable.GetStringTable((StringTable.TableData)5901), elem.name);
        }
        // Every cost item writes to row 3, so with several item keys only the last enumerated one
        // remains visible.
        foreach (var itemid in ele.unlockItemDict.Keys)
        {
            var itemelem = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemid);
            m_ConditionDescLabels[3].text = string.Format(StringTable.GetStringTable((StringTable.TableData)5902), itemelem.jpName, ele.unlockItemDict[itemid]);
        }
    }

    /// <summary>
    /// Resets the click guard once per frame; see m_isClick.
    /// </summary>
    void Update()
    {
        m_isClick = false;
    }

    /// <summary>
    /// Must be called before HasCostItem, which indexes m_MatItemDict by every unlock item id and
    /// relies on m_JobInfo.
    /// </summary>
    public void Init(JobElement jobInfo)
    {
		SecondFeatureSettingElement ele = GlobalResources.GLOBAL_RESOURCES.secondFeatureSettingData.find (jobInfo.id);
        SetDescription(ele);
        m_MatItemDict.Clear();
        var objkeys = ele.unlockItemDict.Keys;
        // Builds one inner dictionary per required item, holding only inventory entries whose
        // itemNo matches; an item not held gets an empty dictionary and sums to 0.
        foreach (var itemid in objkeys)
        {
            m_MatItemDict.Add(itemid, new CompactDictionary<long, int>());
            foreach (var itm in ThirdJobChangeMenuManager.Inst.ItemList)
            {
                if (itm.itemNo == itemid)
                {
                    m_MatItemDict[itemid].Add(itm.itemUniqueNo, itm.itemCount);
                }
            }
        }
        m_JobInfo = jobInfo;
        CheckJobChangeCondition(ele);
    }

    /// <summary>
    /// Each check runs even after one fails, because each also writes its own row's result text;
    /// the &amp;= chain only decides the OK button state.
    /// </summary>
    void CheckJobChangeCondition(SecondFeatureSettingElement ele)
    {
        bool isActive = true;
        PlayerStatus player = PlayerController.inst.playerStatus;
        bool isLevel = IsJobChangeLevel(player.level, ele.unlockLevel);
        m_ConditionResultLabels[0].text = StringTable.GetStringTable((StringTable.TableData)(isLevel ? 5903 : 5904));
        isActive &= isLevel;
        // Requires needMasterJobIDList to have at least two entries; rows 1 and 2 are tied to
        // entries 0 and 1.
        isActive &= IsJobMaster(1, ele.needMasterJobIDList[0]);
        isActive &= IsJobMaster(2, ele.needMasterJobIDList[1]);
        isActive &= HasCostItem();
        ChangeEnebleOKButton(isActive);
    }

    bool IsJobChangeLevel(int nowLevel, int needLevel)
    {
        return nowLevel >= needLevel;
    }

    /// <summary>
    /// Writes text 5903 to the given row when the job is mastered, 5904 otherwise, and returns the
    /// same verdict.
    /// </summary>
    bool IsJobMaster(int labelID, int jobID)
    {
        if (ThirdJobChangeMenuManager.Inst.IsMaster(jobID))
        {
            m_ConditionResultLabels[labelID].text = StringTable.GetStringTable((StringTable.TableData)5903);
            return true;
        }
        m_ConditionResultLabels[labelID].text = StringTable.GetStringTable((StringTable.TableData)5904);
        return false;
    }

    /// <summary>
    /// Re-reads the settings from m_JobInfo instead of taking them as a parameter.
    /// </summary>
    bool HasCostItem()
    {
        int currentItemNum;
        bool isActive = true;
        SecondFeatureSettingElement ele = GlobalResources.GLOBAL_RESOURCES.secondFeatureSettingData.find(m_JobInfo.id);
        var keyobj = ele.unlockItemDict.Keys;
        // Sums all stacks of each required item; e.g. stacks of 3 and 4 against a cost of 5 give 7
        // ≥ 5, so that item passes. Every item must pass for row 3 to get 5903.
        foreach (int itemid in keyobj)
        {
			ItemElement itemele = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemid);
            currentItemNum = 0;
            var itemEnu = m_MatItemDict[itemid].GetEnumerable();
            foreach (var item in itemEnu)
            {
                currentItemNum += item.Value;
            }
            isActive &= currentItemNum >= ele.unlockItemDict[itemid];
        }
        if(isActive)
        {
            m_ConditionResultLabels[3].text = StringTable.GetStringTable((StringTable.TableData)5903);
        }
        else
        {
            m_ConditionResultLabels[3].text = StringTable.GetStringTable((StringTable.TableData)5904);
        }
        return isActive;
    }

    /// <summary>
    /// The guard is set even when the clicked object matches neither name, so any click uses up the
    /// frame's input.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        if (!m_isClick)
        {
            string name = component.name;
            if (name != null)
            {
                // Buttons are matched by GameObject name.
                if (name == "Ok")
                {
                    StartCoroutine(ClickOKButton());
                }
                else if (name == "Cancel")
                {
                    ThirdJobChangeMenuManager.Inst.ChangeMainMenu();
                }
            }
            m_isClick = true;
        }
    }

    /// <summary>
    /// Ignored while m_isBackKey is false, i.e. during the unlock flow.
    /// </summary>
    public override void OnBackKey()
    {
        if (m_isBackKey)
        {
            if (!m_isClick)
            {
                ThirdJobChangeMenuManager.Inst.ChangeMainMenu();
                m_isClick = true;
            }
        }
    }

    IEnumerator ClickOKButton()
    {
        yield return StartCoroutine(LiberationJob());
    }

    /// <summary>
    /// Gray color and a disabled collider together block the OK button both visually and for input.
    /// </summary>
    void ChangeEnebleOKButton(bool isActive)
    {
        m_OKButtonSprite.color = isActive ? Color.white : Color.gray;
        m_OKButtonLabel.color = isActive ? Color.white : Color.gray;
        m_OKButtonCollider.enabled = isActive;
    }

    /// <summary>
    /// The connect dialog covers only the server call; the result window is shown after it is
    /// removed.
    /// </summary>
    IEnumerator LiberationJob()
    {
        m_isBackKey = false;
        ServerApiResult res = ServerApiResult.None;
        CommonUtilBase.CreateConnectDialog();
        yield return (CommonApi.LiberationJobStart((arg1) => res = arg1, m_JobInfo.id));
        CommonUtilBase.DeleteConnectDialog();
        // Any result other than GAMEAPIRESULT_OK, including None when the callback never set it,
        // is treated as failure.
        if (res != ServerApiResult.GAMEAPIRESULT_OK)
        {
            yield return StartCoroutine(UnlockFailedMessage());
            yield break;
        }
        yield return StartCoroutine(UnlockSuccessMessage());
    }

    void SetFocus()
    {
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }

    /// <summary>
    /// Cancel is always focusable; OK is added only if its collider is enabled when this is called.
    /// </summary>
    List<GameObject> GetFocusObjList()
    {
        var res = new List<GameObject>();
        res.Add(m_CancelButtonLabel.transform.parent.gameObject);
        if (m_OKButtonCollider.enabled)
        {
            res.Add(m_OKButtonLabel.transform.parent.gameObject);
        }
        return res;
    }

    /// <summary>
    /// Runs after a successful unlock. It performs a second server call for the job change, and its
    /// result picks the window text and whether equipment and skills are removed.
    /// </summary>
    IEnumerator UnlockSuccessMessage()
    {
        EffectManager.inst.StartJob2Effect();
        m_isBackKey = false;
        ServerApiResult res = ServerApiResult.None;
        int takeOff = 0;
        CommonUtilBase.CreateConnectDialog();
        // takeOff receives the second callback argument but is not read afterwards.
        yield return CommonApi.JobChangeStart((arg1, arg2) => { res = arg1; takeOff = arg2; }, m_JobInfo.id);
        CommonUtilBase.DeleteConnectDialog();
        var unlockSuccessUIFab = CommonApiBase.CreateUi(Module.gxo<string>(3310789000u), Module.gxn<string>(4023869477u));
        OKWindow unlockSuccess = unlockSuccessUIFab.AddComponent<OKWindow>();
        unlockSuccess.SetButtonText(StringTable.GetStringTable((StringTable.TableData)10));
        if (res == ServerApiResult.GAMEAPIRESULT_OK)
        {
            unlockSuccess.SetText(StringTable.GetStringTable((StringTable.TableData)5898), string.Format(StringTable.GetStringTable((StringTable.TableData)3188), m_JobInfo.name));
        }
        else
        {
            unlockSuccess.SetText(StringTable.GetStringTable((StringTable.TableData)2170), StringTable.GetStringTable((StringTable.TableData)2171));
        }
        unlockSuccess.SetModal();
        // The window is assumed to hide its own GameObject when closed; the coroutine polls each
        // frame until then, then destroys it.
        while(unlockSuccessUIFab.activeSelf)
        {
            yield return null;
        }
        GameObject.DestroyImmediate(unlockSuccessUIFab);
        CommonUtilBase.CreateConnectDialog();
        // Status and storage are fetched here and again below, so on success they are loaded twice
        // around the equipment and skill removal.
        if (res == ServerApiResult.GAMEAPIRESULT_OK)
        {
            yield return ThirdJobChangeMenuManager.Inst.StartCoroutine(ThirdJobChangeMenuManager.Inst.GetCharcterStatus());
            yield return ThirdJobChangeMenuManager.Inst.StartCoroutine(ThirdJobChangeMenuManager.Inst.GetJobStrageInfo());
            yield return ThirdJobChangeMenuManager.Inst.StartCoroutine(ThirdJobChangeMenu.RemoveEquip());
            yield return ThirdJobChangeMenu.RemoveSkill();
        }
        // These reloads run whatever the job change result, so the main menu reflects current data
        // even after a failed change.
        yield return ThirdJobChangeMenuManager.Inst.GetMyItem();
        yield return ThirdJobChangeMenuManager.Inst.GetJobStrageInfo();
        yield return ThirdJobChangeMenuManager.Inst.GetCharcterStatus();
        CommonUtilBase.DeleteConnectDialog();
        ThirdJobChangeMenuManager.Inst.ChangeMainMenu();
        m_isBackKey = true;
    }

    /// <summary>
    /// Shows the failure window, waits for it to close, and only then re-enables the back key; the
    /// menu stays on this panel.
    /// </summary>
    IEnumerator UnlockFailedMessage()
    {
        var unlockSuccessUIFab = CommonApiBase.CreateUi(Module.gxl<string>(3341118687u), Module.gxp<string>(2312996504u));
        OKWindow unlockSuccess = unlockSuccessUIFab.AddComponent<OKWindow>();
        unlockSuccess.SetButtonText(StringTable.GetStringTable((StringTable.TableData)10));
        unlockSuccess.SetText(StringTable.GetStringTable((StringTable.TableData)5898), StringTable.GetStringTable((StringTable.TableData)3189));
        unlockSuccess.SetModal();
        while (unlockSuccessUIFab.activeSelf)
        {
            yield return null;
        }
        GameObject.DestroyImmediate(unlockSuccessUIFab);
        m_isBackKey = true;
    }
}
