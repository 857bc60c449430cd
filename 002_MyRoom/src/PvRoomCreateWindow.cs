/*
 * Builds and runs a PvP room-creation window. The left side lists rule bars, filtered by the
 * selected team type, locale, event state and NPC shop number. Picking a bar rebuilds the
 * right-side setting widgets for that rule from its master data. Each widget's GameObject is named
 * with one of the string constants, so GetRoomSetting can later find it by name and read its value
 * back into a RoomSettings. ClickCreate sends those settings to the server, looks up the new
 * room's wait time, and asks whether to enter the room. A full-screen collider and the m_isBackKey
 * flag block input while that exchange runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// ルーム作成用ウィンドウ
public class PvRoomCreateWindow : UiPanelControl
{
	/// <summary>
	/// Full-screen collider, sized in Awake. It stays disabled except while a create request or its
	/// result dialog is in progress.
	/// </summary>
	[SerializeField]
	private BoxCollider
		m_ScreenCollider;
	[SerializeField]
	private UILabel
		m_TeamTypeLabel;
	/// <summary>
	/// Popup for choosing FREE, GUILD or PARTY. Its items are localized strings, and
	/// OnSelectionChange_TeamType maps them back by text comparison.
	/// </summary>
	[SerializeField]
	private PvPopUpList
		m_TeamTypePopup;
	[SerializeField]
	private Collider
		m_TeamTypeButtonCollider;
	[SerializeField]
	private UISprite
		m_TeamTypeButtonSprite;

	/// <summary>
	/// Every right-side setting widget created for the selected rule. DestroyAllButton empties it,
	/// and GetRoomSetting reads it by object name.
	/// </summary>
	private List<GameObject>
		m_SettingButtonList;
	/// <summary>
	/// Rule bars currently shown on the left, in the order CreateBar added them.
	/// </summary>
	private List<PvRoomBar>
		m_RuleBarList;
	/// <summary>
	/// Highlighted rule bar whose settings are shown. It is null when the current team type matches
	/// no rule.
	/// </summary>
	private PvRoomBar
		m_NowSelectBar;
	/// <summary>
	/// When false, OnBackKey does nothing. It is cleared while a create request is pending.
	/// </summary>
	private bool
		m_isBackKey;
	/// <summary>
	/// Maps each displayed map label to its map number, so the popup's text selection can be turned
	/// back into a map number.
	/// </summary>
	private CompactDictionary<string, int>
		m_mapTable;
	private PvRuleElement.TeamType
		m_selectTeamType;
	/// <summary>
	/// Count mode collapses the person, time and kill choices to their maximum and hides the level
	/// limit.
	/// </summary>
	private bool
		m_CountMode;

	/// <summary>
	/// Start-delay choices in minutes, offered when the rule is not a ranking rule.
	/// </summary>
	private readonly int[]
		StartWaitMinutesAry = new int[]{0, 2, 3, 5, 10, 30};
	/// <summary>
	/// These names are assigned to the setting widgets' GameObjects and act as keys in
	/// GetRoomSetting and GetFocusObjList.
	/// </summary>
	private const string
		ROOM_NAME = "RoomName";
	private const string
		MAP_SELECT = "MapSelect";
	private const string
		PERSON_NUM = "PersonNum";
	private const string
		LIMIT_TIME = "LimitTime";
	private const string
		PASSWORD = "PassWord";
	private const string
		START_TIME = "StartTime";
	private const string
		KILL_NUM = "KillNum";
	private const string
		LIMIT_LV = "LimitLv";
	private const string
		WATCH_FLAG = "WatchFlag";
	private const string
		LIMIT_RECINCARNATION = "LimitReincarnation";
	/// <summary>
	/// Kill count sent when the "∞" option is selected.
	/// </summary>
	private const int
		INFINITY_KILL_NUM = 1000000;
	private const int
		GVG_RULE_ID = 299; // GVGルール
	private const int
		GVG_RANKING_RULE_ID = 300; // GVGランキングルール
	[SerializeField]
	private UILabel
		m_LeftTitleLabel,
		m_RightTitleLabel,
		m_CreateButtonLabel,
		m_BackButtonLabel;
	[SerializeField]
	private ItemDescPanel
		m_RuleDescPanel;
	[SerializeField]
	private ScrollBarPanel_lambda
		m_RuleBarPanel;
	[SerializeField]
	private ScrollBarPanel_lambda
		m_RightScrollPanel;

	private UIFocusableComponent
		m_FocusCom;

	// チームタイプごとの参加可能人数
	private int MemberCnt
	{
		get {
			PvRoomWindowManager inst = PvRoomWindowManager.inst;
			int memberCnt = 9999;
			if(m_selectTeamType == PvRuleElement.TeamType.GUILD){
				memberCnt = inst.GuildMemberCnt;
			}
			else if(m_selectTeamType == PvRuleElement.TeamType.PARTY){
				memberCnt = inst.PartyMemberCnt;
			}
			return memberCnt;
		}
	}

	// Use this for initialization
	protected override void Awake()
	{
		// The collider is sized to the screen and pushed to z -500, so when enabled it sits in
		// front of the window and swallows clicks.
		base.Awake();
		// コライダー
		m_ScreenCollider.size = new Vector3(Screen.width, Screen.height, 1.0f);
		m_ScreenCollider.center = new Vector3(m_ScreenCollider.center.x,
		                                      m_ScreenCollider.center.y,
		                                      -500.0f);
		m_ScreenCollider.enabled = false;
		m_SettingButtonList = new List<GameObject>();
		m_RuleBarList = new List<PvRoomBar>();

		// The focus component must exist before CreateSettingButton runs, because that method
		// calls m_FocusCom.SetParts.
		m_isBackKey = true;
		m_mapTable = new CompactDictionary<string, int>();
		m_selectTeamType = PvRuleElement.TeamType.FREE;

		// Rule-bar clicks from the scroll panel are routed to PushBar.
		m_RuleBarPanel.BarClickFunc = (obj) => { PushBar(obj); };
		SetFocus();
	}

	private void SetText()
	{
		// Fills the titles and team-type popup from the manager's localized text table.
		PvRoomWindowManager inst = PvRoomWindowManager.inst;

		m_LeftTitleLabel.text = inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_LEFT_TITLE];
		m_RightTitleLabel.text = inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_RIGHT_TITLE];
		m_CreateButtonLabel.text = inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_CREATE];
		m_BackButtonLabel.text = inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.BACK];

		m_TeamTypeLabel.text = inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_TEAM_TYPE_SELECT];
		m_TeamTypePopup.items.Clear();
		// FREE is always offered. GUILD and PARTY are offered only when the manager allows them.
		// Example: if neither is allowed, the list has one item and the popup's button sprite and
		// collider are disabled.
		m_TeamTypePopup.items.Add(inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_TEAM_TYPE_FREE]);
		if(inst.isChooseableGuild)	m_TeamTypePopup.items.Add(inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_TEAM_TYPE_GUILD]);
		if(inst.isChooseableParty)	m_TeamTypePopup.items.Add(inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_TEAM_TYPE_PARTY]);
		m_TeamTypePopup.selection = inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_TEAM_TYPE_FREE];
		bool hasMultiSelect = m_TeamTypePopup.items.Count > 1;
		m_TeamTypeButtonSprite.enabled = hasMultiSelect;
		m_TeamTypeButtonCollider.enabled = hasMultiSelect;
	}

	// Use this for initialization
	private void Start()
	{
		SetText();
	}

	/// <summary>
	/// Stores the count mode, then builds the rule bars on first use. On later calls the existing
	/// bars are kept and only the settings for the current bar are rebuilt, so a changed count mode
	/// takes effect.
	/// </summary>
	public void Init(bool _countMode)
	{
		m_CountMode = _countMode;
		if(m_RuleBarList.Count != 0){
			CreateSettingButton();
			return;
		}
		
		CreateBar();
		CreateSettingButton();
	}

	public override void OnChildClick(GameObject component)
	{
		// Click handling runs as a coroutine, because creating a room waits on server calls and
		// dialogs.
		StartCoroutine(ClickTask(component));
	}

	IEnumerator ClickTask(GameObject component)
	{
		// Back returns to the search window. Create runs the full creation flow.
		if(component.name == GameConstants.UI_OBJECT_BACK){
			PvRoomWindowManager.inst.OpenSearchWindow();
			yield break;
		}

		if(component.name == GameConstants.UI_OBJECT_CREATE_ROOM){
			yield return ClickCreate();
		}
	}

	public override void OnBackKey()
	{
		if(m_isBackKey){
			PvRoomWindowManager.inst.OpenSearchWindow();
		}
	}

	private void OnSelectionChange_TeamType()
	{
		// If the selection matches none of the three localized names, the type falls back to FREE.
		PvRuleElement.TeamType tempTeamType = PvRuleElement.TeamType.FREE;
		PvRoomWindowManager inst = PvRoomWindowManager.inst;

		if(m_TeamTypePopup.selection == inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_TEAM_TYPE_GUILD]){
			tempTeamType = PvRuleElement.TeamType.GUILD;
		}
		else if(m_TeamTypePopup.selection == inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_TEAM_TYPE_PARTY]){
			tempTeamType = PvRuleElement.TeamType.PARTY;
		}
		else if(m_TeamTypePopup.selection == inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_TEAM_TYPE_FREE]){
			tempTeamType = PvRuleElement.TeamType.FREE;
		}
		
		// The bars and settings are rebuilt only when the type actually changes, so re-selecting
		// the same entry keeps the current bar selection.
		if(m_selectTeamType != tempTeamType){
			m_selectTeamType = tempTeamType;
			CreateBar();
		}
	}

	private void CreateBar()
	{
		// Rebuilds the left rule list. It clears the old bars, adds one bar per qualifying rule,
		// selects the first bar, and rebuilds the settings for it.
		DestroyRuleBar();

		PvRuleData ruleData = GlobalResources.GLOBAL_RESOURCES.pvRuleData;
		int npcShopNo = PvRoomWindowManager.inst.NPCShopNo;
		bool isEventRoom = PvRoomWindowManager.inst.IsEventPvP;
		GameObject barObj;
		PvRoomBar bar;
		for(int i = 0; i < ruleData.element_count; ++i){
			// 成果戦リストの場合、ショップに紐付かないルールは除外
			if(isEventRoom && ruleData.elements[i].shopNo == 0) continue;
			// 許可されていない地域のルールは除外
			if(!ruleData.elements[i].isPermitLocale()) continue;
			// チームタイプが一致しているか比較
			if((int)m_selectTeamType != ruleData.elements[i].teamType) continue;
			// ショップ指定のルールは、NPC召喚に該当したショップ以外は除外
			if(ruleData.elements[i].shopNo != 0 && npcShopNo != ruleData.elements[i].shopNo) continue;

			// Each bar shows the rule's name and carries its id in BarNo. That id is used later to
			// look up the description and settings.
			barObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.UI_WINDOW_PVROOMBAR, true);
			bar = barObj.GetComponent<PvRoomBar>();
			bar.Label.text = ruleData.elements[i].jpName;
			bar.BarNo = ruleData.elements[i].id;

			m_RuleBarPanel.AddBar(bar.gameObject);
			// Moved to z -1, the same depth the setting widgets use.
			bar.transform.SetLocalPosZ(-1);
			m_RuleBarList.Add(bar);
		}
		m_RuleBarPanel.ScrollReset();
		// The first listed rule becomes the selection. With no matching rule, the description is
		// cleared and the right side ends up empty.
		if(m_RuleBarList.Count > 0){
			m_NowSelectBar = m_RuleBarList[0];
			m_NowSelectBar.ColorChange(PvRoomBar.BarColor.SELECT);
			m_RuleDescPanel.DescText = ruleData.find(m_NowSelectBar.BarNo).jpDesc;
		}else{
			m_NowSelectBar = null;
			m_RuleDescPanel.DescText = string.Empty;
		}
		CreateSettingButton();
	}

	private void CreateSettingButton()
	{
		// Old widgets are removed first, and the focus list is rebuilt afterwards, because it
		// walks the newly created widgets.
		DestroyAllButton();
		if(m_NowSelectBar != null){
			PvRoomBar m_SelectComponent = m_NowSelectBar.GetComponent<PvRoomBar>();
			CreateSetting(m_SelectComponent.BarNo);
		}
		m_FocusCom.SetParts(GetFocusObjList(), false);
	}

	/// <summary>
	/// Creates the right-side widgets for rule id. Creation order sets their order under the scroll
	/// root. Any map whose field rule is a ranking rule switches on disableRuleUI. That hides the
	/// room name and password, fixes the start delay, and locks the level and watch widgets.
	/// </summary>
	private void CreateSetting(int id)
	{
		PvRoomWindowManager inst = PvRoomWindowManager.inst;
		PvRuleElement element = GlobalResources.GLOBAL_RESOURCES.pvRuleData.find(id);

		bool disableRuleUI = false;
		List<string> list = new List<string>();
		m_mapTable.Clear();
		for(var mapIndex = 0; mapIndex < element.mapList.Count; ++mapIndex){
			// Map entries of 0 and unknown map numbers are skipped. If two maps give the same
			// label, the first map number is kept in m_mapTable.
			if(element.mapList[mapIndex] == 0) continue;
			var mapData = GlobalResources.GLOBAL_RESOURCES.fieldData.find(element.mapList[mapIndex]);
			if(mapData == null) continue;

			string label = string.Format(StringTable.GetStringTable(StringTable.TableData.STR_POINTING_FIELD_MSG), mapData.field_jname);
			list.Add(label);
			if(!m_mapTable.ContainsKey(label)) m_mapTable.Add(label, element.mapList[mapIndex]);
			disableRuleUI = disableRuleUI || mapData.field_rule.IsRankingRule();
		}
		// 部屋名
		if(!disableRuleUI && !element.isNotEditRoomName){
			CreateInputObject();
		}
		// マップ選択
		if(list.Count != 0){
			CreatePopupSet(inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_MAP_SELECT], list).name = MAP_SELECT;
		}
		// 最大人数決め
		{
			// GvG rules show a fixed 200-person join label. The person popup below is then titled
			// with the member-count text instead.
			bool isGvgRule = element.id == GVG_RULE_ID || element.id == GVG_RANKING_RULE_ID;
			if(isGvgRule){
				CreateLabel(inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_JOIN_NUM], 200 + inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_PERSON]);
			}

			list.Clear();
			int personMax = -1;
			// Zero entries are skipped. Example: personNumList {4, 0, 8} gives two choices, 4 and
			// 8. In count mode only 8 remains.
			for(int j = 0; j < element.personNumList.Count; j++){
				if(element.personNumList[j] == 0) continue;

				list.Add(element.personNumList[j] + inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_PERSON]);
				personMax = Mathf.Max(personMax, (int)element.personNumList[j]);
			}
			if(m_CountMode && personMax > 0){
				list.Clear();
				list.Add(personMax + inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_PERSON]);
			}

			if(list.Count != 0){
				string title = isGvgRule ? inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_MEMBER_JOIN_NUM] : inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_JOIN_NUM];
				CreatePopupSet(title, list).name = PERSON_NUM;
			}
		}
		// 制限時間決め
		{
			list.Clear();
			int limitTimeMax = -1;
			for(int j = 0; j < element.limitTimeList.Count; ++j){
				if(element.limitTimeList[j] == 0) continue;

				list.Add(element.limitTimeList[j] + inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_MINUTES]);
				limitTimeMax = Mathf.Max(limitTimeMax, element.limitTimeList[j]);
			}
			// The time choice is reduced to the maximum in count mode, or when the rule forbids
			// editing play time.
			if((m_CountMode || element.isNotEditPlayTime) && limitTimeMax > 0){
				list.Clear();
				list.Add(limitTimeMax + inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_MINUTES]);
			}

			if(list.Count != 0){
				CreatePopupSet(inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_LIMIT_TIME], list).name = LIMIT_TIME;
			}
		}
		// ポイント決め
		{
			list.Clear();
			int killNumMax = -1;
			for(int j = 0; j < element.killNumList.Count; j++){
				if(element.killNumList[j] == 0) continue;

				// Values of 255 or more are shown as "∞". GetRoomSetting turns "∞" back into
				// INFINITY_KILL_NUM.
				string killLabel = (element.killNumList[j] < 255) ? element.killNumList[j].ToString() : "∞";
				list.Add(killLabel + inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_KILL]);
				killNumMax = Mathf.Max(killNumMax, (int)element.killNumList[j]);
			}
			if(m_CountMode && killNumMax > 0){
				string maxLabel = (killNumMax >= 255) ? "∞" : killNumMax.ToString();
				list.Clear();
				list.Add(maxLabel + inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_KILL]);
			}

			if(list.Count != 0){
				CreatePopupSet(inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_TARGET_KILL], list).name = KILL_NUM;
			}
		}
		// 開始待ち時間
		{
			var list2 = new List<string>();
			// Ranking rules get one fixed delay, taken from constant data, or 5 minutes if that
			// entry is absent. Other rules offer every value in StartWaitMinutesAry.
			if(disableRuleUI){
				ConstElement waitTimeConst = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.PV_RANKING_RULE_WAIT_TIME);
				int waitTime = (waitTimeConst != null) ? int.Parse(waitTimeConst.value[0]) : 5;
				list2.Add(waitTime + inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_MINUTE_LATER]);
			}else{
				for(int j = 0; j < StartWaitMinutesAry.Length; j++){
					list2.Add(StartWaitMinutesAry[j] + inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_MINUTE_LATER]);
				}
			}

			// The start-delay popup is always created, because list2 is never empty.
			CreatePopupSet(inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_START_TIME], list2).name = START_TIME;
		}
		// パスワード
		if(!disableRuleUI && !element.isNotEditPassword){
			CreatePassword();
		}
		// レベル制限
		if(!m_CountMode){
			CreateLvLimit(disableRuleUI || element.isNotEditLevel);
		}
		// 観戦可能フラグ
		if(element.isWatch != 0){
			// The watch toggle defaults to on and is locked for ranking maps.
			CreateToggleButton(PvRoomCreateWindow.WATCH_FLAG, StringTable.GetStringTable(StringTable.TableData.STR_SPECTATORFLAG_POINT), StringTable.GetStringTable(StringTable.TableData.STR_POINTING_TRUE), StringTable.GetStringTable(StringTable.TableData.STR_POINTING_FALSE), true, disableRuleUI);
		}
		// The scroll position is reset after all widgets exist so the panel starts at the top.
		m_RightScrollPanel.ScrollReset(false);
	}

	/// <summary>
	/// Room-name input widget, parented under the right scroll root at z -1.
	/// </summary>
	private void CreateInputObject()
	{
		GameObject obj = null;
		obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.UI_WINDOW_PVREATE_INPUT, true);
		obj.transform.parent = m_RightScrollPanel.BarRoot.transform;
		obj.transform.localPosition = new Vector3(obj.transform.localPosition.x,
		                                          obj.transform.localPosition.y,
		                                          -1);
		obj.name = ROOM_NAME;
		m_SettingButtonList.Add(obj);
		PvRoomCreateInput tmpInput = obj.GetComponent<PvRoomCreateInput>();
		tmpInput.TitleLabel = StringTable.GetStringTable(StringTable.TableData.ROOM_NAME_COMMENT);
	}

	private void CreatePassword()
	{
		GameObject obj = null;
		obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.UI_WINDOW_PVRECREATE_PASSWORD, true);
		obj.transform.parent = m_RightScrollPanel.BarRoot.transform;
		obj.transform.localPosition = new Vector3(obj.transform.localPosition.x,
		                                          obj.transform.localPosition.y,
		                                          -1);
		obj.name = PASSWORD;
		m_SettingButtonList.Add(obj);
	}

	/// <summary>
	/// The level-limit widget is locked, not removed, when disableUI is true. Its values are still
	/// read by GetRoomSetting.
	/// </summary>
	private void CreateLvLimit(bool disableUI)
	{
		GameObject itemObj = null;
		itemObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.UI_WINDOW_PVRECREATE_LIMIT_LEVEL, true);
		itemObj.transform.parent = m_RightScrollPanel.BarRoot.transform;
		itemObj.transform.localPosition = new Vector3(itemObj.transform.localPosition.x,
		                                              itemObj.transform.localPosition.y,
		                                              -1);
		itemObj.name = LIMIT_LV;
		PvRoomCreateLimitLevel tmpCreateLimitLv = itemObj.GetComponent<PvRoomCreateLimitLevel>();
		if(tmpCreateLimitLv != null)
		{
			if(disableUI) tmpCreateLimitLv.DisableInputUI();
		}
		m_SettingButtonList.Add(itemObj);
	}

	private void CreateToggleButton(string obj_name, string name, string label_on, string label_off, bool default_flag, bool isRankingRule)
	{
		GameObject obj = null;
		obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.UI_WINDOW_PVROOMCREATESWITCH, true);
		// If the prefab could not be created, no toggle is added and isWatch stays false.
		if(obj == null) return;

		obj.transform.parent = m_RightScrollPanel.BarRoot.transform;
		obj.transform.localPosition = new Vector3(obj.transform.localPosition.x,
		                                          obj.transform.localPosition.y,
		                                          -1);
		// The object is always named WATCH_FLAG, so GetRoomSetting reads it as the watch flag.
		obj.name = WATCH_FLAG;
		PvRoomCreateFlagSwitch switchParent = obj.GetComponent<PvRoomCreateFlagSwitch>();
		if(switchParent != null)
		{
			switchParent.Setting(name, label_on, label_off, default_flag);
			if(isRankingRule) switchParent.DisableInputUI();
		}
		m_SettingButtonList.Add(obj);
	}

	/// <summary>
	/// Creates a titled popup with a copy of items. With two or more items the first is
	/// preselected. With a single item the background is made transparent and the click collider
	/// disabled, so it acts as a fixed value.
	/// </summary>
	private GameObject CreatePopupSet(string name, List<string> items)
	{
		GameObject parent = null;
		parent = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.UI_WINDOW_PVROOMCREATE_POPUP_SET, true);
		parent.transform.parent = m_RightScrollPanel.BarRoot.transform;
		parent.transform.localPosition = new Vector3(parent.transform.localPosition.x,
		                                             parent.transform.localPosition.y,
		                                             -1);
		PvRoomCreatePopUpSet popUpComp = parent.GetComponent<PvRoomCreatePopUpSet>();
		popUpComp.m_NameLabel.text = name;
		popUpComp.m_PopUpList.items = new List<string>(items);
		if(items.Count > 1){
			popUpComp.m_PopUpList.selection = items[0];
			popUpComp.m_PopUpList.textLabel.text = items[0];
		}else{
			Color tmpColor = popUpComp.m_BackGroundSprite.color;
			tmpColor.a = 0;
			popUpComp.m_BackGroundSprite.color = tmpColor;
			if(popUpComp.m_PopUpList.gameObject.GetComponent<Collider>() != null){
				popUpComp.m_PopUpList.gameObject.GetComponent<Collider>().enabled = false;
			}
		}
		m_SettingButtonList.Add(parent);
		return parent;
	}

	private GameObject CreateLabel(string name, string item)
	{
		// A plain two-label row: the title at x -150 and the value at x 100, both scaled to 24.
		var parent = NGUITools.AddChild(m_RightScrollPanel.BarRoot.gameObject, new GameObject("LabelParent"));
		parent.transform.localPosition = new Vector3(parent.transform.localPosition.x,
		                                             parent.transform.localPosition.y,
		                                             -1);
		var l = UGUI.UIUtil.CreateTextLabel(parent);
		l.transform.localPosition = new Vector3(-150, 0, -1);
		l.text = name;
		l.transform.localScale = new Vector3(24, 24, 1);

		l = UGUI.UIUtil.CreateTextLabel(parent);
		l.transform.localPosition = new Vector3(100, 0, -1);
		l.text = item;
		l.transform.localScale = new Vector3(24, 24, 1);

		m_SettingButtonList.Add(parent);

		return parent;
	}

	private void DestroyAllButton()
	{
		// Destroy takes effect only at the end of the frame. Detaching each object right away
		// removes it from BarRoot's children, so GetFocusObjList in the same frame does not pick
		// up the old widgets.
		foreach (var item in m_SettingButtonList) {
			UnityEngine.Object.Destroy(item);
			item.transform.parent = null;
		}
		m_SettingButtonList.Clear();
	}

	private void DestroyRuleBar()
	{
		m_RuleBarPanel.AllBarDestroy();
		m_RuleBarList.Clear();
	}

	private void PushBar(GameObject barObj)
	{
		// Only a click on a different bar moves the highlight, updates the description and
		// rebuilds the settings. Clicking the selected bar does nothing.
		PvRoomBar bar = barObj.GetComponent<PvRoomBar>();
		if(m_NowSelectBar != bar){
			m_NowSelectBar.ColorChange(PvRoomBar.BarColor.NORMAL);
			bar.ColorChange(PvRoomBar.BarColor.SELECT);
			
			m_NowSelectBar = bar;
			m_RuleDescPanel.DescText = GlobalResources.GLOBAL_RESOURCES.pvRuleData.find(bar.BarNo).jpDesc;
			CreateSettingButton();
		}
	}

	/// <summary>
	/// Builds the settings by visiting each widget and dispatching on its object name. Widgets that
	/// were not created leave their fields at default values. Popup labels are turned into numbers
	/// by removing the localized unit and parsing the rest.
	/// </summary>
	public RoomSettings GetRoomSetting()
	{
		PvRoomWindowManager inst = PvRoomWindowManager.inst;
		RoomSettings settings = new RoomSettings();
		// マスターID取得
		var data = GlobalResources.GLOBAL_RESOURCES.pvRuleData.find(m_NowSelectBar.BarNo);
		// If the name input is empty, a default name is built from the player's name.
		settings.roomName = string.Empty;
		settings.isWatch = false;
		for(int index = 0; index < m_SettingButtonList.Count; ++index){
			var obj_name = m_SettingButtonList[index].name;
			if(obj_name == null) continue;

			switch(obj_name){
			case ROOM_NAME:
				{
					var child = m_SettingButtonList[index].GetComponent<PvRoomCreateInput>();
					settings.roomName = child.LabelInput.text;
					if (string.IsNullOrEmpty(child.LabelInput.text)) {
						settings.roomName = String.Format(StringTable.GetStringTable(StringTable.TableData.DEFAULT_ROOM_NAME), PlayerController.inst.fieldPlayer.playerName);
					}
				}
				break;
			case MAP_SELECT:
				{
					var child = m_SettingButtonList[index].GetComponent<PvRoomCreatePopUpSet>();
					var mapLabel = child.m_PopUpList.selection;
					// The selected label is looked up in the table filled by CreateSetting.
					settings.mapNo = m_mapTable[mapLabel];
				}
				break;
			case START_TIME:
				{
					var child = m_SettingButtonList[index].GetComponent<PvRoomCreatePopUpSet>();
					var timeLabel = child.m_PopUpList.selection;
					timeLabel = timeLabel.Replace(inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_MINUTE_LATER], string.Empty);
					settings.startTime = int.Parse(timeLabel);
					// Example: "5" followed by the minute-later text parses to 5, which becomes
					// 300 seconds.
					settings.startTime *= 60; // 分を秒にする。
				}
				break;
			case PERSON_NUM:
				{
					var child = m_SettingButtonList[index].GetComponent<PvRoomCreatePopUpSet>();
					var personLabel = child.m_PopUpList.selection;
					personLabel = personLabel.Replace(inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_PERSON], string.Empty);
					settings.maxPerson = int.Parse(personLabel);
				}
				break;
			case KILL_NUM:
				{
					var child = m_SettingButtonList[index].GetComponent<PvRoomCreatePopUpSet>();
					var killLabel = child.m_PopUpList.selection;
					killLabel = killLabel.Replace(inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_KILL], string.Empty);
					if(killLabel == "∞")
					{
						killLabel = INFINITY_KILL_NUM.ToString();
					}

					settings.killNum = int.Parse(killLabel);
				}
				break;
			case LIMIT_TIME:
				{
					var child = m_SettingButtonList[index].GetComponent<PvRoomCreatePopUpSet>();
					var timeLabel = child.m_PopUpList.selection;
					timeLabel = timeLabel.Replace(inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRE_MINUTES], string.Empty);
					settings.limitTime = int.Parse(timeLabel);
					settings.limitTime *= 60;  // 分を秒にする。
				}
				break;
			case PASSWORD:
				{
					var child = m_SettingButtonList[index].GetComponent<PvRoomCreatePassWord>();
					// The password is taken only when its check box is ticked. Otherwise it is an
					// empty string.
					if(child.m_PasswordCheck.isChecked){
						settings.passWord = child.m_PasswordInput.label.text;
					}else{
						settings.passWord = string.Empty;
					}
				}
				break;
			case LIMIT_LV:
				{
					var child = m_SettingButtonList[index].GetComponent<PvRoomCreateLimitLevel>();
					settings.limitLowLevel = child.m_lowLv;
					settings.limitHighLevel = child.m_HighLv;
				}
				break;
			case LIMIT_RECINCARNATION:
				{
					var child = m_SettingButtonList[index].GetComponent<PvRoomCreateLimitLevel>();
					settings.limitLowReincarnation = child.m_lowLv;
					settings.limitHighReincarnation = child.m_HighLv;
				}
				break;
			case PvRoomCreateWindow.WATCH_FLAG:
				{
					var child = m_SettingButtonList[index].GetComponent<PvRoomCreateFlagSwitch>();
					settings.isWatch = child.Enable;
				}
				break;
			}
		}
		// 部屋のルールを取得
		settings.rule = GlobalResources.GLOBAL_RESOURCES.fieldData.find(settings.mapNo).field_rule;
		settings.teamType = m_selectTeamType;
		if(settings.rule.IsRankingRule()){
			settings.limitLowLevel   = PvRuleElement.DEFAULT_LOW_LIMIT_LEVEL;
			settings.limitHighLevel  = ReincarnationUtilBase.GetMaxLevelFromReinCountMax();
		}
		settings.master_id = data.id;
		settings.countMode = m_CountMode;

		return settings;
	}

	// 作成ボタンが押された時に呼ばれる
	IEnumerator ClickCreate()
	{
		PvRoomWindowManager inst = PvRoomWindowManager.inst;

		// Nothing is sent without a selected rule.
		if(m_NowSelectBar == null) yield break;
		var m_Settings = GetRoomSetting();

		// ギルド無加入
		if(m_Settings.rule.IsGvG() && PlayerController.inst.guildName == string.Empty)
		{
			var okPos = new Vector3(0.0f, 0.0f, -580);
			yield return GuildManager.CreateOkWindowTask(inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRED_COMP_TITLE], inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRED_GUILD_FAIL_MSG], okPos);

			m_ScreenCollider.enabled = false;
			m_isBackKey = true;
			yield break;
		}

		// Input is blocked and the back key disabled before the request. Every path below restores
		// them, except entering the room.
		m_ScreenCollider.enabled = true;
		m_isBackKey = false;

		ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
		// The result callback overwrites result, which stays FAIL unless the server reports OK.
		yield return CommonApi.PvpMakeRoomStart(
			(arg1) => result = arg1,
			m_Settings.mapNo, m_Settings.maxPerson, m_Settings.limitTime, m_Settings.startTime, string.Empty,
			m_Settings.passWord, m_Settings.rule, m_Settings.killNum, m_Settings.master_id,
			m_Settings.limitLowLevel, m_Settings.limitHighLevel,
			m_Settings.isWatch, m_Settings.teamType, m_Settings.countMode,
			0,
			ReincarnationUtilBase.GetReincarnationCountMax(),
			m_Settings.roomName
			);

		if(result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			long room = 0L;
			int waitTime = 0;
			// 作成した部屋の待ち時間を取得
			yield return CommonApi.PvpListRoomStart(
				(arg1, arg2) => {
					room = arg1;
					for (var i = 0; i < arg2.Length; ++i) {
						if (arg2[i].room_uid != room) continue;
						waitTime = arg2[i].waitTime_sec;
						break;
					}
				},
				0,
				PvRuleElement.TeamType.FREE,
				m_Settings.countMode
				);

			// A timer is started with the wait time, then a modal yes/no dialog appears. The loop
			// waits until the dialog deactivates itself.
			PvRoomWindowManager.inst.TimeManagerCreate(waitTime, room);
			GameObject winNode = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.UI_WINDOW_YESNOROOMLEAVE_MODA);
			YesNoWindow yesNoRoom = winNode.AddComponent<YesNoWindow>();
			yesNoRoom.SetModal();
			yesNoRoom.SetText(inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRED_COMP_TITLE],
			                  inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRED_ROOM_COMP_MSG]);
			yesNoRoom.SetButtonText(inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.YES], inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.NO]);

			while(winNode.activeSelf){
				yield return null;
			}

			bool isYes = yesNoRoom.m_result;
			UnityEngine.Object.Destroy(winNode);

			if(isYes)
			{
				// Yes closes the manager, records the current channel field as the last field, and
				// enters the new room. No closes the manager and restores input.
				PvRoomWindowManager.inst.Close();
				NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;
				CommonApi.PvpEnterMap(room);
			}
			else
			{
				PvRoomWindowManager.inst.Close();
				m_ScreenCollider.enabled = false;
				m_isBackKey = true;
			}
		}
		else
		{
			// On failure an OK dialog is shown, and the coroutine waits for it to close before
			// restoring input.
			var objOk = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.UI_WINDOW_PVPCREATENOGUILD_OK);
			var okWindow = objOk.AddComponent<OKWindow>();
			okWindow.SetText(inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRED_COMP_TITLE],
			                 inst.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CRED_GUILD_FAIL_MSG]);
			okWindow.SetModal();

			while(objOk.activeSelf){
				yield return null;
			}

			UnityEngine.Object.Destroy(objOk);
			m_isBackKey = true;
			m_ScreenCollider.enabled = false;
		}
	}

	private void SetFocus()
	{
		// Focus moves horizontally over the list built by GetFocusObjList. Submitting on a popup
		// creates a nested focus over the popup's child items that have a BoxCollider.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);

		m_FocusCom.onSubmitKeyAction = (GameObject obj) => {
			if(obj == null) return;
			PvPopUpList popup = obj.GetComponent<PvPopUpList>();
			if(popup == null) return;

			List<GameObject> buttons = new List<GameObject>();
			Transform child = popup.mChild.transform;
			for(int j = 0; j < child.childCount; j++){
				if(child.GetChild(j).gameObject.GetComponent<BoxCollider>() != null){
					buttons.Add(child.GetChild(j).gameObject);
				}
			}
			UIFocusableComponent btnFocus = UIFocusableComponent.CreateAndSetFocus(buttons.ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, child.gameObject);
			// Submitting on any child item sends OnClick to the popup object itself.
			btnFocus.onSubmitKeyAction = (GameObject buttonObj) => { if(obj != null) obj.SendMessage("OnClick");};
		};
	}

	/// <summary>
	/// Builds the focus order: team popup, rule bars, description panel parts, Create button and
	/// Back button. The scroll widgets' inner buttons come last, found by child name according to
	/// each widget's type.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> btnObjList = new List<GameObject>();
		btnObjList.Add(m_TeamTypePopup.gameObject);
		foreach(PvRoomBar bar in m_RuleBarList){
			btnObjList.Add(bar.gameObject);
		}
		btnObjList.AddRange(m_RuleDescPanel.GetFocusObjList()); // 共有物
		btnObjList.Add(m_CreateButtonLabel.transform.parent.gameObject);

		List<GameObject> scrollObjList = new List<GameObject>();
		for (int i = 0; i < m_RightScrollPanel.BarRoot.transform.childCount; i++) {
			scrollObjList.Add(m_RightScrollPanel.BarRoot.transform.GetChild(i).gameObject);
		}
		btnObjList.Add(m_BackButtonLabel.transform.parent.gameObject);

		foreach (var item in scrollObjList) {
			string type = item.name;
			if(type == null) continue;

			switch(type)
			{
				case MAP_SELECT:
				case PERSON_NUM:
				case START_TIME:
				case KILL_NUM:
				case LIMIT_TIME:
					btnObjList.Add(item.transform.Find("Btn_Plus").gameObject);
					break;
				case PASSWORD:
					btnObjList.Add(item.transform.Find("Btn_Inc").gameObject);
					btnObjList.Add(item.transform.Find("Btn_Dec").gameObject);
					break;
				case LIMIT_LV:
					btnObjList.Add(item.transform.Find("Btn_Left").gameObject);
					btnObjList.Add(item.transform.Find("Btn_Right").gameObject);
					break;
				case LIMIT_RECINCARNATION:
					btnObjList.Add(item.transform.Find("Btn_Left").gameObject);
					btnObjList.Add(item.transform.Find("Btn_Right").gameObject);
					break;
				case WATCH_FLAG:
					btnObjList.Add(item.transform.Find("Btn_NonSelect").gameObject);
					break;
			}
		}
		return btnObjList;
	}

	/// <summary>
	/// Values collected by GetRoomSetting. startTime and limitTime are in seconds. killNum uses
	/// INFINITY_KILL_NUM for "∞".
	/// </summary>
	public struct RoomSettings
	{
		/// <summary>
		/// Id of the selected rule from the rule master data.
		/// </summary>
		public int master_id;
		public string roomName;
		/// <summary>
		/// Map number resolved from the map popup label through m_mapTable.
		/// </summary>
		public int mapNo;
		public FieldVsRule rule;
		public int maxPerson;
		public int limitTime;
		public int killNum;
		public bool isJoin;
		public int startTime;
		public bool isPassWord;
		public string passWord;
		public bool isLimitLevel;
		public int limitLowLevel;
		public int limitHighLevel;
		public bool isWatch;
		public PvRuleElement.TeamType teamType;
		public bool countMode;
		/// <summary>
		/// Filled only from a widget named LIMIT_RECINCARNATION.
		/// </summary>
		public int limitLowReincarnation;
		public int limitHighReincarnation;
	}
}
