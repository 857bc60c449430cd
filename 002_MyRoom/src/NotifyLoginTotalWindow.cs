/*
 * Shows a panel of eight day chips for the total login bonus, plays the stamp animation on today's
 * chip, then opens a bonus notify window on top of it. Create stores the response packet, which
 * Start reads to build the chips and then arms a half-second timer. Update then runs two timed
 * stages in turn, first the chip animation and then the notify window, with each flag cleared when
 * its stage fires. m_backEventSkip blocks the back key while a child window is open, and closing
 * destroys this panel along with any notify window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NotifyLoginTotalWindow : UiPanelControl
{
    private const string WindowPrefabName = "";
    private const string ChipPrefabPath = "";
    private const string MessageSeparator = "";
    private const string OkButtonName = "";
    private const string SkipButtonName = "";

    [SerializeField]
    private UILabel m_titleLabel;
    [SerializeField]
    private UILabel m_okButtonLabel;
    [SerializeField]
    private UILabel m_messageLabel;
    [SerializeField]
    private UILabel m_skipButtonLabel;
    [SerializeField]
    private UIGrid m_grid;
    [SerializeField]
    private GameObject m_skipButton;

    private LoginBonusGetResponsePacket m_responsePacket;
    private LoginBonusTotalBigChip[] m_chips;
    private LoginBonusTotalBigChip m_todayChip;
    private UIFocusableComponent m_focusCom;
    private bool m_animationStart;
    private float m_animationStartDelay;
    private bool m_windowDispStart;
    private float m_windowDispStartDelay;
    private GameObject m_chipPrefab;
    private OkWindowLoginBonusNotify m_notifyWindow;
    /// <summary>
    /// Chips advance by half this count per page, so each page shows eight consecutive days and
    /// pages overlap by four.
    /// </summary>
    private readonly int TOTAL_LOGIN_CHIPS_NUM = 8;
    /// <summary>
    /// Starts true, so the back key does nothing until the notify window's callback clears it.
    /// </summary>
    private bool m_backEventSkip = true;

    /// <summary>
    /// The response is assigned after instantiation but before Start runs on a later frame, so
    /// Start can read it.
    /// </summary>
    public static NotifyLoginTotalWindow Create(LoginBonusGetResponsePacket response)
    {
        NotifyLoginTotalWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, WindowPrefabName).GetComponent<NotifyLoginTotalWindow>();
        window.m_responsePacket = response;
        return window;
    }

    protected override void Awake()
    {
        base.Awake();
        m_chipPrefab = (GameObject)Resources.Load(ChipPrefabPath);
        m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.LoginBonusTotalTitle);
        m_okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Ok);
        m_messageLabel.text = StringTable.GetStringTable(StringTable.TableData.LoginBonusTotalMessage1) + MessageSeparator + StringTable.GetStringTable(StringTable.TableData.LoginBonusTotalMessage2);
        m_skipButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.LoginBonusSkip);
    }

    private IEnumerator Start()
    {
        int chainGainCount = m_responsePacket.totalLoginBonusInfo.chainGainCount;
        int todayCount = LoginBonusUtil.GetTotalGainCount(chainGainCount);
        int nextCount = LoginBonusUtil.GetTotalGainCount(chainGainCount + 1);
        bool isSecondCycle = LoginBonusUtil.Is2ndCycle(chainGainCount);
        int finalDay = LoginBonusUtil.GetFinalDay();
        // Integer division happens before FloorToInt; for example, with finalDay 28 and
        // chainGainCount 30, (29) / 28 gives cycle 1, the number of full cycles already passed.
        int cycle = isSecondCycle ? Mathf.FloorToInt((chainGainCount - 1) / LoginBonusUtil.GetFinalDay()) : 0;
        // For example, todayCount 6 gives ceil(6 / 4) = page 2.
        int page = Mathf.CeilToInt((float)todayCount / (TOTAL_LOGIN_CHIPS_NUM / 2));

        m_chips = new LoginBonusTotalBigChip[TOTAL_LOGIN_CHIPS_NUM];
        for (int index = 0; index < m_chips.Length; index++)
        {
            GameObject chipObject = CommonApiBase.CreatePreUI(m_chipPrefab, m_grid.transform);
            // A failed creation leaves this slot null, and if it was today's slot m_todayChip
            // stays null, which Update handles.
            if (chipObject == null)
            {
                continue;
            }

            chipObject.AddComponent<UiComponentControl>().panelControll = this;
            m_chips[index] = chipObject.GetComponent<LoginBonusTotalBigChip>();

            // Continuing the page 2 example, indices 0 to 7 give counts 5 to 12, which places
            // today (6) second on the page.
            int count = (page - 1) * m_chips.Length / 2 + (index + 1);
            // Wraps count into 1..finalDay; a count equal to finalDay gives 0 and is mapped back
            // to finalDay.
            int dayInCycle = count % finalDay;
            if (dayInCycle == 0)
            {
                dayInCycle = finalDay;
            }
            LoginBonussElement element = GlobalResources.GLOBAL_RESOURCES.loginBonussData.find(dayInCycle);

            // Shifts the shown day by whole cycles, so in cycle 1 with finalDay 28 a count of 5 is
            // shown as day 33.
            m_chips[index].Day = count + cycle * finalDay;
            // Replaces the earlier flag for each chip, based only on whether this chip's shown day
            // is past the first cycle.
            isSecondCycle = m_chips[index].Day > finalDay;
            m_chips[index].SetBonusInfo(element, count, todayCount, isSecondCycle);
            // Highlights the chip whose day within the cycle matches the next gain count.
            m_chips[index].Select_Set(dayInCycle == nextCount);

            if (count == todayCount)
            {
                m_todayChip = m_chips[index];
                // Hides today's stamp so the animation started from Update can reveal it.
                m_todayChip.StampIcon_SetHide(true);
            }
        }

        m_grid.Reposition();
        SetFocus();
        m_animationStart = true;
        // Update counts this down before it starts the chip animation.
        m_animationStartDelay = 0.5f;
        yield break;
    }

    private void Update()
    {
        // This stage is checked first; both flags are never set together, because the animation
        // stage sets this one only after clearing its own.
        if (m_windowDispStart)
        {
            m_windowDispStartDelay -= Time.deltaTime;
            if (m_windowDispStartDelay <= 0f)
            {
                m_windowDispStart = false;

                int chainGainCount = m_responsePacket.totalLoginBonusInfo.chainGainCount;
                LoginBonussElement todayElement = GlobalResources.GLOBAL_RESOURCES.loginBonussData.find(LoginBonusUtil.GetTotalGainCount(chainGainCount));
                LoginBonussElement nextElement = GlobalResources.GLOBAL_RESOURCES.loginBonussData.find(LoginBonusUtil.GetTotalGainCount(chainGainCount + 1));
                bool isSecondCycle = LoginBonusUtil.Is2ndCycle(chainGainCount);
                bool isNextSecondCycle = LoginBonusUtil.Is2ndCycle(chainGainCount + 1);

                // Keeps the back key blocked while the notify window is open; its callback
                // re-enables the key and moves the skip button forward by 610 on z, undoing the
                // shift made below.
                m_backEventSkip = true;
                OkWindowLoginBonusNotify notifyWindow = LoginBonusUtil.CreateOkWindowLoginBonusNotify(
                    ret =>
                    {
                        m_backEventSkip = false;
                        m_skipButton.transform.localPosition = m_skipButton.transform.localPosition + new Vector3(0f, 0f, 610f);
                    },
                    StringTable.GetStringTable(StringTable.TableData.LoginBonusTotalTitle),
                    m_responsePacket.totalLoginBonusInfo.isSendMailBonus,
                    todayElement,
                    nextElement,
                    true,
                    chainGainCount,
                    isSecondCycle,
                    isNextSecondCycle);
                // Drops the notify window 30 units lower than where it is created.
                notifyWindow.transform.localPosition = notifyWindow.transform.localPosition - new Vector3(0f, 30f, 0f);
                m_notifyWindow = notifyWindow;
                m_skipButton.transform.localPosition = m_skipButton.transform.localPosition - new Vector3(0f, 0f, 610f);
            }
        }
        else if (m_animationStart)
        {
            m_animationStartDelay -= Time.deltaTime;
            if (m_animationStartDelay <= 0f)
            {
                m_animationStart = false;
                if (m_todayChip != null)
                {
                    // With a zero delay, the notify window opens on the first Update after the
                    // animation finishes.
                    m_todayChip.StartLoginBonusAnimation(() =>
                    {
                        m_windowDispStart = true;
                        m_windowDispStartDelay = 0f;
                    });
                }
                else
                {
                    // When there is no today chip, the animation is skipped and the window opens
                    // on the next Update.
                    m_windowDispStart = true;
                    m_windowDispStartDelay = 0f;
                }
            }
        }
    }

    public override void OnChildClick(GameObject component)
    {
        string name = component.name;
        if (name != null)
        {
            if (name == OkButtonName)
            {
                OnBackKey();
                return;
            }
            // Skip closes at once without checking m_backEventSkip, unlike OK, which goes through
            // OnBackKey.
            if (name == SkipButtonName)
            {
                Destroy(gameObject);
                if (m_notifyWindow != null)
                {
                    Destroy(m_notifyWindow.gameObject);
                }
                return;
            }
        }

        if (component == null)
        {
            return;
        }

        LoginBonusTotalBigChip chip = component.GetComponent<LoginBonusTotalBigChip>();
        if (chip == null)
        {
            return;
        }

        // Blocks the back key until the chip's message window reports it has closed.
        m_backEventSkip = true;
        StartCoroutine(chip.OpenLoginBonusMessageWindow(() =>
        {
            m_backEventSkip = false;
        }));
    }

    /// <summary>
    /// Ignored while a notify or chip message window is open.
    /// </summary>
    public override void OnBackKey()
    {
        if (m_backEventSkip)
        {
            return;
        }

        Destroy(gameObject);
        if (m_notifyWindow != null)
        {
            Destroy(m_notifyWindow.gameObject);
        }
    }

    private void SetFocus()
    {
        m_focusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
        // Cancel moves focus to the OK button rather than closing the panel.
        m_focusCom.onCancelKeyAction = () =>
        {
            m_focusCom.SelectObject(m_okButtonLabel.transform.parent.gameObject, false);
        };
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        // The OK button is the parent of its label, so that parent is what receives focus.
        list.Add(m_okButtonLabel.transform.parent.gameObject);
        list.Add(m_skipButton);
        return list;
    }
}
