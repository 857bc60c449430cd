/*
 * Shows the raise screen for one guild guardian, picked by the uid given to Create. It loads guild
 * points, the guardian list and facility data from the server, then fills in the guardian's name,
 * its unspent status points and a status description. m_IsClickDisable drops input while data
 * loads and while a click is being handled. The level-up and status-up buttons hide this panel,
 * open a child window for the same uid, wait until that window is gone, then show the panel again
 * and reload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildGuardianRaiseWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel;

    [SerializeField]
    private UILabel m_LvUpButtonLabel;

    [SerializeField]
    private UILabel m_StatusUpButtonLabel;

    [SerializeField]
    private UILabel m_CloseButtonLabel;

    [SerializeField]
    private UILabel m_GPLabel;

    [SerializeField]
    private UILabel m_StatusPointLabel;

    [SerializeField]
    private UILabel m_StatusPointNumLabel;

    [SerializeField]
    private ItemDescPanel m_DescPanel;

    [SerializeField]
    private UISprite m_LvUpButtonSprite;

    [SerializeField]
    private BoxCollider m_LvUpButtonCol;

    /// <summary>
    /// True from Awake until the first ReloadInfo in Start finishes, and again while OnClickTask
    /// runs. OnBackKey and OnChildClick ignore input while it is set.
    /// </summary>
    private bool m_IsClickDisable;

    private long m_UID;

    private GuardianData[] m_GuardianData;

    /// <summary>
    /// Stays null when no guardian in m_GuardianData has m_UID, and then ReloadInfo leaves the
    /// title, button state and point count as they were.
    /// </summary>
    private GuardianData? m_SelectGuardianData;

    private FacilityData[] m_FacilityDatas;

    private UIFocusableComponent m_FocusCom;

    public GuildGuardianRaiseWindow()
    {
    }

    public static GuildGuardianRaiseWindow Create(long uid)
    {
        // The uid is assigned right after the object is created. Awake has already run by then,
        // but Start has not, so ReloadInfo in Start sees the uid.
        GuildGuardianRaiseWindow component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxl<string>(3928610404u)).GetComponent<GuildGuardianRaiseWindow>();
        component.m_UID = uid;
        return component;
    }

    protected override void Awake()
    {
        base.Awake();
        this.m_TitleLabel.text = string.Empty;
        this.m_LvUpButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.war_general_level_up);
        this.m_StatusUpButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.war_general_status_up);
        this.m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.sc_comment_0000);
        this.m_GPLabel.text = string.Empty;
        this.m_StatusPointLabel.text = StringTable.GetStringTable(StringTable.TableData.war_general_status_point);
        this.m_StatusPointNumLabel.text = string.Empty;
        // Blocks input until Start's first ReloadInfo has filled the labels.
        this.m_IsClickDisable = true;
        this.SetFocus();
    }

    private void Delete()
    {
        UnityEngine.Object.Destroy(base.gameObject);
    }

    private IEnumerator Start()
    {
        yield return this.ReloadInfo();
        this.m_IsClickDisable = false;
        yield break;
    }

    public override void OnBackKey()
    {
        if (this.m_IsClickDisable)
        {
            return;
        }
        // The back key closes the window only when no load or click task is in progress.
        this.Delete();
    }

    public override void OnChildClick(GameObject component)
    {
        if (this.m_IsClickDisable)
        {
            return;
        }
        // Unity stops a component's coroutines when its GameObject is deactivated. The click
        // handlers hide this panel while they wait, so the task is started through CommonUtilBase
        // and not on this component.
        CommonUtilBase.StartCoroutine(this.OnClickTask(component));
    }

    private IEnumerator OnClickTask(GameObject component)
    {
        // Set again here so a second click during a yield is dropped. It is cleared at the end for
        // every button name.
        this.m_IsClickDisable = true;
        string objectName = component.name;
        if (objectName != null)
        {
            // Buttons are matched by GameObject name. Any other name just releases the lock.
            if (objectName == "LvUpButton")
            {
                yield return CommonUtilBase.StartCoroutine(this.ClickLevelUpButton());
            }
            else if (objectName == "StatusUpButton")
            {
                yield return CommonUtilBase.StartCoroutine(this.ClickStatusUpButton());
            }
            else if (objectName == "CloseButton")
            {
                this.Delete();
            }
        }
        this.m_IsClickDisable = false;
        yield break;
    }

    private IEnumerator ReloadInfo()
    {
        // The connect dialog covers all three requests, which run in order, and is removed only
        // after the last one.
        CommonUtilBase.CreateConnectDialog();
        Coroutine transaction = null;
        transaction = CommonApi.GetGuildInfoStart(delegate(GuildInfo info, GuildMemberInfo[] menbers)
        {
            this.m_GPLabel.text = CommonUtil.GetTextOfMoneyAmount(info.deliveryPoint, false) + Module.gxo<string>(841224944u);
        }, 0, false);
        yield return transaction;
        // Cleared before the lookup so a guardian missing from the new list does not keep old
        // data.
        this.m_SelectGuardianData = null;
        transaction = CommonApi.GuildGuardianGetInfo(delegate (GuardianData[] data)
        {
            this.m_GuardianData = data;
            int i = 0;
            // The scan does not stop at the first match, so if several entries share the uid, the
            // last one wins.
            while (i < this.m_GuardianData.Length)
            {
                if(this.m_GuardianData[i].uid == this.m_UID)
                {
                    this.m_SelectGuardianData = this.m_GuardianData[i];
                }
                i++;
            }
        });
        yield return transaction;
        transaction = CommonApi.GuildGuardianGetFacilityInfo(delegate (FacilityData[] datas)
        {
            this.m_FacilityDatas = datas;
        });
        yield return transaction;
        CommonUtilBase.DeleteConnectDialog();
        this.m_DescPanel.DescText = string.Empty;
        if (this.m_SelectGuardianData != null)
        {
            Monster status = GlobalResources.GLOBAL_RESOURCES.monsterData.find(this.m_SelectGuardianData.Value.mob_no);
            if (status != null)
            {
                this.m_TitleLabel.text = status.monster_jname;
            }
            // The level is found from total exp. If no level matches, the button state, point
            // count and description are not updated.
            GuardianLevelsElement levelData = GlobalResources.GLOBAL_RESOURCES.guardianLevelsData.find(this.m_SelectGuardianData.Value.exp);
            if (levelData != null)
            {
                GuardianLevelsElement nextLevelData = GlobalResources.GLOBAL_RESOURCES.guardianLevelsData.findFromLevel(levelData.level + 1);
                // Having no next level means the guardian is at the top level. The collider is
                // turned off so clicks cannot reach the button, and the label and sprite are
                // greyed.
                if (nextLevelData == null)
                {
                    this.m_LvUpButtonCol.enabled = false;
                    this.m_LvUpButtonLabel.color = new Color32(121, 121, 121, 255);
                    this.m_LvUpButtonSprite.color = new Color32(121, 121, 121, 255);
                }
                else
                {
                    this.m_LvUpButtonCol.enabled = true;
                    this.m_LvUpButtonLabel.color = Color.white;
                    this.m_LvUpButtonSprite.color = Color.white;
                }
                // Points already spent are the sum of the six allocated stats. For example, a
                // level total of 20 with 3+2+0+4+1+0 allocated leaves 10. If the allocation is
                // larger than the total, the result is clamped to 0.
                int addStatusPoint = this.m_SelectGuardianData.Value.mhp + this.m_SelectGuardianData.Value.atk + this.m_SelectGuardianData.Value.matk + this.m_SelectGuardianData.Value.def + this.m_SelectGuardianData.Value.mdef + this.m_SelectGuardianData.Value.cri;
                int statusPoint = levelData.point - addStatusPoint;
                if(statusPoint < 0)
                {
                    statusPoint = 0;
                }
                this.m_StatusPointNumLabel.text = statusPoint.ToString();
                // Uses the facility data from the third request, so this must follow all three
                // transactions.
                this.m_DescPanel.DescText = GuildGuardianWindow.GetGuardianStatusString(this.m_SelectGuardianData.Value.status_text, this.m_SelectGuardianData.Value.mob_no, this.m_SelectGuardianData.Value.exp, this.m_SelectGuardianData.Value.mhp, this.m_SelectGuardianData.Value.atk, this.m_SelectGuardianData.Value.matk, this.m_SelectGuardianData.Value.def, this.m_SelectGuardianData.Value.mdef, this.m_SelectGuardianData.Value.cri, this.m_FacilityDatas);
            }
        }
        yield break;
    }

    private IEnumerator ClickLevelUpButton()
    {
        // The panel is hidden while the child window is open.
        base.gameObject.SetActive(false);
        GuildGuardianRaiseLvUpWindow window = GuildGuardianRaiseLvUpWindow.Create(this.m_UID);

        // Unity's == treats a destroyed object as null, so this polls once per frame until the
        // child window destroys itself.
        while (window != null)
        {
            yield return null;
        }

        base.gameObject.SetActive(true);
        // Reloads so the level, points and button state show what the child window changed.
        yield return CommonUtilBase.StartCoroutine(this.ReloadInfo());
        yield break;
    }

    private IEnumerator ClickStatusUpButton()
    {
        base.gameObject.SetActive(false);
        GuildGuardianRaiseStatusUpWindow window = GuildGuardianRaiseStatusUpWindow.Create(this.m_UID);

        while (window != null)
        {
            yield return null;
        }

        base.gameObject.SetActive(true);
        yield return CommonUtilBase.StartCoroutine(this.ReloadInfo());
        yield break;
    }

    private void SetFocus()
    {
        // Keyboard or pad focus cycles through the three buttons listed below.
        this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        // The level-up entry is its collider's object, while the other two buttons are reached
        // through the parent of their labels.
        return new List<GameObject>
        {
            this.m_LvUpButtonCol.gameObject,
            this.m_StatusUpButtonLabel.transform.parent.gameObject,
            this.m_CloseButtonLabel.transform.parent.gameObject
        };
    }
}
