/*
 * Part of the player controller that wires up the skill boost state, fills the skill button slots,
 * reserves counter skills and plays queued one-shot effects for level up, achievement, rare drop
 * and digital currency. InitSkillBoost creates skillBoostInfo the first time and hooks its
 * state-change actions to StartSkillBoost and EndSkillBoost, which add and remove the boost status
 * icon. The public events and getters forward straight to skillBoostInfo, so InitSkillBoost has to
 * run before any of them. For effects, AddEffectStock raises a per-type flag.
 * UpdateBuildEffectTask later starts each flagged type whose previous effect object is gone, and
 * StartEffect parents the new object to the player and schedules its destruction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Torrelix;
using Torrelix.AutoGuide;
using SimpleJSON;

public partial class PlayerController : FieldPlayerController
{
	public static PlayerController inst;

	PortalManager portalManager;

	// NPCと話しかけられる距離
	const float TALK_NPC_DISTANCE = 10;
	// NPCに話しかけられる高さ制限
	const float TALK_NPC_HEIGHT = 2;
	// NPCに話しかけられる対象中心までの半径
	const float TALK_NPC_RADIUS = 1.5f;

	float m_sent_time;
	
	Vector3 m_sent_pos;
	
	/// <summary>
	/// オートガイドコントローラー
	/// </summary>
	public AutoGuidePlayerController autoGuideController {
		get;
		private set;
	}

	SkillBoost.SkillBoostInfo skillBoostInfo;
	[SerializeField]
	Color skillBoostColor = new Color(0.9f, 0.5f, 0.9f);

	// クールタイムのランダム増減乗数 (ActivateingSkillControllerから参照している)
	float COOLTIME_ADJUST_RATE	= 1f;	// クールタイム短縮等減見の最小値

	/// <summary>
	/// Derived, not stored: the start time plus the step cool time. For example, a start of 12.0
	/// with a cool time of 0.5 gives an end of 12.5.
	/// </summary>
	public float StepCoolStartTime {get {return stepCoolStartTime;}}
	public float StepCoolEndTime {get { return stepCoolStartTime + stepCoolTime;}}

	SkillInstance defAttackSkill;
	SkillInstance defStepSkill;
	SkillInstance defJumpSkill;

	public SkillInstance[] skillButtonSkills;
	public SkillItemElement[] skillButtonSkillItems;

	bool reservedStep		= false;
	bool reservedContinuous	 = false;
	bool reservedChain 		= false;
	bool reservedTargeting	= false;
	int reservedChainChargeLv = 0;
	
	SkillInstance reservedChainSkill = null;
	
	List<SkillInstance> skillChainLog = new List<SkillInstance>();

	int skillChainLogCnt = 0;

	List<SkillElement> interupt_skillS = new List<SkillElement>();

	bool	reservedCounterSkill = false;

	bool	isPrePortalHit = false;

	float targetingMaxDist = 10f;

	public bool useAutoAdjust = true;
	/// <summary>true の間はタップでキャラクターを選ばない.</summary>
	public bool isTapLocked;

	bool m_is_camera_man;
	bool m_is_taking_screenshot;

	public float? xxxx_recieve_radius;

	bool b_init;

	Vector3 sent_rotate;

	[HideInInspector]
	public SkillAdjustStatus[] skillAdjustStatusS = new SkillAdjustStatus[0];

	Vector3 sheetChace = default(Vector3);

	float timeT = 0.1f;
	float length = 1.5f;
	float reverceTime = 0.2f;

	/// <summary>
	/// The getter reads playerStatus, but the setter writes to the base class. A value that is set
	/// is only read back here once playerStatus.reincarnationCount changes too.
	/// </summary>
	public override int ReincarnationCount {
		get {
			return playerStatus.reincarnationCount;
		}
		set {
			base.ReincarnationCount = value;
		}
	}

	public SKILLBOOST_STATE skillBoostState { get { return skillBoostInfo.state; } }

	/// <summary>
	/// The cool-time hook to EndSkillBoost is added only when the info object is first created.
	/// After that, the info is reset and StartSkillBoost is added to the boost-state action on
	/// every call.
	/// </summary>
	void InitSkillBoost( ) {
		if ( skillBoostInfo == null ) {
			skillBoostInfo = new SkillBoost.SkillBoostInfo( );

			// Stateが変化した時の仕様を設定する
			// クールタイム終了時
			skillBoostInfo.changeCoolTimeStateAction += EndSkillBoost;
		}
		
		skillBoostInfo.ResetSkillBoostInfo( );
		
		skillBoostInfo.changeBoostStateAction += StartSkillBoost;
	}

	/// <summary>
	/// Skillboostの状態が変化したら呼ばれる
	/// </summary>
	public event Action ChangeSkillBoostBoostState {
		add { skillBoostInfo.changeBoostStateAction += value; }
		remove { skillBoostInfo.changeBoostStateAction -= value; }
	}
	
	public event Action ChangeSkillBoostCoolTimeState {
		add { skillBoostInfo.changeCoolTimeStateAction += value; }
		remove { skillBoostInfo.changeCoolTimeStateAction -= value; }
	}
	
	public event Action ChangeSkillBoostNoneState {
		add { skillBoostInfo.changeNoneStateAction += value; }
		remove { skillBoostInfo.changeNoneStateAction -= value; }
	}
	
	/// <summary>
	/// Needs InitSkillBoost to have run, because skillBoostInfo is dereferenced without a null
	/// check.
	/// </summary>
	public void SetSkillBoostInfo( SkillBoostInfoResponsePacket info ) {
		skillBoostInfo.SetSkillBoostInfo( info );
	}
	
	/// <summary>
	/// When not boosted, the &amp;&amp; short-circuits, so CheckBuffEnable is never called and dst
	/// is never handed over.
	/// </summary>
	public bool CheckSkillBoostBuff( Action<BuffExElement> dst, int skillNo, BuffExElement.BuffExEffectType checkBuffType ) {
		// Boost状態か
		// Boost対象Buffスキルか
		// Boost対象スキルで使っているか
		// Boost対象Buffか
		//		Ｏｋなら対象Buffに対して起こすべき処理を渡してやる( BuffEx.Targetがそうだから追加のみトリガーで)
		
		return isSkillBoost && skillBoostInfo.CheckBuffEnable( dst, skillNo, checkBuffType );
	}
	
	/// <summary>
	/// Same as the single-type overload, but it checks several buff types and hands matches over as
	/// a list.
	/// </summary>
	public bool CheckSkillBoostBuff( Action<List<BuffExElement>> dst, int skillNo, params BuffExElement.BuffExEffectType[] checkBuffType ) {
		// Boost状態か
		// Boost対象Buffスキルか
		// Boost対象スキルで使っているか
		// Boost対象Buffか
		//		Ｏｋなら対象Buffに対して起こすべき処理を渡してやる( BuffEx.Targetがそうだから追加のみトリガーで)
		
		return isSkillBoost && skillBoostInfo.CheckBuffEnable( dst, skillNo, checkBuffType );
	}
	
	public bool CheckSkillBoostTargetSkill( int checkSkillID ) {
		return skillBoostInfo.CheckSkillBoostTarget( checkSkillID );
	}

	public float GetCacheUpdateTime( ) {
		return skillBoostInfo.GetStartTime( );
	}

	public float GetBoostStartTime( ) {
		return skillBoostInfo.GetBoostStartTime( );
	}
	public float GetCoolStartTime( ) {
		return skillBoostInfo.GetCoolStartTime( );
	}

	public float GetBoostLimitTime( ) {
		return skillBoostInfo.GetBoostLimitTime( );
	}
	public float GetBoostLimitTimeRatio( ) {
		return skillBoostInfo.GetBoostLimitRatio( );
	}

	public float GetCoolLimitTime( ) {
		return skillBoostInfo.GetCoolLimitTime( );
	}
	public float GetCoolLimitTimeRatio( ) {
		return skillBoostInfo.GetCoolLimitTimeRatio( );
	}

	public float GetCoolEndTime( ) {
		return skillBoostInfo.GetCoolEndTime( );
	}
	
	/// <summary>
	/// Waits on the boost list check with an empty callback, so the caller only needs the coroutine
	/// to finish.
	/// </summary>
	public IEnumerator LoadSkillBoostList( ) {
		// SkillBoost情報の読込
		yield return ChecktSkillBoostInfoList( ( ) => { } );
	}
	
	/// <summary>
	/// Order matters here: the list is loaded, the burst effects are preloaded, the info starts a
	/// boost that may already be granted, and only then is dst invoked. A null dst would throw at
	/// the end.
	/// </summary>
	public IEnumerator LoadSkillBoost( Action dst ) {
		// SkillBoost情報取得
		yield return LoadSkillBoostList( );
		// バースト時に演出して欲しいのでバースト時のエフェクトを回しておく
    	EffectManager.inst.LoadEffectsByAddtionalLink( this, HumanResourceLoader.SkillBurstAdditional );
    	
    	// すでに付与されていたら、付与
		skillBoostInfo.StartSkillBoost( );
		dst( );
	}
	
	/// <summary>
	/// The status icon is removed first if a boost is active, so that re-initialising does not
	/// leave it displayed.
	/// </summary>
	public void ResetSkillBoostInfo( ) {
		if ( isSkillBoost ) {
			EndSkillBoost( );
		}

		InitSkillBoost( );
	}
	
	/// <summary>
	/// スキルブーストリストを更新する
	/// </summary>
	void UpdateSkillBoostList( ) {
		skillBoostInfo.update( );
	}

	// ステータスエフェクト関連
	void StartSkillBoost( ) {
		// StartSkillBoost and EndSkillBoost pass the same key and value, so Delete matches exactly
		// what Add registered.
		GameSystem.inst.statusEffectData.Add( (string)Torrelix.EnumTable.SkillBoostStatusEffect, 999 );
	}

	void EndSkillBoost( ) {
		GameSystem.inst.statusEffectData.Delete( (string)Torrelix.EnumTable.SkillBoostStatusEffect, 999 );
	}
	
	public bool isSkillBoost { get { return skillBoostInfo.isSkillBoost; } }

	
	public SkillInstance DefaultAttackSkill { get {return defAttackSkill; } }
	public SkillInstance DefaultStepSkill { get {return defStepSkill; } }
	public SkillInstance DefaultJumpSkill { get { return defJumpSkill; } }

	/// <summary>
	/// A negative defAttackItemNo keeps the current default attack. Only skillButtonSkills.Length
	/// slots are filled, and slots past the end of itemNos are cleared. For example, with 4 slots
	/// and itemNos {10, 20}, slots 0 and 1 are set and slots 2 and 3 become null.
	/// </summary>
	public void SetSkillItem(int defAttackItemNo, int[] itemNos) {
		if (defAttackItemNo >= 0) {
			defAttackSkill = new SkillInstance(gr.skillItemData.find(defAttackItemNo));
		}
		for (int i = 0; i < skillButtonSkills.Length; i++) {
			SkillItemElement sie = i < itemNos.Length ? gr.skillItemData.find(itemNos[i]) : null;
			skillButtonSkills[i] = i < itemNos.Length ? new SkillInstance(sie) : null;
			skillButtonSkillItems[i] = sie;
		}
	}

	/// <summary>
	/// Unlike the number-based overload, this one always replaces the default attack.
	/// </summary>
	public void SetSkillItem(SkillItemElement defAttackItem, SkillItemElement[] itemDatas) {
		defAttackSkill = new SkillInstance(defAttackItem);
		for (int i = 0; i < skillButtonSkills.Length; i++) {
			skillButtonSkillItems[i] = i < itemDatas.Length ? itemDatas[i] : null;
			skillButtonSkills[i] = i < itemDatas.Length ? new SkillInstance(itemDatas[i]) : null;
		}
	}

	/// <summary>
	/// A null data clears slot i in both parallel arrays, keeping them in step.
	/// </summary>
	public void SetSkillItem(int i, SkillItemElement data) {
		skillButtonSkills[i] = data != null ? new SkillInstance(data) : null;
		skillButtonSkillItems[i] = data;
	}

	/// <summary>
	/// Looks skills up in skillData, not skillItemData, so every slot's item entry is set to null.
	/// </summary>
	public void SetSkillElement(int defAttackItemNo, int[] skillNos) {
		int i;
		if (defAttackItemNo >= 0) {
			defAttackSkill = new SkillInstance(gr.skillData.find(defAttackItemNo));
		}
		for (i = 0; i < skillButtonSkills.Length; i++) {
			skillButtonSkills[i] = i < skillNos.Length ? new SkillInstance(gr.skillData.find(skillNos[i])) : null;
			skillButtonSkillItems[i] = null;
		}
	}


	/// <summary>
	/// Sets the default skill.
	/// </summary>
	public void SetDefaultSkill(int wepCateNo, int dualType, int left_weapon_type) {
		// The weapon category for this weapon and dual type gives the default skill item. That
		// skill is bound to the weapon category and the left weapon type, and the matching effects
		// are then preloaded.
		var category = GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.find(wepCateNo, dualType);
		int itemNo = category.defaultSkillItemNo;
		defAttackSkill = new SkillInstance(gr.skillItemData.find(itemNo), wepCateNo, left_weapon_type);
		EffectManager.inst.LoadEffectsByWepCateDefSkill(wepCateNo, dualType, left_weapon_type);
	}

	/// <summary>
	/// Element 0 of skillChainLog, or null when the log is empty.
	/// </summary>
	public SkillInstance LastSkillInstance { get {
			return skillChainLog.Count > 0 ? skillChainLog[0] : null;
		} }

	/// <summary>
	/// Holds at most one pending interrupt skill; further ones are dropped until the list is
	/// emptied elsewhere.
	/// </summary>
	public void addInteruptSkill( SkillElement ele ) {
		if ( interupt_skillS.Count < 1 ) {
			interupt_skillS.Add( ele );
		}
	}

	/// <summary>
	/// Only counts while the current skill is in the Appears state. Derivation type 3 maps to hit
	/// attribute 1 and type 4 to attribute 2; every other type gives 0 and never matches. For
	/// example, derivation type 4 with attribute 2 and an existing derivation skill sets the
	/// reservation and returns true. A false result leaves an earlier reservation untouched.
	/// </summary>
	public bool CheckAndReserveCounterSkill( byte atkColHitAttributeType ) {
		bool	result = false;

		if ( IsAppersSkill( ) ) {
			SkillElement ae = UsingSkillElement( );
			
			if ( ae != null ) {
				byte	c = 0;
				byte	d = (byte)ae.derivation_type;
				byte	hitAttributeType = atkColHitAttributeType;
				
				if ( d == 3 ) {
					c = 1;
				}
				else if ( d == 4 ) {
					c = 2;
				}
				
				if ( c > 0 &&
					c == hitAttributeType &&
					gr.skillData.find( ae.derivation_skill_id ) != null
				) {
					result = true;
				}
			}
		}

	
		if ( result == true ) {
			reservedCounterSkill = true;
			return true;
		}

		return false;
	}

	public override bool IsAppersSkill( ) { return skillContoroler.CheckSkillState( SkillState.Appears ); }
	public override SkillElement UsingSkillElement() { return skillContoroler.UsingSkillElement; }
	public bool IsAttacking() { return skillContoroler.isAttacking(); }
	public bool getIsJumping( ) { return isJumping; }
	public byte GetEquipWeaponCategory() { return equip_weapon_category; }
	public byte GetLeftEquipWeaponCategory() { return left_weapon_type; }
	public byte GetDualWeaponType() { return dual_weapon_type; }
	
	public TargetCameraWork TargetCameraWork { get { return playerCamera.TargetCameraWork; } }

	/// <summary>
	/// Read from ShortCutManager.m_inst on every access, so the manager instance must exist
	/// whenever a button is queried.
	/// </summary>
	UGUI.SkillTouchButtonController[] shortcutButtonS { get { return ShortCutManager.m_inst.shortcutControllers; }	}
	public int ShortcutButtonCount { get { return shortcutButtonS.Length; }}	


	
	public UGUI.SkillTouchButtonController GetShortcutButton( int index ) {
		return shortcutButtonS[index];
	}


	/// <summary>
	/// HPが最大かどうか
	/// </summary>
	/// <value><c>true</c> if this instance is hp max; otherwise, <c>false</c>.</value>
	public bool isHPMax {
		// Uses >=, so an hp value above maxHp also counts as full.
		get { return playerStatus.hp >= playerStatus.maxHp; }
	}
	
	/// <summary>
	/// SPが最大かどうか
	/// </summary>
	/// <value><c>true</c> if this instance is sp max; otherwise, <c>false</c>.</value>
	public bool isSPMax {
		get { return playerStatus.sp >= playerStatus.maxSp; }
	}

	public AvatarDisplay tempAvatarDisplay { get; set; }

	FieldPlayer selTgtPlayer = null;

	float deadRemTime;
	bool deadLogoutWaiting = false;

	public PlayerCamera playerCamera;

	const float portalTouchWaitTime = 5f;
	float portalTouchStartTime = 0;

	public PlayerStatus playerStatus;
	
	float emotionUpdateWaitTime = 10;
	float emotionIdlingResTime = 0;


	bool waitAvaterSet = false;


	bool isRreviving = false;

	public bool IsRreviving { get { return isRreviving; } }



	// エフェクトタイプの数
	const int EFFECTTYPE_NUMMAX = 4;

	GameObject[] playingEffObj = new GameObject[EFFECTTYPE_NUMMAX];
	bool[] isEffectStock = new bool[EFFECTTYPE_NUMMAX];

	bool isLvEffectBuildStop = false;

	public bool IsLvEffectBuildStop {
		get { return isLvEffectBuildStop; }
		set { isLvEffectBuildStop = value; }
	}

	/// <summary>
	/// Setting true hides the model, the shadow and the pet, if there is one; setting false shows
	/// them again.
	/// </summary>
	public bool is_camera_man {
		get { return m_is_camera_man; }
		set {
			m_is_camera_man = value;
			viewModelTrans.gameObject.SetActive( !value );
			shadowObj.SetActive( !value );
			if ( PetCtrl != null ) {
				PetCtrl.IsVisible = !value;
			}
		}
	}

	public bool is_taking_screenshot {
		get { return m_is_taking_screenshot; }
		set { m_is_taking_screenshot = value; }
	}

	/// <summary>
	/// A null radius falls back to 10000, which squared is 100000000. A radius of 30 gives 900.
	/// </summary>
	public float sqr_xxxx_recieve_radius {
		get { return Mathf.Pow( xxxx_recieve_radius ?? 10000f, 2f ); }
	}

	/// <summary>
	/// A linear scan that returns the first entry with a matching skill item number, or null when
	/// none matches.
	/// </summary>
	public SkillAdjustStatus? GetSkillAdjustStatus( int skill_item_no ) {
		for ( int i = 0; i < skillAdjustStatusS.Length; i++ ) {
			if ( skillAdjustStatusS[i].skillitem_no == skill_item_no ) {
				return skillAdjustStatusS[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The request is ignored if an effect of that type is still playing or already queued, so
	/// repeated requests are not counted.
	/// </summary>
	public void AddEffectStock( EffectType in_effType ) {
		if ( playingEffObj[(int)in_effType] == null && !isEffectStock[(int)in_effType] ) {
			isEffectStock[(int)in_effType] = true;
		}
	}

	/// <summary>
	/// Runs through each effect type slot. A level up is held back while isLvEffectBuildStop is
	/// set; its flag stays raised, so it plays once the stop is cleared.
	/// </summary>
	void UpdateBuildEffectTask() {

		EffectType	effectType;
		string		cameraObjName;
		ConstElement ce;

		for( int i=0; i<EFFECTTYPE_NUMMAX; ++i ) {

			if ( i == (int)EffectType.LvUp && isLvEffectBuildStop ) continue;
			if ( !isEffectStock[i] ) continue;
			if ( playingEffObj[i] != null ) continue;

			effectType = (EffectType)i;

			switch( effectType ) {
			case EffectType.LvUp:
				{
					StartLvup( );

					// The PlayerPrefs key is specific to the player number, so the level-up menu
					// icon is added only while that key has not yet been stored.
					cameraObjName = Module.gxm<string>( 1840080280u ) + fieldPlayer.playerNo.ToString( );
					if ( !PlayerPrefs.HasKey( cameraObjName ) ) {
						PlayerPrefs.SetInt( cameraObjName, 1 );
						MenuIconExec.AddIcon(MenuIconDatas.IconKind.LevelUp);
					}

					// 指定レベル以上ならチュートリアル動画アイコンを消す
					ce = GlobalResources.GLOBAL_RESOURCES.constData.Find( "levelup_sp_lv" );
					// The threshold is the first value of the "levelup_sp_lv" constant, parsed as
					// an int. A level at or above it removes the tutorial video icon if present.
					if ( ce != null && playerStatus.level >= int.Parse( ce.value[ 0 ] ) ) {
						if ( MenuIconExec.IsExistsIcon( MenuIconDatas.IconKind.TutorialVideo ) ) {
							MenuIconExec.DeleteIcon( MenuIconDatas.IconKind.TutorialVideo );
						}
					}

					AppMovieSystem.GetInstance().HandleRequest(MovieSystem.Phenomenon.LevelUp, playerStatus.level);
				}

				break;
			case EffectType.Achieve:
				{
					StartAchieveEff( );
				}

				break;
			case EffectType.RareDrop:
				{
					StartRareDropEff( );
				}

				break;
			case EffectType.DigialCurrency:
				{
					StartDigialCurrencyDropEffect();
				}

				break;
			}

			// The flag is cleared even when StartEffect failed, so a failed effect is not retried.
			isEffectStock[i] = false;
		}
	}

	void StartLvup( ) {

		StartEffect( EffectType.LvUp, EffectManager.GetLevelupObject(), 4.0f );

		UISoundManager.PlaySound( UISoundManager.SoundType.LevelUp );
	}

	/// <summary>
	/// Resets the level-up effect's local position to zero each frame, keeping it on the player's
	/// origin.
	/// </summary>
	void UpdateLvupEffect() {
		if ( playingEffObj[(int)EffectType.LvUp] != null ) {
			// Set every frame while the level-up effect exists.
			// The result is a local offset under the player.
			Vector3 pos = Vector3.zero;
			playingEffObj[(int)EffectType.LvUp].transform.localPosition = pos;
		}
	}

	void StartAchieveEff( ) {
		// The achievement bookmark is only created when the effect object exists.
		if ( !StartEffect( EffectType.Achieve, EffectManager.GetAchieveEffect( ), 4.0f ) ) return;

		StartCoroutine( AchievementManager.m_inst.AchieveBookMarkCreate( 3.5f ) );
	}
	void StartRareDropEff( ) {
		StartEffect( EffectType.RareDrop, EffectManager.GetRareDrop(), 2.0f );
		UISoundManager.PlaySound( UISoundManager.SoundType.RareItem );
	}

	void StartDigialCurrencyDropEffect()
	{
		StartEffect( EffectType.DigialCurrency, EffectManager.GetDigialCurrencyCoinDrop( ), 2f );
		
		UISoundManager.PlaySound( UISoundManager.SoundType.RareItem );
	}

	/// <summary>
	/// Returns false, leaving the slot null, when no effect object was supplied. Otherwise the
	/// object's world position is reused as its local offset after parenting: an effect created at
	/// (0, 1, 0) ends up one unit above the player. Once Destroy runs, the slot compares equal to
	/// null again, which lets the next queued effect of that type start.
	/// </summary>
	bool StartEffect( EffectType type, GameObject effectObject, float durationTime_s ) {
		// エフェクト作成
		playingEffObj[(int)type] = effectObject;
		
		// 失敗したらプレイヤーのチップ表示できない
		if ( playingEffObj[(int)type] == null ) {
			return false;
		}
		
		// プレイヤの位置に設置
		Vector3 pos = playingEffObj[(int)type].transform.position;
		playingEffObj[(int)type].transform.parent = transform;
		playingEffObj[(int)type].transform.localPosition = pos;
		
		// 消える時間の設定
		Destroy( playingEffObj[(int)type], durationTime_s );
		return true;
	}


	#region TrainDefines

	bool isDeplaningNow = false;

	EmotionElement boardingEmotion;

	#endregion TrainDefines

	public override void SetWalkBaseSpeed( float value ) {
		base.SetWalkBaseSpeed( value );
	}
	
	public override void SetRunBaseSpeed( float value ) {
		base.SetRunBaseSpeed( value );
	}
}
