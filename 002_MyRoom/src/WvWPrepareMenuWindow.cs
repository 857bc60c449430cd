/*
 * Drives a preparation menu made of a left menu, an information panel, a force panel and a
 * preparation-info panel, with one layout active at a time through SetWindowType. Create builds
 * the UI, wires button and back-key actions in Init, sets focus, hides every panel and then starts
 * OpenWindowTask. That coroutine polls server time until the local time falls inside a timetable
 * period, loads copy-character data (outside ASF mode) and force data behind connect dialogs, then
 * shows the force view. Confirming a return to the front runs FrontReturnTask, which on success
 * opens the next preparation window and destroys this one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WvWPrepareMenuWindow : MonoBehaviour
{
    /// <summary>
    /// Each value picks a set of active panels in SetWindowType; Hidden turns all of them off,
    /// including the left menu and background.
    /// </summary>
    public enum WindowType
    {
        Hidden = 0,

        InformationOnly = 1,

        Information = 2,

        ForceInfo = 3,

        PrepareInformation = 4,
    }

    private const string RESOURCE_PATH = "ui/WvW/Renewal201609/PrepareMenuWindow2";

    [SerializeField]
    private UISprite m_BackGroundSprite;

    [SerializeField]
    private WvWLeftMenuWindow m_LeftMenuWindow;

    [SerializeField]
    private WvWInformationWindow m_InformationWindow;

    /// <summary>
    /// The information panel's local x as laid out in the prefab, captured in Init so
    /// SetInformationType can restore it after centering the panel.
    /// </summary>
    private float m_InformationX;

    [SerializeField]
    private WvWForceWindow m_ForceWindow;

    [SerializeField]
    private WvWInformationWindow m_PrepareInfoWindow;

    /// <summary>
    /// Filled by UpdateForceInfo in OpenWindowTask and then handed to the force window.
    /// </summary>
    private WvWForceInfoControler m_Force = new WvWForceInfoControler();

    /// <summary>
    /// Filled by UpdateInfo only outside ASF mode; its CopyCharaInfo is nullable and is read by
    /// OpenWindowTask and FrontReturnTask.
    /// </summary>
    private WvWSimpleCopyCharacterInfoControler m_CopyChara = new WvWSimpleCopyCharacterInfoControler();

    /// <summary>
    /// Written only by the server-time callback in UpdatePeriod; OpenWindowTask keeps polling until
    /// it becomes true.
    /// </summary>
    private bool m_InSession;

    /// <summary>
    /// While true, ShowFrontReturnDialog and OnClickHelpBook return at once; it is set from outside
    /// through isPopupLock and reset to false in Init.
    /// </summary>
    private bool m_isPopupLock;

    //インスペクタ内参照用
    public WvWInformationWindow PrepareInfoWindow { get { return m_PrepareInfoWindow; } }

    public bool isPopupLock {  set { m_isPopupLock = value; } }

    private HelpBookElement m_helpBookElement;

    private UIFocusableComponent m_FocusCom;

    public static WvWPrepareMenuWindow Create()
    {
        GameObject obj = CommonApiBase.CreateUi(Module.gxl<string>(3341118687u), Module.gxl<string>(203324631u));

        WvWPrepareMenuWindow instance = obj.GetComponent<WvWPrepareMenuWindow>();
        instance.Init();
        instance.SetFocus();

        // Hiding before OpenWindow keeps every panel off while the coroutine waits for a session
        // period.
        instance.HiddenWindow();
        instance.OpenWindow();

        return instance;
    }

    public void Init()
    {
        m_LeftMenuWindow.Init();
        m_LeftMenuWindow.SetAction(WvWLeftMenuWindow.UIEventType.Button1Click, () =>
            {
                // ShowFrontReturnDialog hides all panels, so a "no" answer must restore the
                // Information layout; "yes" starts the server sequence. When the popup lock is set
                // no dialog appears and this callback never runs.
                ShowFrontReturnDialog((bool res) =>
                    {
                        if (res == false) { this.SetWindowType(WindowType.Information); return; }

                        this.StartCoroutine(this.FrontReturnTask());
                    });
            });
        m_LeftMenuWindow.SetAction(WvWLeftMenuWindow.UIEventType.Button2Click, ShowForceWindow);
        m_LeftMenuWindow.SetAction(WvWLeftMenuWindow.UIEventType.Button3Click, ShowPrepareInfoWindow);

        m_LeftMenuWindow.SetAction(WvWLeftMenuWindow.UIEventType.BackKey, this.CloseWindow);
        m_LeftMenuWindow.SetAction(WvWLeftMenuWindow.UIEventType.CloseButtonClick, this.CloseWindow);

        m_LeftMenuWindow.SetAction(WvWLeftMenuWindow.UIEventType.HelpBookButtonClick, this.OnClickHelpBook);

        m_InformationWindow.Init();
        m_InformationWindow.SetAction(WvWInformationWindow.UIEventType.BackKey, this.CloseWindow);
        m_InformationWindow.SetAction(WvWInformationWindow.UIEventType.ButtonClick, this.CloseWindow);
        m_InformationWindow.SetAction(WvWInformationWindow.UIEventType.HelpBookButtonClick, this.OnClickHelpBook);

        // Read here, before any SetInformationType call moves the panel.
        Vector3 pos = m_InformationWindow.transform.localPosition;
        m_InformationX = pos.x;

        m_PrepareInfoWindow.Init();
        // The preparation-info button opens the next window and destroys this one.
        m_PrepareInfoWindow.SetAction(WvWInformationWindow.UIEventType.ButtonClick, ChangeToPrepareTask);

        m_ForceWindow.Init();

        m_PrepareInfoWindow.InfoText = StringTable.GetStringTable(StringTable.TableData.steSessionPrepareStep1);
        m_PrepareInfoWindow.ButtonText = StringTable.GetStringTable(StringTable.TableData.steSessionPrepareButton);
        m_PrepareInfoWindow.TitleText = StringTable.GetStringTable(StringTable.TableData.SessionPrepareTitle);

        this.SetHelpBookElement();

        m_isPopupLock = false;
    }

    private void SetHelpBookElement()
    {
        // The help book is looked up only when an invite entry exists and is enabled; otherwise
        // m_helpBookElement stays null and both help buttons are hidden below.
        ContentInviteElement? contentInvite = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.WvWPrepareWindow);

        if (contentInvite != null && contentInvite.Value.isEnable == true)
        {
            m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInvite.Value.help_book_id);
        }

        if (m_helpBookElement == null)
        {
            m_LeftMenuWindow.HelpBookButtonActive = false;
            m_InformationWindow.HelpBookButtonActive = false;
        }
    }

    private void OpenWindow()
    {
        this.StartCoroutine(OpenWindowTask());
    }
    
    private void HiddenWindow()
    {
        this.SetWindowType(WindowType.Hidden);
    }

    private void ShowInformationOnly()
    {
        this.SetWindowType(WindowType.InformationOnly);
    }

    private void ShowInformation()
    {
        this.SetWindowType(WindowType.Information);
    }

    private void ShowForceWindow()
    {
        this.SetWindowType(WindowType.ForceInfo);
    }

    private void ShowPrepareInfoWindow()
    {
        this.SetWindowType(WindowType.PrepareInformation);
    }
    
    private void ShowFrontReturnDialog(System.Action<bool> onClick)
    {
        if (m_isPopupLock == true)
            return;

        // All panels are hidden while the yes/no dialog is up; the callback decides which layout
        // comes back.
        this.SetWindowType(WindowType.Hidden);

        YesNoExec dialog = YesNoExec.Create(onClick, StringTable.GetStringTable(StringTable.TableData.steSessionFirstDialogTitle), StringTable.GetStringTable(StringTable.TableData.steSessionPrepareFrontReturnConfirmDialog));
        dialog.SetButtonText(StringTable.GetStringTable(StringTable.TableData.steFrontReturnDlgOKBtn), StringTable.GetStringTable(StringTable.TableData.steFrontReturnDlgCandelBtn));
    }

    public void CloseWindow()
    {
        // Destroying the game object also stops any coroutine started on this component.
        Destroy(this.gameObject);
    }

    void OnClickHelpBook()
    {
        if (m_isPopupLock == true || m_helpBookElement == null)
            return;

        // The whole window is deactivated while help content shows; the callback reactivates it
        // whatever the result.
        this.gameObject.SetActive(false);

        var exec = HelpContentExec.Create(
            (bool res) =>
            {
                this.gameObject.SetActive(true);
            },
            m_helpBookElement);
    }

    IEnumerator OpenWindowTask()
    {
        // Each pass waits for one server-time request and refreshes the period panel; there is no
        // other delay between passes.
        while (this.m_InSession == false)
        {
            yield return this.UpdatePeriod();
        }

        CommonUtilBase.CreateConnectDialog();

        // In ASF mode this step is skipped, so CopyCharaInfo is never filled.
        if (PlannerSetting.instance.isWvWASFMode == false)
        {
            yield return this.m_CopyChara.UpdateInfo();

            if (this.m_CopyChara.IsResultOK == false)
            {
                // The connect dialog is removed before closing so it is not left on screen.
                CommonUtilBase.DeleteConnectDialog();
                this.CloseWindow();
                yield break;
            }
        }

        CommonUtilBase.DeleteConnectDialog();
        yield return null;

        // The centered information panel stands alone while force data loads.
        this.ShowInformationOnly();

        CommonUtilBase.CreateConnectDialog();
        yield return this.m_Force.UpdateForceInfo();
        CommonUtilBase.DeleteConnectDialog();

        WvWPrepareMenuWindow.WindowType type = WindowType.ForceInfo;

        // The team number is needed only outside ASF mode; in ASF mode the force window gets no
        // data here.
        if (PlannerSetting.instance.isWvWASFMode == false)
            m_ForceWindow.SetForceInfo(m_Force, m_CopyChara.CopyCharaInfo.Value.team_no);

        // The layout always ends on the force view, with the left menu shown.
        this.SetWindowType(type);

        yield return null;
    }
    
    private void ChangeToPrepareTask()
    {
        WvW.PrepareWindow2.Create();
        CloseWindow();
    }

    IEnumerator FrontReturnTask()
    {
        // CopyCharaInfo is only filled outside ASF mode; without it, as with field_no 0 (no field
        // assigned), the check below is skipped and no team is sent.
        int field_no = m_CopyChara.CopyCharaInfo?.field_no ?? 0;

        //戦場違い
        if (field_no != 0)
        {
            // The character's field must match the lobby room field for its team. For example,
            // field 3 against lobby field 5 shows an OK dialog that returns to the Information
            // layout, and no server call is made.
            if (field_no != GlobalResources.GLOBAL_RESOURCES.wvwFieldData.GetLobbyRoomFieldNo(m_CopyChara.CopyCharaInfo.Value.team_no))
            {
                OkWindowExec okExec = OkWindowExec.Create(
                    (bool res) =>
                    {
                        CommonUtilBase.DeleteConnectDialog();
                        this.SetWindowType(WindowType.Information);
                    },
                StringTable.GetStringTable(StringTable.TableData.steFvWWrongMap),
                StringTable.GetStringTable(StringTable.TableData.steFvWStateJumpBtn));

                yield break;
            }
        }

        // Starting from None means that, if the callback never runs, the result counts as a
        // failure and the window closes.
        ServerApiResult result = ServerApiResult.None;

        CommonUtilBase.CreateConnectDialog();
        // The team is sent as null when CopyCharaInfo is empty, and the field as null when
        // field_no is 0. For example, 0 sends null and 4 sends 4.
        yield return CommonApi.WorldOverCharacterInfoSetStart((res) =>
            {
                result = res;
            }, m_CopyChara.CopyCharaInfo?.team_no, (field_no == 0) ? null : new int?(field_no));

        CommonUtilBase.DeleteConnectDialog();

        // Any result other than OK destroys the window without logging in.
        if (result != ServerApiResult.GAMEAPIRESULT_OK)
        {
            CloseWindow();
            yield break;
        }

        // The login must finish before authentication ends and the preparation window opens.
        yield return NetManager.inst.LoginWvsWStart(0);

        CommonUtilBase.CreateConnectDialog();
        // The connect dialog stays up through EndAuth and the creation of the next window.
        NetManager.inst.EndAuth();

        WvW.PrepareWindow2.Create();

        CommonUtilBase.DeleteConnectDialog();
        CloseWindow();
    }

    IEnumerator UpdatePeriod()
    {
        // Stays null if the callback finds neither a current nor a next period; the period panel
        // is then left unchanged.
        WvWTimeTableElement wvwTimeTable = null;

        yield return CommonApi.GetServerTime((t) =>
        {
            System.DateTime timeOnLocale = CommonUtilBase.GetTimeOnLocale(t);
            wvwTimeTable = GlobalResources.GLOBAL_RESOURCES.wvwTimeTableData.FindPeriod(timeOnLocale);

            // The session counts as open exactly when a period contains the local time; otherwise
            // the next period is shown instead.
            this.m_InSession = wvwTimeTable != null;

            if (this.m_InSession == false)
            {
                wvwTimeTable = GlobalResources.GLOBAL_RESOURCES.wvwTimeTableData.FindPeriodNext(timeOnLocale);
            }
        });

        if (wvwTimeTable == null) yield break;

        // "HH" is the 24-hour field, so 09:00 and 21:00 print apart.
        string startDate = wvwTimeTable.StartDate.ToString(@"dd/MM/yyyy HH:mm:ss");
        string endDate = wvwTimeTable.EndDate.ToString(@"dd/MM/yyyy HH:mm:ss");
        m_InformationWindow.PeriodPanel.SetPeriod(startDate, endDate);
    }

    /// <summary>
    /// Every case sets each panel, the left menu and the background explicitly, so the result never
    /// depends on the previous layout. Only InformationOnly and Information reposition the
    /// information panel.
    /// </summary>
    private void SetWindowType(WindowType windowType)
    {
        switch (windowType)
        {
            case WindowType.Hidden:
                this.SetLeftMenuActive(false);

                m_PrepareInfoWindow.gameObject.SetActive(false);
                m_ForceWindow.gameObject.SetActive(false);

                m_InformationWindow.gameObject.SetActive(false);
                break;

            case WindowType.InformationOnly:
                this.SetLeftMenuActive(false);
                this.SetInformationType(true);

                m_InformationWindow.gameObject.SetActive(true);

                m_ForceWindow.gameObject.SetActive(false);
                m_PrepareInfoWindow.gameObject.SetActive(false);
                break;

            case WindowType.Information:
                this.SetLeftMenuActive(true);

                this.SetInformationType(false);

                m_InformationWindow.gameObject.SetActive(true);

                m_ForceWindow.gameObject.SetActive(false);
                m_PrepareInfoWindow.gameObject.SetActive(false);
                break;

            case WindowType.ForceInfo:
                this.SetLeftMenuActive(true);

                m_PrepareInfoWindow.gameObject.SetActive(false);
                m_InformationWindow.gameObject.SetActive(false);
                m_ForceWindow.gameObject.SetActive(true);
                break;

            case WindowType.PrepareInformation:
                this.SetLeftMenuActive(true);
                m_InformationWindow.gameObject.SetActive(false);

                m_ForceWindow.gameObject.SetActive(false);
                m_PrepareInfoWindow.gameObject.SetActive(true);
                break;
        }
    }

    private void SetLeftMenuActive(bool isActive)
    {
        m_LeftMenuWindow.gameObject.SetActive(isActive);
        // The background sprite is shown and hidden together with the left menu.
        m_BackGroundSprite.gameObject.SetActive(isActive);
    }

    private void SetInformationType(bool isCenter)
    {
        Vector3 position = m_InformationWindow.transform.localPosition;
        // When centered, x is half the background width. For example, a BackGroundScale.x of 800
        // gives x = 400; otherwise the saved prefab x is restored.
        position.x = (isCenter == true) ? m_InformationWindow.BackGroundScale.x * 0.5f : m_InformationX;

        m_InformationWindow.BackGroundActive = isCenter;
        m_InformationWindow.ButtonActive = isCenter;
        m_InformationWindow.transform.localPosition = position;
        // The help button appears only on the centered panel and only when a help book was found.
        m_InformationWindow.HelpBookButtonActive = m_helpBookElement == null ? false : isCenter;
    }

    private void SetFocus()
    {
        // The focus component is built once; later calls only reset the selection. The cancel key
        // moves the selection to the close button instead of closing the window.
        if (m_FocusCom == null)
        {
            m_FocusCom = UIFocusableComponent.CreateAndSetFocus(m_LeftMenuWindow.GetButtons().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);
            m_FocusCom.Add(m_InformationWindow.ButtonObject);
            m_FocusCom.Add(m_PrepareInfoWindow.ButtonObject);
            m_FocusCom.onCancelKeyAction = () => { m_FocusCom.SelectObject(m_LeftMenuWindow.CloseButtonObject, false); };
        }
        m_FocusCom.SelectReset();
    }
}
