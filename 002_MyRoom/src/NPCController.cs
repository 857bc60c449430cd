/*
 * Drives a field NPC that is built from an NPCElement. Init places the NPC, sets up its overhead
 * name panel and resident effect, and creates a DisplayControl. DisplayControl holds separate
 * quest, level and time flags, and all three must be true for IsForceDisp to be true. The
 * CheckDisp methods only refresh those flags; SetVisible reads them when it applies renderers,
 * colliders, weapons and the pet. A tap adds to a talk counter that Update clears after a set
 * time, then runs the NPC's function as a coroutine.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// NPC用のコントローラー
/// </summary>
public partial class NPCController : FieldPlayerController
{
	/// <summary>NPCのデータベース要素</summary>
	private NPCElement npcElement;
	/// <summary>
	/// Assigning a new element also builds a new DisplayControl, so all quest, level and time flags
	/// go back to their starting values until the Check methods run again.
	/// </summary>
	public NPCElement NpcElement { get => npcElement; set { npcElement = value; npcDisplayCtrl = new DisplayControl(value); } }
	public bool IsForceDisp { get => npcDisplayCtrl.IsDisplayable; }

	/// <summary>エフェクトオブジェクト</summary>
	private GameObject effectObj;
	/// <summary>話しかけ回数</summary>
	private int talkCount = 0;
	/// <summary>話しかけ回数の開始時間</summary>
	private float talkCountStartTime = 0.0f;

	private bool m_isUpdateTask;

	/// <summary>
	/// Measured in Time.time seconds from the first talk in a run, not from the latest one.
	/// </summary>
	readonly float TALK_COUNT_RESET_TIME = 10f;
	readonly float UI_LOCAL_POS_Z = 100f;

	static readonly Vector3 ICON_SCALE = new Vector3(30.0f, 30.0f, 0.0f);


	/// <summary>
	/// NPCのオーバーヘッドパネルを返します。
	/// </summary>
	public OverheadPanel.OverheadPanelNPC overheadPanel { get; private set; }

	public bool isLodModel { get; set; }

	/// <summary>
	/// エフェクトオブジェクトの登録
	/// </summary>
	/// <param name="obj"></param>
	public void SetEffectObj(GameObject obj)
	{
		this.effectObj = obj;
	}


	/// <summary>
	/// 名前をセットする
	/// </summary>
	/// <param name="name"></param>
	public void SetName(string name)
	{
		// The panel is created here only if Init did not already create one. Init skips it for an
		// NPC with an empty name. Unlike Init, this path sets the name without the campaign
		// prefix.
		if (overheadPanel == null)
		{
			overheadPanel = UIManager.inst.overheadRoot.AddPanelNPC(this);
		}
		overheadPanel.npcName = name;
		overheadPanel.iconName = npcElement.iconName;
	}


	/// <summary>
	/// 表示・非表示設定
	/// </summary>
	/// <param name="visible"></param>
	public void SetVisible(bool visible)
	{
		// When the display conditions are not met, the NPC is hidden whatever visible asks for,
		// and the method returns before isRendering can be set back to true.
		if (!IsForceDisp)
		{
			if (isRendering)
			{
				isRendering = false;
				CommonUtilBase.RenderChange(gameObject, false);
				CommonUtilBase.ColliderChange(gameObject, false);
				if (PetCtrl != null)
				{
					PetCtrl.IsVisible = false;
				}
			}
			return;
		}
		if (isRendering == visible) { return; }

		isRendering = visible;
		// An NPC with objType 2 has its renderers and colliders switched on even when visible is
		// false, while isRendering still records the requested value.
		if (NpcElement.objType == 2)
		{
			CommonUtilBase.RenderChange(gameObject, true);
			CommonUtilBase.ColliderChange(gameObject, true);
		}
		else if (NpcElement.npcType != 79)
		{
			CommonUtilBase.RenderChange(gameObject, visible);
			CommonUtilBase.ColliderChange(gameObject, visible);
			// Weapons show only if the NPC has weapons enabled and is itself visible, so a custom
			// NPC with no right-hand item stays unarmed.
			WeaponDispChange(m_is_enabled_weapon && visible);
		}
		else
		{
			// On any platform not listed below tempVisible stays false, so the object is
			// destroyed.
			bool tempVisible = false; // アセットストアレビュー対応
			var platform = Application.platform;
			switch (platform)
			{
				case RuntimePlatform.WindowsEditor:
				case RuntimePlatform.WindowsPlayer:
					tempVisible = PlannerSetting.instance.visibleSyvoDexNPC.Windows;
					break;
				case RuntimePlatform.IPhonePlayer:
					tempVisible = PlannerSetting.instance.visibleSyvoDexNPC.IOS;
					break;
				case RuntimePlatform.Android:
					tempVisible = PlannerSetting.instance.visibleSyvoDexNPC.Android;
					break;
			}
			if (GameSystemBase.isUnderReview || tempVisible == false)
			{
				// Object.Destroy takes effect at the end of the frame, so the pet update below
				// still runs for this call.
				UnityEngine.Object.Destroy(gameObject);
			}
		}
		if (PetCtrl != null)
		{
			PetCtrl.IsVisible = visible;
		}
	}


	/// <summary>
	/// 名前の表示・非表示設定
	/// </summary>
	/// <param name="isVisible"></param>
	public void SetNameVisible(bool isVisible)
	{
	}


	/// <summary>
	/// Start
	/// </summary>
	protected override void Start()
	{
		base.Start();
		// isRendering can already be false here if SetVisible hid the NPC before Start ran, so the
		// shadow's first child renderer is turned off to match.
		if (!isRendering)
		{
			if (shadowObj != null)
			{
				Renderer rend = shadowObj.GetComponentInChildren<Renderer>();
				if (rend != null)
				{
					rend.enabled = false;
				}
			}
		}
	}


	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="npcEle"></param>
	public void Init(NPCElement npcEle)
	{
		seatId = SeatNo.None;
		fieldPlayer = FieldPlayer.InitFieldPlayer(gameObject, GameConstants.PlayerType.NPC, GameConstants.TeamType.NONE);
		fieldPlayer.playerType = GameConstants.PlayerType.NPC;
		NpcElement = npcEle;
		fieldPlayer.playerName = npcEle.name;
		gameObject.name = "FieldNpc" + npcEle.name;  // 名前はここしか入れないので、もし名前変更するならここもサーチして直す必要がある
		fieldPlayer.tall = npcEle.tall;
		isObjNPC = (npcEle.objType == 2);
		transform.position = npcEle.position;
		transform.rotation = Quaternion.Euler(new Vector3(0, npcEle.directionY, 0));
		// One body-sized area where the NPC stands, which a tap on it hits.
		damage_area_dataS = new Cylinder[1];
		// Marks the new hit area as changed.
		damage_area_updated = true;
		talkCount = 0;
		talkCountStartTime = 0;
		if (npcEle.name != string.Empty)
		{
			overheadPanel = UIManager.inst.overheadRoot.AddPanelNPC(this);
			// The displayed name is any campaign text followed by the element's name.
			overheadPanel.npcName = RoutineCampaignUtil.GetCampaignNPCText(npcEle) + npcEle.name;
			overheadPanel.iconName = npcEle.iconName;
		}

		AddResidentEffect();
	}


	/// <summary>
	/// 常駐エフェクト追加
	/// </summary>
	private void AddResidentEffect()
	{
		if (!String.IsNullOrEmpty(NpcElement.resident_effect_id))
		{
			var system_element = GlobalResources.GLOBAL_RESOURCES.effectData.find(NpcElement.resident_effect_id);
			if (system_element == null) { return; }
			// If the effect entry or its object cannot be found, the method returns quietly and
			// the NPC has no effect.
			effectObj = EffectManager.inst.GetEffectObject(SceneManager.inst.GetSystemEffectQualityPath(system_element));
			if (effectObj == null) { return; }
            CommonUtilBase.SetActiveRecursively(effectObj, true);
            effectObj.transform.parent = this.transform;
			effectObj.transform.localPosition = Vector3.zero;
			// This sets the world rotation, not the local one, so the effect does not turn with
			// the NPC's facing.
			effectObj.transform.rotation = Quaternion.identity;
		}
	}


	public void InitCustomNPC()
	{
		// Nothing is set up for an ordinary NPC, and m_is_enabled_weapon keeps its default of
		// true.
		if (NpcElement.is_custom_npc)
		{
			var ev = NpcElement.custom_element;

			charAnim = this.GetComponentInChildren<Animation>();

			avatar = gameObject;

			ava = ev.avatar_display;
			equip_weapon_category = ItemUtil.GetWeaponCategory(ev.right_weapon_item);
			if (ev.left_weapon_item != 0)
			{
				// With no left-hand item, left_weapon_type keeps whatever value it already had.
				left_weapon_type = ItemUtil.GetWeaponCategory(ev.left_weapon_item);
			}
			dual_weapon_type = ItemUtil.GetDualType(ev.right_weapon_item, ev.left_weapon_item);

			all_transform = this.gameObject.GetComponentsInChildren<Transform>();

			FindWeaponObject();

			if (ev.is_sheathing_right_weapon) { SheatheWeapon(true); }
			if (ev.is_sheathing_left_weapon) { SheatheWeapon(false); }

			// The NPC counts as armed only when it holds a right-hand item, whatever is in the
			// left hand.
			m_is_enabled_weapon = ev.right_weapon_item != 0;

			viewModelTrans = getBone("ViewModelPlayer");
			if (viewModelTrans != null)
			{
				SetViewModelRenderer(viewModelTrans.GetComponent<SkinnedMeshRenderer>());
			}

			// This runs after the sheathing calls and after the view-model renderer is set.
			WeaponDispChange(m_is_enabled_weapon);

			SetPetInfo(ev.pet_id);

            ScaleAdd = ev.add_character_scale;
        }
	}


	/// <summary>
	/// 初回ログイン用メッセージを生成
	/// </summary>
	public bool CreateFirstLoginMessage()
	{
		string playerPrefsKey = GameConstants.FIRST_LOGIN_PLEASE_TOUCH + PlayerController.inst.fieldPlayer.playerNo;
		// GetInt returns 0 when the key is missing. The greeting starts only when the stored value
		// is exactly 1, and this method does not change that value.
		int firstLoginCheckFlag = PlayerPrefs.GetInt(playerPrefsKey, 0);

		if (firstLoginCheckFlag == 1)
		{
			StartCoroutine(FirstLoginMessageTask());
			return true;
		}
		return false;
	}


	/// <summary>
	/// Update
	/// </summary>
	void Update()
	{
		// Only CountUp NPCs reset their count. For other text types the count keeps growing for as
		// long as the NPC exists. Example: a first tap at 5.0s sets the start time, and taps at 7s
		// and 12s raise the count to 3. At 15.0s the count returns to 0, so the next tap counts as
		// 1 again.
		if (npcElement.textType == NpcTextType.CountUp)
        {
			if (talkCount > 0 && Time.time >= (talkCountStartTime + TALK_COUNT_RESET_TIME))
			{
				talkCount = 0;
				talkCountStartTime = 0;
			}
		}
	}


	/// <summary>
	/// LateUpdate
	/// </summary>
	void LateUpdate()
	{
		// NPCs with objType 2 skip this, so their shadow is not moved each frame.
		if (!isObjNPC)
		{
			Vector3 pos = base.transform.position;

			UpdateShadowPosition(pos.y);
		}
	}

	readonly Color32 NPC_NAME_COLOR = new Color32(0xFF, 0xFF, 0x00, 0xFF);

	private bool m_is_enabled_weapon = true;




	DisplayControl npcDisplayCtrl;
	class DisplayControl
	{
		NPCElement npcElement;
		bool isClearedHideQuest = true;
		bool isClearedShowQuest = false;
		bool isDisplayableLevel = false;
		bool isDisplayableTime = false;

		/// <summary>
		/// Example: with no conditions, no levels and no dates, the quest flag is true (no hide
		/// condition and no show condition), the level flag is true and the time flag is true, so
		/// the NPC shows.
		/// </summary>
		public bool IsDisplayable { get => IsDisplayableQuest && isDisplayableLevel && isDisplayableTime; }
		bool IsDisplayableQuest { get => !isClearedHideQuest && isClearedShowQuest; }

		public DisplayControl(NPCElement ele)
		{
			npcElement = ele;

			// An NPC with any hide condition starts hidden, because its hide condition is treated
			// as met until CheckDisp checks it.
			isClearedHideQuest = npcElement.hideCondition != NPCConditionType.NONE;
			isClearedShowQuest = npcElement.showCondition == NPCConditionType.NONE;
			// When any level bound is set, the NPC stays hidden until CheckDispLevel runs.
			isDisplayableLevel = npcElement.hideLevel <= 0 && npcElement.showLevel <= 0;
			// An empty date is unset. When either date is set, the NPC stays hidden until
			// CheckDispTime runs.
			isDisplayableTime = string.IsNullOrEmpty(npcElement.dispStartDate) && string.IsNullOrEmpty(npcElement.dispEndDate);
		}

		bool CheckCondition(NPCConditionType condition, int conditionId)
		{
			switch (condition)
			{
			case NPCConditionType.ACHIEVEMENT:
				return GameSystem.inst.questManager.ContainsClearedAchievement(conditionId);
			case NPCConditionType.ACHIEVEMENT_PROGRESS:
				// Counts as met only once quest progress reaches 100 or more. Any condition type
				// not listed here returns false.
				return GameSystem.inst.questManager.GetQuestProgress(conditionId) >= 100;
			case NPCConditionType.CLEAR:
				return GameSystem.inst.questManager.ContainsClearedQuest(conditionId);
			case NPCConditionType.ACCEPT:
				return GameSystem.inst.questManager.ContainsAcceptedQuest(conditionId);
			default:
				break;
			}
			return false;
		}

		/// <summary>
		/// 表示・非表示を判定
		/// </summary>
		/// <param name="checkType"></param>
		public void CheckDisp(NPCConditionType checkType)
		{
			// A checkType of NONE re-checks both conditions. Any other checkType re-checks only
			// the condition of that type. Example: hide CLEAR and show ACCEPT with checkType
			// ACCEPT updates only the show flag.
			if (npcElement.hideCondition != NPCConditionType.NONE
				&& (npcElement.hideCondition == (checkType == NPCConditionType.NONE ? npcElement.hideCondition : checkType)))
			{
				// 非表示条件あり
				isClearedHideQuest = CheckCondition(npcElement.hideCondition, npcElement.hideConditionId);
			}
			if (npcElement.showCondition != NPCConditionType.NONE
				&& (npcElement.showCondition == (checkType == NPCConditionType.NONE ? npcElement.showCondition : checkType)))
			{
				// 表示条件あり
				isClearedShowQuest = CheckCondition(npcElement.showCondition, npcElement.showConditionId);
			}
		}

		/// <summary>
		/// 指定レベルの判定
		/// </summary>
		/// <param name="level"></param>
		public void CheckDispLevel(int level)
		{
			isDisplayableLevel = CheckDispLevelInternal(level);
		}

		/// <summary>
		/// A bound of zero or less is ignored. Example: showLevel 10 and hideLevel 20 give false at
		/// level 9, true from 10 to 20, and false at 21.
		/// </summary>
		bool CheckDispLevelInternal(int level)
		{
			// 表示レベル条件
			if (npcElement.showLevel > 0 && level < npcElement.showLevel)
			{
				return false;
			}

			// 非表示レベル条件
			if (npcElement.hideLevel > 0 && level > npcElement.hideLevel)
			{
				return false;
			}
			return true;
		}

		public void CheckDispTime(DateTime time)
		{
			isDisplayableTime = npcElement.IsDispTime(time);
		}
	}


	/// <summary>
	/// 表示・非表示を判定
	/// </summary>
	/// <param name="checkType"></param>
	public void CheckDisp(NPCConditionType checkType)
	{
		// This only updates flags; call SetVisible to apply the new result.
		npcDisplayCtrl.CheckDisp(checkType);
	}


	/// <summary>
	/// レベルと時間で表示を判定
	/// </summary>
	public void CheckDispAtLevelAndTime()
	{
		npcDisplayCtrl.CheckDispLevel(PlayerController.inst.playerStatus.level);
		// Uses the player's current level and the server time, not the device clock.
		npcDisplayCtrl.CheckDispTime(SceneManager.serverTimeManager.SeverTime);
	}


	/// <summary>
	/// フィールドにいる時間が一定以上の場合
	/// 再判定
	/// </summary>
	public bool CheckDispTime()
	{
		// Returns the time check directly and leaves DisplayControl's stored time flag unchanged.
		return NpcElement.IsDispTime(SceneManager.serverTimeManager.SeverTime);
	}


	/// <summary>
	/// NPCタップ時の処理
	/// </summary>
	public void ExecNPCTap()
	{
		StartCoroutine(ExecNPCTapTask());
	}

	/// <summary>
	/// Counts the talk (Update resets the count TALK_COUNT_RESET_TIME after the first one) and
	/// runs this NPC's service with play and the main UI off; the service turns them back on.
	/// </summary>
	private IEnumerator ExecNPCTapTask()
	{
		if (talkCount == 0)
		{
			// The reset window begins at the first talk after a reset, not at each tap.
			talkCountStartTime = Time.time;
		}
		talkCount++;
		// Play is switched off only for an NPC whose receive_damage is 0. For other NPCs, play is
		// switched back on here.
		SceneManager.invalidGamePlay = npcElement.receive_damage == 0;
		UIManager.MainUIVisible = false;
		// The count is passed after the increment, so the first talk is 1. Yielding the enumerator
		// runs the whole function before this coroutine ends.
		yield return ExecNPCFunctionTask(npcElement, talkCount, this);
	}

	/// <summary>
	/// The first-login greeting: once play is possible, this NPC's message is shown under its name
	/// and the task waits for the window to close.
	/// </summary>
	private IEnumerator FirstLoginMessageTask()
	{
		// Waits one frame at a time while play is switched off, for example while a tap service is
		// running.
		while (SceneManager.invalidGamePlay)
		{
			yield return null;
		}
		UGUI.PagedMessageWindow msgWin = UGUI.PagedMessageWindow.Create(null, 0f);
		msgWin.SetMessageInfo(npcElement.message1, npcElement.name);
		// Polls every frame until the window reference compares equal to null.
		while (msgWin != null)
		{
			yield return null;
		}
	}
}
