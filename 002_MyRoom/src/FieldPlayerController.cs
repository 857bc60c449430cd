/*
 * Holds the per-character state of a field character controller: flags that classify the character
 * (mob, other PC, object NPC, own PC, WvW object, player summon), scene and component references,
 * movement, jump and step tuning, and layered status records. Status data sits in four layers:
 * buff records, passive records, server-sent records and a final status. Each layer has an Init
 * method that resets it to its default and a Copy method that hands out a snapshot through an out
 * parameter. The derived multipliers such as attackSpeed and isHiding read only the final status.
 * Reserved skill inputs wait in a list and are taken out one entry per lookup, matched by action
 * type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class FieldPlayerController : MonoBehaviour
{
	// @@@ WvWオブジェクト情報 @@@

	/// <summary>
	/// 範囲内WvWオブジェクト
	/// WvWObjectElement.ph_statsテーブルに該当するデータは無い場合があります
	/// </summary>
	private WvWObjectElement wvwObjectInfo;

	/// <summary>
	/// 範囲内WvWオブジェクト
	/// </summary>
	public WvWObjectElement WvWObjectInfo
	{
		get { return this.wvwObjectInfo; }
		set { this.wvwObjectInfo = value; }
	}


	// @@@ 先行入力スキル @@@

	public List<ReserveSkillInfo> reserveSkills = new List<ReserveSkillInfo>();

	/// <summary>
	/// Scans reserveSkills in list order and returns the first entry whose actionType matches,
	/// removing it so each reserved input is used at most once. Returns null when nothing matches,
	/// including when the list is empty; other entries for the same action type stay queued for
	/// later calls.
	/// </summary>
	private ReserveSkillInfo? GetReserveSkillInfo(FieldPlayerController.ActionInputType inActionType)
	{
		foreach (var reserveSkill in this.reserveSkills)
		{
			if (inActionType == reserveSkill.actionType)
			{
				var info = reserveSkill;

				// Removing during the foreach works only because the method returns right after;
				// going on with the loop after Remove would throw InvalidOperationException, since
				// the enumerator sees the list change.
				this.reserveSkills.Remove(info);

				return info;
			}
		}

		return null;
	}


	/// <summary>
	/// Marked Serializable so Unity serializes the public ConstantData field and shows it in the
	/// inspector; the defaults below apply only until serialized values replace them.
	/// </summary>
	[Serializable]
	public class PlayerConstantData
	{
		public float magnifyHitRadius;
		public float magnifyHitHeight;
		public float magnifyColisionRadius;
		public float magnifyColisionHeight;
		public float walkSpeed = 2.0f;
		/// <summary>
		/// Default run speed comes from FixedCameraSettingsData rather than a literal, and is kept
		/// apart from this class's own _runSpeed field.
		/// </summary>
		public float runSpeed = FixedCameraSettingsData.DEFAULT_RUN_SPEED;
	}

	/// <summary>
	/// Created when the field is initialized, so it is not null unless something reassigns it.
	/// </summary>
	public PlayerConstantData ConstantData = new PlayerConstantData();

	protected GlobalResources gr;
	protected NetManager netManager;
	protected FieldPlayerManager fldPlManager;
	protected EffectManager effManager;

	/// <summary>
	/// Static, so every controller shares one light direction; it stays Vector3.zero until
	/// assigned.
	/// </summary>
	protected static Vector3 LightDirection = Vector3.zero;
	protected static readonly string LightObjectName = "Directional Light";

	/// <summary>
	/// SeatNo.None until a seat is assigned.
	/// </summary>
	public SeatNo seatId = SeatNo.None;
	public FieldPlayer fieldPlayer = null;

	// ▼プレイヤー召喚
	/// <summary>召喚者のシート番号</summary>
	private SeatNo playerSummonerSeatNo;

	/// <summary>見た目上の初期化がされていない状態でもデリゲート加えて呼び出す為にプロパティーで表示を制御</summary>
	private bool _isPermitDispSummon = false;
	// ▲プレイヤー召喚

	// ▼プレイヤー召喚アイデンティティ
	public GameObject _summonIdentifyEffect = null;
	/// <summary>
	/// NONE stands for no summon identity event attached to _summonIdentifyEffect.
	/// </summary>
	public SummonEventElement.EventType _summonIdentifyEffectEventType = SummonEventElement.EventType.NONE;
	// ▲プレイヤー召喚アイデンティティ

	private FieldPlayerController.WvWData wvwPlayerData;
	/// <summary>
	/// isMob, isOPC, isObjNPC and b_is_own_pc are independent flags. Nothing in this class forces
	/// at most one of them to be true.
	/// </summary>
	public bool isMob = false;
	public bool isOPC = false;
	protected bool isObjNPC = false;
	private bool b_is_own_pc = false;
	/// <summary>
	/// Null means not yet computed; IsWvWObject fills it on first read and reuses it after that.
	/// </summary>
	private bool? isWvWObject = null;

	// ▼プレイヤー召喚
	public SeatNo PlayerSummonerSeatNo
	{
		get { return this.playerSummonerSeatNo; }
		set { this.playerSummonerSeatNo = value; }
	}
	// 自分が誰かの召喚体か
	public bool IsPlayerSummon
	{
		// A positive summoner seat number marks this character as someone's summon. Zero or a
		// negative value means it is not a summon.
		get { return this.playerSummonerSeatNo > 0; }
	}
	public bool isPermitDispSummon
	{
		get { return this._isPermitDispSummon; }
		set { this._isPermitDispSummon = value; }
	}
	// ▲プレイヤー召喚

	// ▼プレイヤー召喚アイデンティティ
	public GameObject SummonIdentifyEffect
	{
		get { return this._summonIdentifyEffect; }
		set { this._summonIdentifyEffect = value; }
	}
	public SummonEventElement.EventType SummonIdentifyEffectEventType
	{
		get { return this._summonIdentifyEffectEventType; }
		set { this._summonIdentifyEffectEventType = value; }
	}
	// ▲プレイヤー召喚アイデンティティ

	public FieldPlayerController.WvWData WvWPlayerData { get { return this.wvwPlayerData; } }
	/// <summary>
	/// Builds the WvW data from the rank id and the team type cast to int, passing null as the
	/// third argument. fieldPlayer must be set first, or reading teamType throws.
	/// </summary>
	public void SetWvWPlayerData(int rank_id)
	{
		this.wvwPlayerData = WvWData.Create(rank_id, (int)this.fieldPlayer.teamType, null);
	}

	/// <summary>
	/// モブならば true です
	/// </summary>
	/// <value><c>true</c> if this instance is mob; otherwise, <c>false</c>.</value>
	public bool IsMob //using for changing logic for mob and player
	{
		get { return this.isMob; }
	}

	/// <summary>
	/// 他PCならば true です
	/// </summary>
	/// <value><c>true</c> if this instance is OPC; otherwise, <c>false</c>.</value>
	public bool IsOPC //using for changing logic for mob and player
	{
		get { return this.isOPC; }
	}

	/// <summary>
	/// ObjectMapParamServerの ObjNPC ならば true です
	/// </summary>
	public bool IsObjNpc //using for changing logic for mob and player
	{
		get { return this.isObjNPC; }
	}
	/// <summary>
	/// 自分が操作しているＰＣならば true です
	/// </summary>
	public bool isOwnPC
	{
		get
		{
			// Returns the stored flag; OR-ing with false does not change the value.
			return this.b_is_own_pc || false;
		}
		// Protected, so only this class and its subclasses can mark a controller as the own PC.
		protected set
		{
			this.b_is_own_pc = value;
		}
	}

	/// <summary>
	/// WvWオブジェクトならば true です
	/// </summary>
	public bool IsWvWObject
	{
		get
		{
			// Lazy evaluation: the first read stores false, then overwrites it only if fieldPlayer
			// and monster are both present. A read made before those are assigned leaves false
			// cached for good.
			if (!this.isWvWObject.HasValue)
			{
				this.isWvWObject = false;

				if (this.fieldPlayer != null &&
					this.monster != null)
				{
					// True if wvwObjectData has a key for monster_no, or, when a team is set, for
					// monster_no minus the team value. For example, monster_no 5002 with a team
					// value of 2 checks keys 5000 and 5002.
					this.isWvWObject = (this.fieldPlayer.teamType != GameConstants.TeamType.NONE &&
										GlobalResources.GLOBAL_RESOURCES.wvwObjectData.ContainsKey(this.monster.monster_no - (int)this.fieldPlayer.teamType)) ||
										GlobalResources.GLOBAL_RESOURCES.wvwObjectData.ContainsKey(this.monster.monster_no);
				}
			}

			return this.isWvWObject.Value;
		}
	}

	/// <summary>
	/// Drives isFixedAvatarPlayer and isFixedAvatarMonster; any other value makes both false.
	/// </summary>
	public FixedAvatarType fixedAvatarType { get; set; }

	/// <summary>
	/// アバターが本人固定であればtrue
	/// </summary>
	public bool isFixedAvatarPlayer
	{
		get
		{
			return this.fixedAvatarType == FixedAvatarType.Player;
		}
	}

	/// <summary>
	/// アバターがミニマモ固定であればtrue
	/// </summary>
	public bool isFixedAvatarMonster
	{
		get
		{
			return this.fixedAvatarType == FixedAvatarType.Monster;
		}
	}

	/// <summary>
	/// 高低差を考慮した接地判定を行っていたらtrueを返す
	/// 基本はオーナーPCのみ行う、それ以外は行わない
	/// ただし、オーナーPCであっても特殊移動中なら行わないものとする
	/// </summary>
	public bool isCalcGround
	{
		get
		{
			// The getter has a side effect: for the own PC while PvController is disabled, it
			// writes !isJumping into b_is_last_ground before returning it. In every other case it
			// returns false and leaves b_is_last_ground at its last written value.
			if (this.isOwnPC && PvController.isEnable == false)
			{
				this.b_is_last_ground = !this.isJumping;
				return this.b_is_last_ground;
			}

			return false;
		}
		// The private setter writes the same backing field the getter updates, so both paths share
		// b_is_last_ground.
		private set { this.b_is_last_ground = value; }
	}
	private bool b_is_last_ground = false;

	/// <summary>
	/// MoveToが行えるならtrue
	/// つまり高低差が行われているなら行えない
	/// </summary>
	public bool isEnableMoveTo
	{
		get
		{
			// Other characters may use MoveTo only if at least one holds: PvController is enabled,
			// the field has two floors, blowedEnable is set, or the scene has a moving floor. The
			// own PC always gets true.
			if (this.isOwnPC == false)
			{
				return (PvController.isEnable == true ||
						SceneManager.isDualFloorField ||
						this.blowedEnable == true ||
						SceneManager.hasMoveFloor);
			}
			return true;
		}
	}
	/// <summary>
	/// 所持している自身の影オブジェクト
	/// </summary>
	public GameObject ShadowObj
	{
		// Read-only view of the protected shadowObj field, which subclasses assign.
		get { return this.shadowObj; }
	}

	/// <summary>
	/// 所持している自身のナビメッシュアベダンスコンポーネント
	/// </summary>
	public UnityEngine.AI.NavMeshObstacle navMeshObstacle { get; private set; }
	public Animation charAnim;
	public Animation masterAnim;

	public CharacterController charCtrl;
	Transform[] allTransforms;
	public Transform masterBone;
	protected Transform viewModelTrans;
	Transform rightWeaponTrans;
	Transform leftWeaponTrans;
	/// <summary>
	/// Stores the renderer that IsModelRender checks; until it is called, IsModelRender returns
	/// false.
	/// </summary>
	protected void SetViewModelRenderer(Renderer renderer) { viewModelRenderer = renderer; }
	/// <summary>
	/// Write-only, so subclasses can fill allTransforms without exposing the array for reading.
	/// </summary>
	protected Transform[] all_transform { set { allTransforms = value; } }
	public Transform right_weapon_transform { get { return rightWeaponTrans; } }
	public Transform left_weapon_transform { get { return leftWeaponTrans; } }
	protected GameObject shadowObj;
	public OverheadPanel.OverheadPanelFPC overheadPanel = null;

	public bool IsModelRender
	{
		get
		{
			// Renderer.isVisible is Unity's flag for the renderer being drawn by some camera, so
			// this reports on-screen state, not whether the model is enabled.
			return this.viewModelRenderer != null && this.viewModelRenderer.isVisible;
		}
	}
	Renderer viewModelRenderer;

	GameObject waterRippleObj;
	GameObject waterSplashObj;
	bool waterSplashHidden;
	float waterSplashHideStartTime;
	/// <summary>
	/// Hide duration for the water splash, measured against waterSplashHideStartTime.
	/// </summary>
	const float waterSplashHideTime = 0.5f;
	Vector3 waterSplashPrePos;
	Quaternion waterSplashPreRotaion;
	Vector3 waterSplashViewModelPrePos;
	float waterSplashViewModelPrePosTime;
	bool waterSplashNeedShowOnFrame;

	GameObject objectCollision;

	/// <summary>
	/// Protected wrapper over m_condition_manager, which stays null until assigned.
	/// </summary>
	protected FieldPlayerConditionManager condition_manager
	{
		get { return this.m_condition_manager; }
		set { this.m_condition_manager = value; }
	}
	private FieldPlayerConditionManager m_condition_manager = null;

	#region 各ステータス参照（コンディション付加）
	/// <summary>
	/// Each buff kind has a pair of fields: the remaining time and its value, except hide, whose
	/// second field is a walk rate. Serializable lets Unity show it in the inspector.
	/// </summary>
	[Serializable]
	public struct IncompleteBufInfo
	{
		public float speed_restTime;			//移動速度
		public float speed_val;
		public float attackSpeed_restTime;		//攻撃速度
		public float attackSpeed_val;
		public float coolSpeed_restTime;		//クールダウン速度
		public float coolSpeed_val;
		public float castSpeed_restTime;		//詠唱速度
		public float castSpeed_val;
		public float chargeSpeed_restTime;		//チャージ速度
		public float chargeSpeed_val;
		public float hide_restTime;				//隠密状態
		public float hide_walkRate;
		public float rangeRate_restTime;		//攻撃範囲
		public float rangeRate_val;
		public float collisionRate_restTime;	//被撃判定
		public float collisionRate_val;
		public float weaponRate_restTime;		//武器補正値
		public float weaponRate_val;
		public float armorRate_restTime;		//防具補正値
		public float armorRate_val;
		public float scale_restTime;			//自キャラスケール
		public float scale_val;
	}

	/// <summary>
	/// A struct held by value, so InitBufInfo and CopyBufInfo work on whole copies rather than
	/// shared references.
	/// </summary>
	private IncompleteBufInfo buf;

	public float Buf_speed_val { get { return this.buf.speed_val; } }

	/// <summary>
	/// default() resets all 22 fields to zero in one step.
	/// </summary>
	public void InitBufInfo()
	{
		this.buf = default(IncompleteBufInfo);
	}
	/// <summary>
	/// The parameter order flips when forwarding: SetHideTime receives the speed first and the time
	/// second.
	/// </summary>
	public void SetBuf_HideRestTimeWalkRate(float _time_sec, float _speed)
	{
		this.SetHideTime(_speed, _time_sec);
	}
	/// <summary>
	/// These private helpers set only the remaining-time half of each pair; the matching values are
	/// not written here.
	/// </summary>
	private void set_buf_chargeSpeed_time(float _t) { this.buf.chargeSpeed_restTime = _t; }
	private void set_buf_hide_time(float _t) { this.buf.hide_restTime = _t; }
	private void set_buf_rangeRate_time(float _t) { this.buf.rangeRate_restTime = _t; }
	private void set_buf_collisionRate_time(float _t) { this.buf.collisionRate_restTime = _t; }
	private void set_buf_weaponRate_time(float _t) { this.buf.weaponRate_restTime = _t; }
	private void set_buf_armorRate_time(float _t) { this.buf.armorRate_restTime = _t; }
	/// <summary>
	/// Because _bufInfo is an out struct, C# requires every field to be assigned before returning.
	/// A field added to IncompleteBufInfo needs a line here, or the method no longer compiles.
	/// </summary>
	public void CopyBufInfo(out IncompleteBufInfo _bufInfo)
	{
		_bufInfo.speed_restTime = this.buf.speed_restTime;
		_bufInfo.speed_val = this.buf.speed_val;
		_bufInfo.attackSpeed_restTime = this.buf.attackSpeed_restTime;
		_bufInfo.attackSpeed_val = this.buf.attackSpeed_val;
		_bufInfo.coolSpeed_restTime = this.buf.coolSpeed_restTime;
		_bufInfo.coolSpeed_val = this.buf.coolSpeed_val;
		_bufInfo.castSpeed_restTime = this.buf.castSpeed_restTime;
		_bufInfo.castSpeed_val = this.buf.castSpeed_val;
		_bufInfo.chargeSpeed_restTime = this.buf.chargeSpeed_restTime;
		_bufInfo.chargeSpeed_val = this.buf.chargeSpeed_val;
		_bufInfo.hide_restTime = this.buf.hide_restTime;
		_bufInfo.hide_walkRate = this.buf.hide_walkRate;
		_bufInfo.scale_restTime = this.buf.scale_restTime;
		_bufInfo.rangeRate_restTime = this.buf.rangeRate_restTime;
		_bufInfo.rangeRate_val = this.buf.rangeRate_val;
		_bufInfo.collisionRate_restTime = this.buf.collisionRate_restTime;
		_bufInfo.collisionRate_val = this.buf.collisionRate_val;
		_bufInfo.weaponRate_restTime = this.buf.weaponRate_restTime;
		_bufInfo.weaponRate_val = this.buf.weaponRate_val;
		_bufInfo.armorRate_restTime = this.buf.armorRate_restTime;
		_bufInfo.armorRate_val = this.buf.armorRate_val;
		_bufInfo.scale_val = this.buf.scale_val;
	}

	/// <summary>
	/// IncompletePassibInfo must be a struct with exactly moveSpeed and chargeSpeed as fields:
	/// CopyPassibInfo assigns only those two through an out parameter and still compiles.
	/// </summary>
	private IncompletePassibInfo passib;
	public void SetPassib_moveSpeed(float _v) { this.passib.moveSpeed = _v; }
	public void SetPassib_chargeSpeed(float _v) { this.passib.chargeSpeed = _v; }
	public void CopyPassibInfo(out IncompletePassibInfo _pi)
	{
		_pi.moveSpeed = this.passib.moveSpeed;
		_pi.chargeSpeed = this.passib.chargeSpeed;
	}

	/// <summary>
	/// Resets both passive values to zero.
	/// </summary>
	public void InitPassibInfo()
	{
		this.passib = default(IncompletePassibInfo);
	}

	/// <summary>
	/// The server-sent layer; CopyServerStatus shows it holds nine fields, from hidding to
	/// avatarScale.
	/// </summary>
	IncompleteStatusInfo serverStatus;
	public void InitServerStatus()
	{
		this.serverStatus = default(IncompleteStatusInfo);
	}
	/// <summary>
	/// Copies all nine fields, as the out struct rule requires; a new field in IncompleteStatusInfo
	/// needs a line here too.
	/// </summary>
	public void CopyServerStatus(out IncompleteStatusInfo _si)
	{
		_si.hidding = this.serverStatus.hidding;
		_si.attackSpeed = this.serverStatus.attackSpeed;
		_si.coolSpeed = this.serverStatus.coolSpeed;
		_si.castSpeed = this.serverStatus.castSpeed;
		_si.chargeSpeed = this.serverStatus.chargeSpeed;
		_si.rangeRate = this.serverStatus.rangeRate;
		_si.collisionRate = this.serverStatus.collisionRate;
		_si.moveSpeed = this.serverStatus.moveSpeed;
		_si.avatarScale = this.serverStatus.avatarScale;
	}

	/// <summary>
	/// The hidding setter is not virtual, unlike the float setters below, so subclasses can
	/// override the numeric server setters but not this one.
	/// </summary>
	public void SetServerStatus_hidding(bool _b) { this.serverStatus.hidding = _b; }
	public virtual void SetServerStatus_attackSpeed(float _v) { this.serverStatus.attackSpeed = _v; }
	public virtual void SetServerStatus_coolSpeed(float _v) { this.serverStatus.coolSpeed = _v; }
	public virtual void SetServerStatus_castSpeed(float _v) { this.serverStatus.castSpeed = _v; }
	public virtual void SetServerStatus_chargeSpeed(float _v) { this.serverStatus.chargeSpeed = _v; }
	public virtual void SetServerStatus_rangeRate(float _v) { this.serverStatus.rangeRate = _v; }
	public virtual void SetServerStatus_collisionRate(float _v) { this.serverStatus.collisionRate = _v; }
	public virtual void SetServerStatus_moveSpeed(float _v) { this.serverStatus.moveSpeed = _v; }
	public virtual void SetServerStatus_avatarScale(float _v) { this.serverStatus.avatarScale = _v; }

	/// <summary>
	/// The final status layer; attackSpeed, coolTimeRate, castSpeed, chargeSpeed, rangeRate,
	/// collisionRate and isHiding all read from it.
	/// </summary>
	FieldPlayerController.StatusInfo finalStatus;

	/// <summary>
	/// Zeroing this makes the derived multipliers 1 and coolTimeRate 1, since each adds its stored
	/// offset to 1 or subtracts it from 1.
	/// </summary>
	public void InitFinalStatus()
	{
		this.finalStatus = default(FieldPlayerController.StatusInfo);
	}

	public float finalStatusMoveSpeed { get { return this.finalStatus.moveSpeed; } }

	/// <summary>
	/// These public setters cover super armor, SP cost, rolling and scale fields; the speed and
	/// rate fields below have only private setters.
	/// </summary>
	public void SetFinalStatus_SuperArmorEnable(bool _b)
	{
		this.finalStatus.superarmor_enable = _b;
	}

	public void SetFinalStatus_SpCostAdd(int _ca)
	{
		this.finalStatus.sp_costAdd = _ca;
	}

	public void SetFinalStatus_SpCostAddRate(float _car)
	{
		this.finalStatus.sp_costAdd_rate = _car;
	}

	public void SetFinalStatus_RollingInvincibleTimeAdd(float _rta)
	{
		this.finalStatus.rolling_invincibleTimeAdd = _rta;
	}

	public void SetFinalStatus_RollingCoolTimeAdd(float _rcta)
	{
		this.finalStatus.rolling_coolTimeAdd = _rcta;
	}

	public void SetFinalStatus_AvatarScaleAdd(float _rcta)
	{
		this.finalStatus.avatar_scaleAdd = _rcta;
	}

	public void SetFinalStatus_vipCharaScaleAdd(float _rcta)
	{
		this.finalStatus.vip_chara_scale_add = _rcta;
	}


	private void set_finalStatus_attackSpeed(float _as) { this.finalStatus.attackSpeed = _as; }
	private void set_finalStatus_castSpeed(float _cts) { this.finalStatus.castSpeed = _cts; }
	private void set_finalStatus_chargeSpeed(float _cgs) { this.finalStatus.chargeSpeed = _cgs; }
	private void set_finalStatus_collisionRate(float _clr) { this.finalStatus.collisionRate = _clr; }
	private void set_finalStatus_coolReductionRate(float _cos) { this.finalStatus.coolReductionRate = _cos; }
	private void set_finalStatus_hidding(bool _hid) { this.finalStatus.hidding = _hid; }
	private void set_finalStatus_rangeRate(float _rar) { this.finalStatus.rangeRate = _rar; }
	private void set_finalStatus_moveSpeed(float _mvs) { this.finalStatus.moveSpeed = _mvs; }

	/// <summary>
	/// Copies all 15 StatusInfo fields; the out parameter forces each to be assigned. For
	/// reference, coolTimeRate is Max(1 - coolReductionRate, 0): a reduction of 0.3 gives 0.7, and
	/// 1.5 clamps to 0.
	/// </summary>
	public void CopyFinalStatus(out FieldPlayerController.StatusInfo _finalStatus)
	{
		_finalStatus.hidding = this.finalStatus.hidding;
		_finalStatus.attackSpeed = this.finalStatus.attackSpeed;
		_finalStatus.superarmor_enable = this.finalStatus.superarmor_enable;
		_finalStatus.sp_costAdd = this.finalStatus.sp_costAdd;
		_finalStatus.sp_costAdd_rate = this.finalStatus.sp_costAdd_rate;
		_finalStatus.rolling_invincibleTimeAdd = this.finalStatus.rolling_invincibleTimeAdd;
		_finalStatus.rolling_coolTimeAdd = this.finalStatus.rolling_coolTimeAdd;
		_finalStatus.avatar_scaleAdd = this.finalStatus.avatar_scaleAdd;
		_finalStatus.vip_chara_scale_add = this.finalStatus.vip_chara_scale_add;
		_finalStatus.coolReductionRate = this.finalStatus.coolReductionRate;
		_finalStatus.castSpeed = this.finalStatus.castSpeed;
		_finalStatus.chargeSpeed = this.finalStatus.chargeSpeed;
		_finalStatus.rangeRate = this.finalStatus.rangeRate;
		_finalStatus.collisionRate = this.finalStatus.collisionRate;
		_finalStatus.moveSpeed = this.finalStatus.moveSpeed;
	}

	/// <summary>
	/// 攻撃速度
	/// </summary>
	[HideInInspector]
	public float attackSpeed { get { return 1 + this.finalStatus.attackSpeed; } }
	/// <summary>
	/// クールタイムの速度
	/// </summary>
	[HideInInspector]
	public float coolTimeRate { get { return Mathf.Max(1f - this.finalStatus.coolReductionRate, 0); } }
	/// <summary>
	/// 詠唱速度
	/// </summary>
	[HideInInspector]
	public float castSpeed { get { return 1 + this.finalStatus.castSpeed; } }
	/// <summary>
	/// チャージ速度
	/// </summary>
	[HideInInspector]
	public float chargeSpeed { get { return 1 + this.finalStatus.chargeSpeed; } }
	/// <summary>
	/// 攻撃範囲
	/// </summary>
	[HideInInspector]
	public float rangeRate { get { return 1 + this.finalStatus.rangeRate; } }
	/// <summary>
	/// 被撃判定
	/// </summary>
	[HideInInspector]
	public float collisionRate { get { return 1 + this.finalStatus.collisionRate; } }

	/// <summary>
	/// Reads only the final status; the buf and serverStatus hide fields do not feed this property
	/// directly.
	/// </summary>
	public bool isHiding { get { return this.finalStatus.hidding; } }
	#endregion

	bool isChangedModelDisplayForHide;
	bool isPartyMemberPrevFrame;
	bool isPartyMember;

	public bool IsPartyMember { get { return this.isPartyMember; } }

	/// <summary>
	/// Stays false until the initial placement is done.
	/// </summary>
	bool isInitializedPos = false; 		//初期配置が行われたか(バインドプレートのハンディキャップ行動対応)
	/// <summary>
	/// Public, so the inspector or other code can override the default of 30.
	/// </summary>
	public float aliveTime = 30;					//生存時間
	float remTime;
	public bool isDead = false;					//死んだか
	public bool IsDead { get { return this.isDead; } }
	protected float deadAnimTime;
	float fadeOutTime;
	protected bool isHitStoping;				//ヒットストップ中か
	protected float hitStopEndTime;				//ヒットストップ終了時間

	#region 先行入力専用
	/// <summary>
	/// Sized at twice the integer value of ActionInputType.End; inputTypeQueueCnt tracks how many
	/// slots are in use.
	/// </summary>
	ActionInputType[] inputTypeQueue = new ActionInputType[(int)ActionInputType.End * 2];
	int inputTypeQueueCnt;
	/// <summary>
	/// Priority order for buffered inputs. The index returned by GetStateOrder is the rank.
	/// </summary>
	readonly ActionInputType[] stateOrder = new ActionInputType[]
	{
		ActionInputType.JumpFrom,
		ActionInputType.InvokeSkill,
		ActionInputType.Rolling,
		ActionInputType.WeaponChange,
		ActionInputType.Menu,
	};

	/// <summary>
	/// Linear search over stateOrder. For example, JumpFrom gives 0 and Rolling gives 2; any type
	/// not in the list, such as End, gives -1.
	/// </summary>
	int GetStateOrder(ActionInputType inType)
	{
		for (int i = 0; i < this.stateOrder.Length; ++i)
		{
			if (this.stateOrder[i] == inType)
			{
				return i;
			}
		}
		return -1;
	}
	#endregion

	/// <summary>
	/// Defaults to 3.6 and has a private setter, so only this class changes it. It is separate from
	/// ConstantData.runSpeed.
	/// </summary>
	private float _runSpeed = 3.6f;     //走るスピード
	public float runSpeed{
		get { return this._runSpeed; }
		private set { this._runSpeed = value; }
	}
	public float walkSpeed = 2.0f;      //歩くスピード
	public float gravity = 20.0f;       //重力

	/// <summary>
	/// Readonly, so it can be set only here or in a constructor.
	/// </summary>
	public readonly float jumpSpeed = 1.2f;
	protected float jumpUpAnimTime;			/// <summary>アニメーションよるジャンプ回転量の理論値</summary>
	protected float jumpStartTime;			/// <summary>ジャンプ開始した時間を記録しておく</summary>
	protected float jumpStartHeight;		/// <summary>ジャンプを開始した高さを記録しておく</summary>
	public float landingWaitTime = 0.3f;    /// <summary>着地演出をして解放されるまでの時間</summary>
	protected float landingStartTime;       /// <summary>着地演出をして解放されるまでの時間を待つために着地した瞬間を記録しておく</summary>
	protected bool isLandingWaiting = false;/// <summary>着地演出をして解放されるまでに入力がロックされているか</summary>

	bool isJumpRise;
	bool onJumpRiseMaxFrame;
	Vector3 oldPosision;
	protected bool isFullStopGravity;					/// <summary>完全に真下に移動しきる瞬間</summary>
	bool jumpRevisionFlag;								/// <summary>ジャンプ中はこのフラグがonになる</summary>
	float jumpRevisionMatchTime;						/// <summary>ジャンプアニメーションにモデルの位置を微修正する時間</summary>
	/// <summary>
	/// SerializeField lets Unity save and edit these private tuning values in the inspector.
	/// </summary>
	[SerializeField] float jumpRevisionBorderTime;		/// <summary>画角の最下部にモデルが行くか否かの微修正の境目の時間</summary>
	[SerializeField] float jumpRevisionValue;			/// <summary>フレーム毎に行う微修正量</summary>

	public AttackCollisionManager attackCollisionManager;
	bool hasTurnAnim;
	/// <summary>
	/// Clip names for the left and right turn animations.
	/// </summary>
	const string ANIM_NAME_TURN_L = "turn_l";
	const string ANIM_NAME_TURN_R = "turn_r";

	public readonly float stepSpeed = 10;               //ステップのスピード
	public readonly float stepJumpSpeed = 2;      //ステップのスピード（空中）
	public readonly float stepTime = 0.1f;              //ステップ時間
	public readonly float stepCoolTimeBase = 2.0f;      //ステップの基礎クールダウン時間
	const float maxHeightPosY = 2000.0f;				//ゲーム上のマップで二階が飛べない場所は2000.0f

	public const float TIME_TIMEOUT_AUTOAPPROCH = 1.0f;	//行き先に向けて移動してから止まるまでの時間
	/// <summary>
	/// blowedMaxVelocitySpeed is public; the three break values next to it are private.
	/// </summary>
	public float blowedMaxVelocitySpeed;
	private float blowedBreakTime;
	private float blowedBreakDist;
	private float blowedBreakAccel;
	/// <summary>
	/// 移動方向
	/// </summary>
	public Vector3 moveDirection = Vector3.zero;	//空中移動時の横方向にかける速度
	Vector3 forceVelocity;							/// <summary>強制移動</summary>
	public float moveCancelTime;					/// <summary>特殊移動（下記）からのキャンセル移動入力入力受付時間</summary>
	protected bool isGroundedNear;					/// <summary>近くのマップに接地している場合(制御の理由から地面から離れている場合は設定しておくグローバル変数)</summary>
	bool forceGround = true;						/// <summary>true:モデルをマップの地面に強制的に沿わせる, false: 行わない</summary>
	protected float groundNearThreshold;			/// <summary>valがこの値以下の時はisGroundedNearの地面に最低限引っ張ってくる</summary>
	Vector3 groundPos;								///< 接地している地面の座標を持っておく
	public int jumpCount;
	protected bool cozt;
	private bool moveToPosFinished = true;	// nothing to walk to until SetMoveTo gives a place
	private Vector3 moveToPos;
	protected Vector3 moveEndRot;
	/// <summary>
	/// Interval constant of 1.0 for the move control.
	/// </summary>
	private const float MOVE_CON_INTERVAL_TIME = 1.0f;
	Vector3 jumpFromPos;								///< ジャンプ先の座標
	float jumpDirectionX;								///< ジャンプ移動方向(左右)
	float jumpDirectionZ;								///< ジャンプ移動方向(前後)
	Vector3 rollingFromPos;								///< 回転位置
	Vector3 rollingRotation;							///< 回転の向き
	Vector3 adjustMoveTargetPos;
	Vector3 adjustMoveStartPos;

	#region Emotion
	int emotionID;
	int m_emotion_effect_random_value;
	#endregion 
	private UnityEngine.GameObject[] debugWorkHitTgtObj;
	#region カメラの揺らし
	float shakeVerticalAmp;		/// <summary>垂直方向の揺れの振幅</summary>
	float shakeHorizontalAmp;	/// <summary>水平方向の揺れの振幅</summary>
	float shakeEndTime;			/// <summary>終了時間</summary>
	float shakeVerticalDir;		/// <summary>垂直方向の揺れの方向</summary>
	float shakeHorizontalDir;	/// <summary>水平方向の揺れの方向</summary>
	float shakeVerticalVal;		/// <summary>垂直方向の揺れ量</summary>
	float shakeHorizontalVal;	/// <summary>水平方向の揺れ量</summary>
	bool isShaking = false;		/// <summary>処理中</summary>
	#endregion

	Vector3 frameEndPos = Vector3.zero;			/// <summary>フレーム終了時のポジション(setterやgetterを使ったらGC発生したのでList使う)</summary>
	bool enableFrameEndPos = false;				/// <summary>フレーム終了時のポジションに戻すフラグ(trueの時のみ戻す)</summary>
	public Monster monster = null;
	public GameObject mobObject = null;
	
	bool ignore_range_disp = false;				/// <summary>見えているか見えていないかの判定距離を無視する(mobのアバターIDで参照する場合などはスキップする)</summary>
	public float colisionRadius;				/// <summary>当たり判定の半径</summary>
	public float colisionHeight;				/// <summary>当たり判定の高さ</summary>
	public float hitRadius;						/// <summary>攻撃を受けるための当たり判定の半径</summary>
	public float hitHeight;						/// <summary>攻撃を受けるための当たり判定の高さ</summary>
	/// <summary>
	/// Array of cylinders for incoming hits; damage_area_updated marks when it has changed.
	/// </summary>
	protected Cylinder[] damage_area_dataS;		/// <summary>攻撃を受けるための当たり判定群</summary>
	protected bool damage_area_updated = false;			/// <summary>データ更新のチェック用</summary>
	/// <summary>
	/// Weapon category and type bytes. The internal protected ones are visible to this assembly and
	/// to subclasses.
	/// </summary>
	internal byte equip_weapon_category;
	internal byte left_weapon_type;
	internal byte dual_weapon_type;
	internal protected byte rightAvatarWeaponType;
	internal protected byte leftAvatarWeaponType;
	internal protected byte dualAvatarWeaponType;
	protected AvatarDisplay ava;
	private GameObject m_avatar;
	public int stHpRate;				/// <summary>トドメを刺した時の体力の割合（ゲージ何本分か）</summary>

	/// <summary>
	/// Nullable, so null means no base level is recorded, as distinct from a level of 0.
	/// </summary>
	public int? stBaseLevel;			/// <summary>キャラクターレベル（トドメを刺した時の）</summary>
	public int jobLevel;				/// <summary>職レベル（トドメを刺した時の）</summary>
	public int jobNo;					/// <summary>職業番号</summary>
	public string guildName;			/// <summary>ギルド名</summary>
	int eventstaff_type;				/// <summary>EventStaffType</summary>
	int generalValue = 0;				/// <summary>汎用的に使える値(コネクトアイテムの追加パラメーター用)</summary>
	/// <summary>
	/// Static nullable limits shared by all controllers; null means no limit has been set yet.
	/// </summary>
	static float? scaleAddUpperLimit = null;
	static float? scaleAddLowerLimit = null;

	/// <summary> Current reincarnation count</summary>
	private int reincarnationCount = 0;
	protected SkillControler skillContoroler;

	/// <summary>
	/// Forwards the three callbacks to the skill controller; skillContoroler must already be set,
	/// or this throws.
	/// </summary>
	public void SkillControllerParamAT(Action<float> _atkSpeed, Action<float> _castSpeed, Action<float> _momvSpeed)
	{
		this.skillContoroler.ParamAT(_atkSpeed, _castSpeed, _momvSpeed);
	}


	#region ステップ専用
	protected bool isStepping;
	protected float stepStartTime;
	protected float stepCoolStartTime;
	protected float currentStepTime;
	#endregion
	protected bool isEmotioning = false;
	protected bool isEmotionEnding;
	protected bool isEmotionBreakUsable;
	protected EmotionElement emotionEle;

	#region 感情表現用変数
	private GameObject weaponObj;
	private Renderer weaponObjRenderer;
	private GameObject leftWeaponObj;
	private Renderer leftWeaponObjRenderer;	

	private float emotionEndTime;
	private EffectController m_emotion_effect;
	private bool m_isMimesisEndCall = false;
	#endregion

	#region 納刀処理関連
	protected bool isSheathe;
	protected bool isSheatheCount;
	protected bool isSheathMotion;
	protected bool isRightWeaponsheathe;
	protected bool isLeftWeaponsheathe;
	/// <summary>
	/// Constant 3.0 for the sheathe timing; sheatheCountStartTime and sheatheStartTime hold the
	/// start points it is measured from.
	/// </summary>
	protected const float sheatheMaxTime = 3.0f;
	protected float sheatheCountStartTime;
	protected float sheatheStartTime;
	protected float sheatheRightWeaponHideTime;
	protected float sheatheLeftWeaponHideTime;
	protected float sheatheMotionLength;
	#endregion

	bool correctFlag = false;		/// <summary>AttackInfo のスキル情報該当なしに対応
	public bool isUsingItem;
	public bool isRendering;

	/// <summary>
	/// -1 is the starting value before a siege operation number is assigned.
	/// </summary>
	public int siegeObjectID = -1;	/// <summary>攻城戦用特殊オペレーション番号</summary>
	public int userRaidUID;			/// <summary>協力レイド用ユーザプレイヤー番号</summary>
	public bool userRaidRewardAutoDelete;	/// <summary>協力レイド報酬箱自動削除フラグ</summary>

	float invincible_resttime;		/// <summary>登録した時はdisp_timeで登録し、以後はinvincible_resttimeより大きいフレームの間は無敵</summary>
	float blowedRestTime;				/// <summary>目的地に着くまでの時間</summary>
	Vector3 blowedVel;				/// <summary>向かうベクトルに距離を掛けた、思った通りに向かえないかもしれないが、これで進む</summary>
	protected GameObject playingHitEffObj;

	#region ひるみ専用変数
	float hitMotionRestTime;
	#region ダメージエフェクト
	float HitEffectCurrentTime;								//仕様書にある「ダメージ量」が未だ不明のため、その間は直前の被弾からの時間で行う
	public const float HitEffectStartTime = 0.15f;			/// <summary>被弾時のエフェクトの開始時間</summary>
	public const float HitEffectDispTime = 0.01f;			/// <summary>被弾時のエフェクトの持続時間</summary>
	public const float HitEffectEndTime = 0.15f;			/// <summary>被弾時のエフェクトの完了時間</summary>
	/// <summary>
	/// White at an alpha of 150/255, about 0.59, so the hit effect is partly transparent.
	/// </summary>
	public static readonly Color HitEffectColor = new Color (1.0f, 1.0f, 1.0f, 150f / 255f );	/// <summary>被弾時のエフェクトの表示設定</summary>
	#endregion
	#endregion

	/// <summary>
	/// Starts at -1, before any pet number is stored.
	/// </summary>
	int m_TakePetNo = -1;			/// <summary> Now using pet no</summary>
	bool m_isBlackList = false;		/// <summary> Is originator black list</summary>

	// @@@ ロングタイムスキル @@@
	// ロングタイムスキル使用済の判定に使用
	public FieldPlayerControllerInfo.LongTimeSkillInfo[] usingLongTimeSkillS = null;

	/// <summary>
	/// Static, so this value is shared by every controller instance.
	/// </summary>
	static int st_calc_ground = 10;
	static int max_anim_count = 0;
	protected static SysmotionElement[] _mobSysMotionDic;

	static int? playerLayer = null;

	// アバターセットを何度も行うと負荷が強いため、一定以上の量は無視する
	static int updateSetAvatarCount = 0;
	/// <summary>
	/// Static cap of 2, shared by all controllers, for the avatar-set count held in
	/// updateSetAvatarCount.
	/// </summary>
	static int updateSetAvatarMax = 2;

	bool b_is_cancel_start;
}
