/*
 * Builds and runs a Unity panel where the player sets up a challenge-dungeon room. Create
 * instantiates the prefab and calls Init, which fills the labels from the dungeon element, seeds
 * the combat-power range and recruit count, and fills the invitation popup. Submitting an input
 * field stores its bounded value in a field. The create button runs MakeRoom, which checks the key
 * item, fetches the player's DP, sends the room request built from those fields, and then joins
 * the room through EnterRoom. m_isBackKey is cleared during network calls so the back key cannot
 * close the panel mid-request, and the caller's callback receives OK after entering or Cancel on
 * back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeDungeonCreateMenu : UiPanelControl
{
    [SerializeField]
    private GameObject m_LeftDisp;

    [SerializeField]
    private GameObject m_RightDisp;

    [SerializeField]
    private UILabel m_LeftTitleLabel;

    [SerializeField]
    private UILabel m_RightTitleLabel;

    [SerializeField]
    private UILabel m_UseDPLabel;

    [SerializeField]
    private UILabel m_UseDPValLabel;

    [SerializeField]
    private UILabel m_KeyItemLabel;

    [SerializeField]
    private UILabel m_KeyItemValLabel;

    [SerializeField]
    private UILabel m_LimitTimeLabel;

    [SerializeField]
    private UILabel m_LimitTimeValLabel;

    [SerializeField]
    private UILabel m_JoinLabel;

    [SerializeField]
    private UILabel m_JoinValLabel;

    [SerializeField]
    private UILabel m_SupInspectionLabel;

    [SerializeField]
    private UILabel m_SupInspectionValLabel;

    [SerializeField]
    private UILabel m_DpLabel;

    [SerializeField]
    private UILabel m_DpValLabel;

    [SerializeField]
    private UILabel m_DispLabel;

    [SerializeField]
    private UILabel m_RoomNameLabel;

    [SerializeField]
    private UILabel m_LimitLvLabel;

    [SerializeField]
    private UILabel m_LimitNumLabel;

    [SerializeField]
    private GameObject m_CreateButton;

    [SerializeField]
    private GameObject m_BackButton;

    [SerializeField]
    private UILabel m_CreateButtonLabel;

    [SerializeField]
    private UILabel m_BackButtonLabel;

    [SerializeField]
    private PvPopUpList m_PopupList;

    [SerializeField]
    private InputCheck combatPowerMinInput;

    [SerializeField]
    private InputCheck combatPowerMaxInput;

    [SerializeField]
    private InputCheck m_RecruitCountInput;

    /// <summary>
    /// The order here is the invitation index sent to the server as a string in MakeRoom, and a
    /// guild-only room's single entry is reported as 4, one past these.
    /// </summary>
    private readonly string[] PopupStrings = new string[4]
	{
		StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_PARTY_CHAT),
		StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_GUILD_CHAT),
		StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_FRIEND_CHAT),
		StringTable.GetStringTable(StringTable.TableData.CHALLE_NO_INVITATION)
	};

    private ChallengeDungeonElement m_ChalleDunElement;

    /// <summary>
    /// Recruits not counting the creator, because MakeRoom sends m_Amount + 1; person_num 4 gives 3
    /// here and 4 on the request.
    /// </summary>
    private int m_Amount;

    private int m_LimitMinLv = 1;

    private int m_LimitMaxLv = 100;

    private int combatPowerMin;

    /// <summary>
    /// Floor for both inputs in OnChildSubmit, fixed in Init to the dungeon's limit_inspection.
    /// </summary>
    private int combatPowerMinLimit;

    private int combatPowerMax = 99999;

    /// <summary>
    /// Ceiling for the max input, taken in Init from the end of the range computed from the
    /// player's Inspection.
    /// </summary>
    private int combatPowerMaxLimit;

    private int m_StartWaitTime;

    private RoutineCampaignElement campaignElement { get; set; }

    /// <summary>
    /// Checked by OnBackKey; false while a connect dialog or request is in progress.
    /// </summary>
    private bool m_isBackKey;

    private System.Action<GameConstants.WindowResult> m_Result;

    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Loads the create-menu prefab under the UI root and initialises it; the callback is called
    /// with OK or Cancel before the panel destroys itself.
    /// </summary>
    public static ChallengeDungeonCreateMenu Create(System.Action<GameConstants.WindowResult> in_result, ChallengeDungeonElement in_ele, RoutineCampaignElement campaignElement)
    {
        ChallengeDungeonCreateMenu component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Menu/Quest/ChallengeDungeonCreateMenu").GetComponent<ChallengeDungeonCreateMenu>();
        component.Init(in_result, in_ele, campaignElement);
        return component;
    }

    protected override void Awake()
    {
        base.Awake();
        // Each input gets a UiComponentControl pointing back at this panel, and SetFocus then
        // builds keyboard navigation over the controls.
        combatPowerMinInput.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        combatPowerMaxInput.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_RecruitCountInput.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        SetFocus();
    }

    private void Init(System.Action<GameConstants.WindowResult> in_result, ChallengeDungeonElement in_ele, RoutineCampaignElement _campaignElement)
    {
        m_Result = in_result;
        m_ChalleDunElement = in_ele;
        campaignElement = _campaignElement;
        m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_ROOM_SETTING);
        m_LimitTimeLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_LIMIT_TIME);
        m_KeyItemLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_KEY_ITEM);
        m_UseDPLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_USE_DP);
        m_JoinLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_JOIN_NUM);
        m_SupInspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_SUP_INSPECTION);
        m_RoomNameLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_ROOM_NAME);
        m_LimitLvLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_LIMIT_LV);
        m_LimitNumLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_LIMIT_NUM);
        m_CreateButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CREATE);
        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BACK);
        ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.CHALLE_DUN_START_WAIT_TIME);
        // Falls back to 1800 when the constant is missing; the value is passed as the start wait
        // time when the room is made.
        m_StartWaitTime = (constElement != null) ? int.Parse(constElement.value[0]) : 1800;
        if (m_ChalleDunElement != null)
        {
            System.TimeSpan limitTime = System.TimeSpan.FromSeconds(m_ChalleDunElement.limit_time);
            // A limit_time of 5400 seconds is shown as 01:30:00.
            m_LimitTimeValLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", limitTime.Hours, limitTime.Minutes, limitTime.Seconds);
            m_JoinValLabel.text = string.Format("{0}{1}", m_ChalleDunElement.person_num, StringTable.GetStringTable(StringTable.TableData.PERSON_UNIT));
            m_SupInspectionValLabel.text = string.IsNullOrEmpty(m_ChalleDunElement.supposition_inspection) ? StringTable.GetStringTable(StringTable.TableData.NONE) : m_ChalleDunElement.supposition_inspection;
            m_UseDPValLabel.text = string.Format("{0}", RoutineCampaignUtil.GetDPValueWithArrow(m_ChalleDunElement.use_dp, campaignElement));
            m_DpLabel.text = "DP";
            // The try count is shown out of 100, and OnEnable refreshes it whenever the panel is
            // re-enabled.
            m_DpValLabel.text = string.Format("{0}/{1}", ChallengeDungeonMenuManager.inst.TryNum, 100);
            m_LeftTitleLabel.text = m_ChalleDunElement.dungeon_name;
            m_DispLabel.text = m_ChalleDunElement.dispMessage;
            // One slot belongs to the creator, so only the remaining seats can be recruited.
            m_Amount = m_ChalleDunElement.person_num - 1;
            m_KeyItemValLabel.text = StringTable.GetStringTable(StringTable.TableData.NONE);
            // A key_item_no of 0 means no key item, so the label keeps the NONE text set above.
            if (m_ChalleDunElement.key_item_no != 0)
            {
                ItemElement keyItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_ChalleDunElement.key_item_no);
                m_KeyItemValLabel.text = keyItem.jpName;
            }
            m_LimitMinLv = 1;
            m_LimitMaxLv = ReincarnationUtilBase.GetMaxLevelFromReinCountMax();
            RangeInt combatRange = Torrelix.CommonUtil.CalcRecruitmentCombatRange(PlayerController.inst.playerStatus.Inspection);
            // Both the current minimum and its floor start at the dungeon's limit_inspection,
            // while the maximum and its ceiling come from the player's own Inspection range.
            combatPowerMin = combatPowerMinLimit = (m_ChalleDunElement != null) ? m_ChalleDunElement.limit_inspection : combatRange.start;
            combatPowerMax = combatPowerMaxLimit = combatRange.end;
            combatPowerMinInput.text = combatPowerMin.ToString();
            combatPowerMaxInput.text = combatPowerMax.ToString();
            m_isBackKey = true;
            // The recruit input is prefilled only when there are at least two recruits; with
            // person_num 2 (one recruit) it keeps its prefab text.
            if (m_Amount > 1)
            {
                m_RecruitCountInput.text = m_Amount.ToString();
            }
            // Hides the right-hand settings, centres the left panel, and places the create and
            // back buttons 140 units either side of centre.
            m_RightDisp.SetActive(false);
            m_LeftDisp.transform.localPosition = Vector3.zero;
            Vector3 localPosition = m_CreateButton.transform.localPosition;
            localPosition.x = -140f;
            m_CreateButton.transform.localPosition = localPosition;
            Vector3 localPosition2 = m_BackButton.transform.localPosition;
            localPosition2.x = 140f;
            m_BackButton.transform.localPosition = localPosition2;
        }
        List<string> popupItems = new List<string>();
        // A guild-only dungeon offers just the guild-only entry, and MakeRoom shifts its index
        // past PopupStrings.
        if (m_ChalleDunElement.isGuildOnly)
        {
            popupItems.Add(StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_GUILD_ONLY));
        }
        else
        {
            popupItems.AddRange(PopupStrings);
        }
        m_PopupList.items = popupItems;
        // The first entry starts selected, so a room gets an invitation index even if the popup is
        // never touched.
        m_PopupList.selection = popupItems[0];
        m_PopupList.textLabel.text = popupItems[0];
    }

    /// <summary>
    /// Steps in order: key-item check, DP fetch and comparison, room request, then a result window.
    /// The back key is re-enabled on each early exit and on failure, and success ends inside
    /// EnterRoom.
    /// </summary>
    private IEnumerator MakeRoom()
    {
        bool isPossibleTry = false;
        // If the key-item check reports false, nothing is sent and the panel stays open.
        yield return ChallengeDungeonMenuManager.inst.CheckHaveKeyItem(res => isPossibleTry = res, m_ChalleDunElement, false);
        if (!isPossibleTry)
        {
            m_isBackKey = true;
            yield break;
        }
        CommonUtilBase.CreateConnectDialog();
        m_isBackKey = false;
        int dungeonPoint = 0;
        // The player's current DP is read from the inAdventurePoint field of a fresh status
        // response.
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(obj => dungeonPoint = obj.inAdventurePoint, new ChrStatRequestPacket());
        CommonUtilBase.DeleteConnectDialog();
        // A campaign multiplier is floored, so use_dp 25 at 1.5 costs 37.
        int useDp = (campaignElement == null) ? m_ChalleDunElement.use_dp : Mathf.FloorToInt(m_ChalleDunElement.use_dp * campaignElement.dpMagnification);
        if (dungeonPoint < useDp)
        {
            // With too little DP the manager's repair window is shown and awaited instead of
            // creating the room.
            yield return ChallengeDungeonMenuManager.inst.CreateRepairWindow(gameObject, true);
            m_isBackKey = true;
            yield break;
        }
        CommonUtilBase.CreateConnectDialog();
        MapApiResult result = MapApiResult.None;
        // The index is the selection's position among the popup items.
        int selectIndex = m_PopupList.items.FindIndex(item => item == m_PopupList.selection);
        if (m_ChalleDunElement.isGuildOnly)
        {
            // A guild-only room has one item at index 0, which becomes 0 + 4 = 4.
            selectIndex += PopupStrings.Length;
        }
        int campaignId = (campaignElement == null) ? 0 : campaignElement.id;
        // Sends the total member count including the creator, the time limit, the wait time, the
        // invitation index, level bounds, campaign id (0 without a campaign) and the submitted
        // combat-power range.
        yield return CommonApi.ChallengeMakeRoomStart(arg1 => result = arg1, m_Amount + 1, m_ChalleDunElement.limit_time, m_StartWaitTime, selectIndex.ToString(), string.Empty, FieldVsRule.CHALLENGE_DUNGEON, 1, m_ChalleDunElement.dungeon_id, m_LimitMinLv, m_LimitMaxLv, campaignId, combatPowerMin, combatPowerMax);
        CommonUtilBase.DeleteConnectDialog();
        if (result == MapApiResult.Success)
        {
            GameObject createdWindowObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Menu/Common/OKWindow");
            OKWindow createdWindow = createdWindowObj.AddComponent<OKWindow>();
            createdWindow.SetButtonText(StringTable.GetStringTable(StringTable.TableData.OK));
            createdWindow.SetText(StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_CREATE_ROOM_TITLE), StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_CREATE_ROOM_MESSAGE));
            createdWindow.SetModal();
            // Each frame it waits until the OK window deactivates itself, then removes it.
            while (createdWindowObj.activeSelf)
            {
                yield return null;
            }
            DestroyImmediate(createdWindowObj);
            CDgnController.m_IsAuthorFirstEnter = true;
            // Index 0 is the party-chat option in PopupStrings, and the message goes to the party
            // channel; a guild-only room sends 4 and never reaches this.
            if (selectIndex == 0)
            {
                CommonApi.ChatSay(ChatType.PARTY, StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_RECRUIT_CHAT));
            }
            // The room is entered before OK is reported and this panel is destroyed.
            yield return EnterRoom();
            m_Result(GameConstants.WindowResult.OK);
            Destroy(gameObject);
        }
        else
        {
            GameObject errorWindowObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Menu/Common/OKWindow");
            OKWindow errorWindow = errorWindowObj.AddComponent<OKWindow>();
            errorWindow.SetButtonText(StringTable.GetStringTable(StringTable.TableData.OK));
            errorWindow.SetText(StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_CREATE_ROOM_FAILED), StringTable.GetStringTable(StringTable.TableData.CHALLE_DUN_CREATE_ROOM_FAILED));
            errorWindow.SetModal();
            while (errorWindowObj.activeSelf)
            {
                yield return null;
            }
            DestroyImmediate(errorWindowObj);
            // On failure the panel stays open with the back key usable again, so the player can
            // retry or leave.
            m_isBackKey = true;
        }
    }

    /// <summary>
    /// Fetches a room id through ChallengeListRoomStart's callback and enters that map. room stays
    /// 0 until the callback supplies its first argument.
    /// </summary>
    private IEnumerator EnterRoom()
    {
        long room = 0L;
        CommonUtilBase.CreateConnectDialog();
        m_isBackKey = false;
        yield return CommonApi.ChallengeListRoomStart((arg1, arg2) => room = arg1, PvpRoomSerchOrganizeType.None);
        m_isBackKey = true;
        CommonUtilBase.DeleteConnectDialog();
        CommonApi.PvpEnterMap(room);
    }

    public override void OnChildClick(GameObject component)
    {
        // Clicks run as a coroutine so MakeRoom can wait on network calls and windows.
        StartCoroutine(OnClickTask(component));
    }

    private IEnumerator OnClickTask(GameObject component)
    {
        // Controls are matched by GameObject name, so the buttons need distinct names.
        string name = component.name;
        if (name == null)
        {
            yield break;
        }
        if (name == m_CreateButton.name)
        {
            yield return MakeRoom();
        }
        else if (name == m_BackButton.name)
        {
            m_Result(GameConstants.WindowResult.Cancel);
            Destroy(gameObject);
        }
    }

    public override void OnChildSubmit(GameObject component)
    {
        string name = component.name;
        if (name == null)
        {
            return;
        }
        if (name == combatPowerMinInput.name)
        {
            // Parsed with combatPowerMinLimit and the player's Inspection as bounds, then capped
            // at the current maximum; with max 3000 a minimum of 4000 becomes 3000.
            combatPowerMin = CommonUtilBase.StringToInt(combatPowerMinLimit, PlayerController.inst.playerStatus.Inspection, combatPowerMinInput.text);
            combatPowerMin = Mathf.Min(combatPowerMin, combatPowerMax);
            combatPowerMinInput.text = combatPowerMin.ToString();
        }
        else if (name == combatPowerMaxInput.name)
        {
            // Bounded by the min floor and the max ceiling, then raised to at least the current
            // minimum, so min never exceeds max.
            combatPowerMax = CommonUtilBase.StringToInt(combatPowerMinLimit, combatPowerMaxLimit, combatPowerMaxInput.text);
            combatPowerMax = Mathf.Max(combatPowerMin, combatPowerMax);
            combatPowerMaxInput.text = combatPowerMax.ToString();
        }
        else if (name == m_RecruitCountInput.name)
        {
            // Recruits are bounded between 1 and person_num - 1, the seats other than the
            // creator's.
            m_Amount = CommonUtilBase.StringToInt(1, m_ChalleDunElement.person_num - 1, m_RecruitCountInput.text);
            m_RecruitCountInput.text = m_Amount.ToString();
        }
    }

    public override void OnBackKey()
    {
        // Back is ignored while an overlay panel exists or while m_isBackKey is false during
        // requests.
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }
        if (m_isBackKey)
        {
            m_Result(GameConstants.WindowResult.Cancel);
            Destroy(gameObject);
        }
    }

    private void OnEnable()
    {
        m_DpValLabel.text = string.Format("{0}/{1}", ChallengeDungeonMenuManager.inst.TryNum, 100);
    }

    private void SetFocus()
    {
        // Vertical key navigation follows the order from GetFocusListObj.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusListObj().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
        m_FocusCom.onSubmitKeyAction = obj =>
        {
            // Only submitting on the popup opens a nested focus group; other submits are left to
            // the controls themselves.
            if (obj == null || obj.name != m_PopupList.name)
            {
                return;
            }
            PvPopUpList popupList = obj.GetComponent<PvPopUpList>();
            // Item labels are gathered at submit time, so the nested focus group covers the
            // popup's current children.
            UILabel[] itemLabels = popupList.mChild.GetComponentsInChildren<UILabel>();
            List<GameObject> itemObjects = new List<GameObject>();
            foreach (UILabel itemLabel in itemLabels)
            {
                itemObjects.Add(itemLabel.gameObject);
            }
            UIFocusableComponent popupFocus = UIFocusableComponent.CreateAndSetFocus(itemObjects.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, popupList.mChild);
            popupFocus.onSubmitKeyAction = item =>
            {
                if (obj != null)
                {
                    // Submitting an item sends OnClick to the popup object rather than to the
                    // item.
                    obj.SendMessage("OnClick");
                }
            };
        };
    }

    /// <summary>
    /// Lists the focus targets from top to bottom: back, popup, both combat-power inputs, recruit
    /// count, create. The buttons are reached through their labels' parent objects.
    /// </summary>
    private List<GameObject> GetFocusListObj()
    {
        List<GameObject> focusList = new List<GameObject>();
        focusList.Add(m_BackButtonLabel.transform.parent.gameObject);
        focusList.Add(m_PopupList.gameObject);
        focusList.Add(combatPowerMinInput.gameObject);
        focusList.Add(combatPowerMaxInput.gameObject);
        focusList.Add(m_RecruitCountInput.gameObject);
        focusList.Add(m_CreateButtonLabel.transform.parent.gameObject);
        return focusList;
    }
}
