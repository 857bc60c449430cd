/*
 * Shows one recruiting challenge-dungeon room and lets the player join it. On creation it fetches
 * the room's details from the server, then fills labels with the dungeon's DP cost, time limit,
 * party size, key item and recommended combat-power range, and adds one bar per player already in
 * the room. Pressing join runs a chain of checks before reserving a slot and entering the map:
 * combat power, then key item, then a fresh room fetch, then dungeon points. The caller's callback
 * gets OK after a successful entry or Cancel when the menu is closed, and the menu destroys itself
 * in both cases. m_isBackKey is cleared when a join starts, so the back key cannot close the menu
 * partway through.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeDungeonRecruitMenu : UiPanelControl
{
	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	[SerializeField]
	private UILabel m_LeftTitleLabel;

	[SerializeField]
	private UILabel m_RightTitleLabel;

	[SerializeField]
	private UILabel m_UseDPLabel;

	[SerializeField]
	private UILabel m_UseDPValLabel;

	[SerializeField]
	private UILabel m_LimitTimeLabel;

	[SerializeField]
	private UILabel m_LimitTimeValLabel;

	[SerializeField]
	private UILabel m_JoinLabel;

	[SerializeField]
	private UILabel m_JoinValLabel;

	[SerializeField]
	private UILabel recomCombatLabel;

	[SerializeField]
	private UILabel recomCombatPowerLabel;

	[SerializeField]
	private UILabel m_DpLabel;

	[SerializeField]
	private UILabel m_DpValLabel;

	[SerializeField]
	private UILabel m_DispLabel;

	[SerializeField]
	private UILabel m_KeyItemValLabel;

	[SerializeField]
	private UILabel m_KeyItemLabel;

	[SerializeField]
	private UILabel m_joinButtonLabel;

	[SerializeField]
	private UILabel m_backButtonLabel;

	[SerializeField]
	private UIGrid m_Grid;

	private PvpRoomInfo m_RoomInfo;

	private PvpRoomDetailInfo m_RoomDetailInfo;

	private ChallengeDungeonElement m_ChalleDunElement;

	private List<ChallengeDungeonMenuBar> m_BarList;

	private GameObject m_BarPrefab;

	private bool m_isBackKey;

	private Action<GameConstants.WindowResult> m_Result;

	private UIFocusableComponent m_FocusCom;

	private RoutineCampaignElement campaignElement { get; set; }

	/// <summary>
	/// Instantiating the prefab runs Awake first when the object is active, so the bar list, bar
	/// prefab and focus component already exist when Init runs.
	/// </summary>
	public static ChallengeDungeonRecruitMenu Create(Action<GameConstants.WindowResult> in_result, PvpRoomInfo in_room)
	{
		ChallengeDungeonRecruitMenu component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Menu/Challenge/ChallengeDungeonRecruitMenu").GetComponent<ChallengeDungeonRecruitMenu>();
		component.Init(in_result, in_room);
		return component;
	}

	/// <summary>
	/// Only static labels and the try count are set here. The other labels are filled later by the
	/// detail coroutine, because StartCoroutine returns before the server replies.
	/// </summary>
	private void Init(Action<GameConstants.WindowResult> in_result, PvpRoomInfo in_room)
	{
		m_Result = in_result;
		m_UseDPLabel.text = StringTable.GetStringTable(2954);
		m_LimitTimeLabel.text = StringTable.GetStringTable(2944);
		m_JoinLabel.text = StringTable.GetStringTable(2945);
		recomCombatLabel.text = StringTable.GetStringTable(3737);
		m_joinButtonLabel.text = StringTable.GetStringTable(2949);
		m_KeyItemLabel.text = StringTable.GetStringTable(2920);
		m_backButtonLabel.text = StringTable.GetStringTable(2953);
		m_DispLabel.text = "ダンジョンに入るのに必要な情報が表示されています。";
		UILabel label = m_DpValLabel;
		string text = (m_DpValLabel.text = string.Format("{0}/{1}", ChallengeDungeonMenuManager.inst.TryNum, 100));
		label.text = text;
		m_RoomInfo = in_room;
		StartCoroutine(GetRoomDetailInfo(m_RoomInfo));
		m_isBackKey = true;
	}

	protected override void Awake()
	{
		base.Awake();
		m_BarList = new List<ChallengeDungeonMenuBar>();
		m_BarPrefab = (GameObject)Resources.Load("Prefab/UI/Menu/Challenge/ChallengeDungeonMenuBar");
		SetFocus();
	}

	/// <summary>
	/// The connect dialog stays up for the whole request. If the reply carries no value, no detail
	/// is stored, the dungeon labels keep their Init text and no bars are created.
	/// </summary>
	private IEnumerator GetRoomDetailInfo(PvpRoomInfo roomInfo)
	{
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.PvpGetRoomDetailStart(delegate(PvpRoomDetailInfo? arg1)
		{
			if (arg1.HasValue)
			{
				m_RoomDetailInfo = arg1.Value;
				SetRoomtInfo(arg1.Value, roomInfo);
			}
		}, roomInfo.room_uid);
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Looks up the dungeon master data by mission_no and converts limit_time from seconds for
	/// display. For example, 5400 seconds shows as 1 hour, 30 minutes, 0 seconds.
	/// </summary>
	private void SetRoomtInfo(PvpRoomDetailInfo detInfo, PvpRoomInfo roomInfo)
	{
		m_ChalleDunElement = GlobalResources.GLOBAL_RESOURCES.challeDungeonData.Find(roomInfo.mission_no);
		TimeSpan timeSpan = TimeSpan.FromSeconds(m_ChalleDunElement.limit_time);
		RoutineCampaignElement routineCampaignElement;
		// A campaign_id of zero or less means no campaign, so campaignElement is null and the
		// plain DP cost is used both here and in JoinRoom.
		if (roomInfo.campaign_id > 0)
		{
			RoutineCampaignData routineCampaignData = GlobalResources.GLOBAL_RESOURCES.routineCampaignData;
			int campaign_id = roomInfo.campaign_id;
			routineCampaignElement = routineCampaignData.Find(campaign_id);
		}
		else
		{
			routineCampaignElement = null;
		}
		campaignElement = routineCampaignElement;
		m_DispLabel.text = m_ChalleDunElement.dispMessage;
		m_LeftTitleLabel.text = m_ChalleDunElement.dungeon_name;
		m_RightTitleLabel.text = string.Format(StringTable.GetStringTable(3722), roomInfo.current_join, roomInfo.maximum_join);
		recomCombatPowerLabel.text = $"{detInfo.combatPowerMin}~{detInfo.combatPowerMax}";
		m_UseDPValLabel.text = string.Format("{0}DP", RoutineCampaignUtil.GetDPValueWithArrow(m_ChalleDunElement.use_dp, campaignElement));
		// Starts with a default string-table text and switches to the item's name only when the
		// dungeon has a key item number and its consume type is KEY_ITEM.
		m_KeyItemValLabel.text = StringTable.GetStringTable(2921);
		if (m_ChalleDunElement.key_item_no != 0 && m_ChalleDunElement.consumeType == ChallengeDungeonElement.ConsumeType.KEY_ITEM)
		{
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_ChalleDunElement.key_item_no);
			m_KeyItemValLabel.text = ((ItemElementBase)itemElement).jpName;
		}
		m_LimitTimeValLabel.text = $"{timeSpan.Hours}時間 {timeSpan.Minutes}分 {timeSpan.Seconds}秒";
		m_JoinValLabel.text = string.Format(StringTable.GetStringTable(2058), m_ChalleDunElement.person_num);
		CreateBar(detInfo.playerInfoS);
	}

	/// <summary>
	/// Resets the scroll position and grid before adding bars. Every bar shows name, level and job
	/// short name, and every bar gets the RESIDENT tag. The focus parts are rebuilt afterwards,
	/// even when the array is empty.
	/// </summary>
	private void CreateBar(PvpRoomPalyerInfo[] playerInfoAry)
	{
		PvpRoomPalyerInfo pvpRoomPalyerInfo = default(PvpRoomPalyerInfo);
		m_BarList.Clear();
		m_ScrollBarPanel.ScrollReset(false);
		m_Grid.Reposition();
		PvpRoomPalyerInfo[] array = playerInfoAry;
		for (int i = 0; i < array.Length; i++)
		{
			pvpRoomPalyerInfo = array[i];
			ChallengeDungeonMenuBar component = CommonApiBase.CreatePreUI(m_BarPrefab, m_Grid.transform).GetComponent<ChallengeDungeonMenuBar>();
			string shortName = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(pvpRoomPalyerInfo.feature_no);
			component.NameLabel.text = string.Format("{0}　Lv.{1}　{2}", pvpRoomPalyerInfo.name, pvpRoomPalyerInfo.base_lv, shortName);
			component.SetCategoryTag(ChallengeDungeonElement.Category.RESIDENT);
			m_ScrollBarPanel.AddBar(component.gameObject);
		}
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	private void BarDestroy()
	{
		m_BarList.Clear();
		m_ScrollBarPanel.AllBarDestroy();
	}

	/// <summary>
	/// Each check that fails shows its message or window and stops the join. The reservation
	/// request is sent only after every check has passed.
	/// </summary>
	private IEnumerator JoinRoom()
	{
		m_isBackKey = false;
		int inspection = PlayerController.inst.playerStatus.Inspection;
		// The range is inclusive. With min 1000 and max 2000, a value of 999 is rejected and 2000
		// is accepted.
		if (inspection < m_RoomDetailInfo.combatPowerMin || inspection > m_RoomDetailInfo.combatPowerMax)
		{
			OkWindowExec powerWindow = OkWindowExec.Create(delegate
			{
			}, StringTable.GetStringTable(2952), StringTable.GetStringTable(575));
			// A destroyed Unity object tests as false, so this loop waits until the player closes
			// the window.
			while (powerWindow)
			{
				yield return null;
			}
			m_isBackKey = true;
			yield break;
		}
		bool isPossibleTry = false;
		yield return ChallengeDungeonMenuManager.inst.CheckHaveKeyItem(delegate(bool res)
		{
			isPossibleTry = res;
		}, m_ChalleDunElement, true);
		if (!isPossibleTry)
		{
			m_isBackKey = true;
			yield break;
		}
		// Fetches the room details again because the room may have changed since the menu opened.
		// If no value comes back, the earlier details are used.
		yield return CommonApi.PvpGetRoomDetailStart(delegate(PvpRoomDetailInfo? arg1)
		{
			if (arg1.HasValue)
			{
				m_RoomDetailInfo = arg1.Value;
			}
		}, m_RoomInfo.room_uid);
		// A negative wait time stops the join with a message instead of reserving.
		if (m_RoomDetailInfo.waitTime_sec < 0)
		{
			OkWindowExec roomWindow = OkWindowExec.Create(delegate
			{
			}, StringTable.GetStringTable(2952), StringTable.GetStringTable(3721));
			while (roomWindow)
			{
				yield return null;
			}
			m_isBackKey = true;
			yield break;
		}
		int dungeonPoint = 0;
		CommonUtilBase.CreateConnectDialog();
		// Reads the current dungeon points from a status request, so the check uses the value at
		// this moment rather than the try count shown on the label.
		yield return NetManager.inst.ExchangePacket(delegate(ChrStatResponsePacket obj)
		{
			dungeonPoint = obj.inAdventurePoint;
		}, new ChrStatRequestPacket());
		int use_dp;
		if (campaignElement == null)
		{
			use_dp = m_ChalleDunElement.use_dp;
		}
		else
		{
			// The campaign multiplier is floored. A cost of 25 with magnification 0.5 gives 12.5,
			// which becomes 12.
			use_dp = Mathf.FloorToInt((float)m_ChalleDunElement.use_dp * campaignElement.dpMagnification);
		}
		// When points are short, the connect dialog is removed before the repair window opens, and
		// the menu stays open.
		if (use_dp > dungeonPoint)
		{
			CommonUtilBase.DeleteConnectDialog();
			yield return ChallengeDungeonMenuManager.inst.CreateRepairWindow(base.gameObject, true);
			yield break;
		}
		PvpReserveResponsePacket response = null;
		yield return CommonApi.PvpReserveStart(delegate(PvpReserveResponsePacket obj)
		{
			response = obj;
		}, m_RoomInfo.room_uid);
		CommonUtilBase.DeleteConnectDialog();
		ServerApiResult result = response.result;
		if (result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			// The current channel field is stored as the last entered field before the map change.
			NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;
			CommonApi.PvpEnterMap(m_RoomInfo.room_uid);
			BarDestroy();
			m_isBackKey = true;
			m_Result(GameConstants.WindowResult.OK);
			Destroy(base.gameObject);
		}
		else if (result == ServerApiResult.GAMEAPIRESULT_USER_DUPLICATE_ENTRY)
		{
			// The server reports which character already holds an entry. Its name is looked up
			// locally so the message can show both the number and the name.
			int deplicateEntryCharacterNo = response.deplicateEntryCharacterNo;
			ChrListResponsePacket.LoginCharacterInfo loginCharacterInfo = CharacterSelectWindow.FindCharacter(deplicateEntryCharacterNo);
			OkWindowExec duplicateWindow = OkWindowExec.Create(delegate
			{
			}, StringTable.GetStringTable(4), string.Format(StringTable.GetStringTable(6), deplicateEntryCharacterNo, loginCharacterInfo.inCharaName), UIWidget.Pivot.Left);
			while (duplicateWindow)
			{
				yield return null;
			}
			m_isBackKey = true;
		}
		else
		{
			OkWindowExec errorWindow = OkWindowExec.Create(delegate
			{
			}, StringTable.GetStringTable(2952), StringTable.GetStringTable(2103));
			while (errorWindow)
			{
				yield return null;
			}
			m_isBackKey = true;
		}
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	/// <summary>
	/// Only the two named buttons are handled. Clicks on any other child do nothing.
	/// </summary>
	private IEnumerator OnClickTask(GameObject component)
	{
		string name = component.name;
		if (name == "Button_Join")
		{
			yield return JoinRoom();
		}
		else if (name == "Button_Back")
		{
			m_Result(GameConstants.WindowResult.Cancel);
			Destroy(base.gameObject);
		}
	}

	/// <summary>
	/// The back key is ignored while an overlay panel exists and while a join sequence has it
	/// disabled.
	/// </summary>
	public override void OnBackKey()
	{
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}
		if (m_isBackKey)
		{
			m_Result(GameConstants.WindowResult.Cancel);
			Destroy(base.gameObject);
		}
	}

	/// <summary>
	/// Refreshes the try count each time the menu is enabled. On creation this runs before Init,
	/// and Init then overwrites the label.
	/// </summary>
	private void OnEnable()
	{
		UILabel label = m_DpValLabel;
		string text = (m_DpValLabel.text = string.Format("{0}/{1}P", ChallengeDungeonMenuManager.inst.TryNum, 100));
		label.text = text;
	}

	/// <summary>
	/// Runs from Awake, when the bar list is still empty, so the first focus set holds only the
	/// back and join buttons.
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
	}

	/// <summary>
	/// Both child paths must exist in the prefab. Otherwise Find returns null and reading
	/// gameObject throws.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(base.transform.Find("Bg/ButtonBack").gameObject);
		foreach (ChallengeDungeonMenuBar bar in m_BarList)
		{
			list.Add(bar.gameObject);
		}
		list.Add(base.transform.Find("GroupButton/ButtonJoin").gameObject);
		return list;
	}
}
