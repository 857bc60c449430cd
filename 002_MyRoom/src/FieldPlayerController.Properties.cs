/*
 * Gathers the accessors and simple MonoBehaviour hooks of the base class for field characters:
 * movement state, hit areas, avatar scale, overhead bar timing, knockback, hit reactions, pets,
 * blacklist display and shadows. Many members combine fields with finalStatus values, so results
 * such as stepCoolTime, ScaleAdd and CalcSkillCost follow any change to finalStatus. Awake creates
 * the per-instance helpers (skill controller, collision and condition managers, move floor) that
 * members such as isAnyAction, IsCondtion and IsAppersSkill call into, so those must not be used
 * before Awake has run. Start then runs StartSequential_FPC unless isCancelStart is set.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System;
using System.Diagnostics;

/// <summary>
/// フィールドにいるプレイヤー(自分,他のPC,NPCなど)の基底クラス
/// </summary>
public partial class FieldPlayerController : MonoBehaviour
{
	//MonoBehaviourを直接継承している奴は、ここにまとめる

	#region 移動関連
	//スピードは外から変更できるようプロパティで用意
	public void SetRunSpeed(float _v) { runSpeed = _v; }
	public float autoApproachSpeed { get { return 12.0f; } }
	/// <summary>
	/// Cooldown is the base value plus the rolling_coolTimeAdd bonus from finalStatus, so the bonus
	/// takes effect as soon as finalStatus changes.
	/// </summary>
	public float stepCoolTime { get { return stepCoolTimeBase + finalStatus.rolling_coolTimeAdd; } }

	/// <summary>移動床との演算管理オブジェクト</summary>
	protected MoveFloor moveFloor { get; set; }

	protected void setGroundPos( ref Vector3 _ground_pos ) { groundPos = _ground_pos; }	// 地面の位置設定
	protected void setGroundPosY( float _y ) { groundPos.y = _y; }	// 地面の高さを設定
	protected void getGroundPos( out Vector3 _gndPos ) { _gndPos = groundPos; }	// 地面の位置参照
	public float groundPosY { get { return groundPos.y; } }	// 地面の高さ
	//----------------------------------------------------------------
	// 落下、ジャンプ重力
	//
	public bool FullStopGravity { set { isFullStopGravity=value; } get { return isFullStopGravity; } }

	//ジャンプ状態
	public bool isJumping { get { return jumpCount > 0; } }

	bool m_isBoarding;
	public bool IsBoarding{ get{ return m_isBoarding; } set{ m_isBoarding = value; } }

	#endregion

	#region ステータス

	/// <summary>感情表示のエフェクトのランダム値</summary>
	protected int emotion_effect_random_value { get { return m_emotion_effect_random_value;  } set { m_emotion_effect_random_value = value;  } }

	//--------------------------------------------
	// モーション処理用
	//--------------------------------------------
	public float getJumpStartTime() { return jumpStartTime; }
	public float getJumpStartHeight() { return jumpStartHeight; }
	public virtual bool IsAppersSkill() { return skillContoroler.CheckSkillState(SkillState.Appears); }
	public virtual SkillElement UsingSkillElement() { return skillContoroler.UsingSkillElement; }

	/// <summary>
	/// レンジ設定を無視して、ダメージエリアを取得する
	/// </summary>
	public bool IgnoreRangeDisp { get{return ignore_range_disp;} set{ignore_range_disp = value;} }

	//--------------------------------------------
	// 当たり判定
	//--------------------------------------------
	/// <summary>
	/// 当たり判定領域
	/// </summary>
	public Cylinder[] damage_areaS {
		// The cylinders are rebuilt only when damage_area_updated is set; the flag is cleared
		// first, and later reads return the cached array until something sets it again.
		get {
			if (damage_area_updated) {
				damage_area_updated = false;

				if (IsMob) {
					Matrix4x4 local_mtx = new Matrix4x4();
					Vector3 ofs;
					Vector3 pos;
					float damage_radius;

					// The loop runs over the cached array's length but reads monster.damage_area
					// by the same index, so the two arrays are expected to line up one to one.
					for (int i = 0; i < damage_area_dataS.Length; i++) {
						DamageArea ele = monster.damage_area[i];
						// Null entries and entries with zero radius are skipped, so their slots
						// keep whatever cylinder was stored before.
						if (ele == null) {
							continue;
						}
						if (ele.damage_radius == 0) {
							continue;
						}

						Transform bone = getBone(ele.bone_name);
						if (bone == null) {
							// When the bone is not found, the slot falls back to a body cylinder
							// at the character's root using hitRadius and hitHeight.
							damage_area_dataS[i] = new Cylinder(transform.position, hitRadius, hitHeight, i);
							continue;
						}
						// The matrix holds only the bone's rotation, so MultiplyVector turns the
						// local offset into world space without moving or scaling it; for example,
						// an offset of (0,0,1) on a bone turned 90° about Y becomes (1,0,0).
						local_mtx.SetTRS(Vector3.zero, bone.rotation, new Vector3(1.0f, 1.0f, 1.0f));
						ofs = new Vector3(ele.position_x, ele.position_y, ele.position_z);
						pos = bone.position + local_mtx.MultiplyVector(ofs);
						damage_radius = ele.damage_radius;

						damage_area_dataS[i] = new Cylinder(pos, damage_radius, damage_radius, i);
					}

				} else {
					// Characters that are not mobs use a single cylinder in slot 0, centred 0.9
					// above the transform position.
					Vector3 center = transform.position;
					center.y += 0.9f;
					damage_area_dataS[0] = new Cylinder( center, hitRadius, hitHeight, 0 );
				}
			}


			return damage_area_dataS;
		}
	}

	#endregion

	#region アバター関連
	//アバター
	public AvatarDisplay GetAvatar { get { return ava; } }
	public GameObject avatar { protected get { return m_avatar; } set { m_avatar = value; } }
	private int? tempAvatarSexNo
	{ get; set; }		// アバター表示前に、アバターの性別を設定していた時に使用していた変数
	#endregion

	// イベントスタッフ状態
	public int EventstaffType { get { return eventstaff_type; } set { eventstaff_type = value; } }

	// 汎用値(主にツールから)
	public int GeneralValue { get { return generalValue; } set { generalValue = value; } }

	#region アバターサイズ関連
	//アバターサイズ アバターサイズリミットも考慮
	public float ScaleAdd{
		get
		{
			return finalStatus.avatar_scaleAdd + finalStatus.vip_chara_scale_add;
		}
		// The new value is dropped when there is no avatar object. Otherwise it is clamped, stored
		// in finalStatus, and the avatar is scaled uniformly by 1 plus the stored add plus the VIP
		// add; with a stored 0.2 and a VIP add of 0.1, the scale becomes 1.3.
		set{
			if( m_avatar != null ) {
				float i_val = Mathf.Clamp( value, ScaleAddLowerLimit, ScaleAddUpperLimit );
				SetFinalStatus_AvatarScaleAdd(i_val);
				float final_val = 1.0f + finalStatus.avatar_scaleAdd + finalStatus.vip_chara_scale_add; 
				m_avatar.transform.localScale = new Vector3(final_val,final_val,final_val);
			}			
		}
	}
 	private static float ScaleAddUpperLimit
	{
		get{
			// The limit is read from ConstData only once and cached in a static shared by all
			// characters; the first value is divided by 100, so "50" becomes 0.5, and a missing
			// element gives 0.
			if( !scaleAddUpperLimit.HasValue )
			{ // data not found -> get from ConstData
				ConstElement ele = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.AVATAR_SCALE_UPLIMIT);
				// プレイヤーのスケールアップ値のMax(ConstDataのMax,基本1）
				scaleAddUpperLimit = (ele == null) ?  0.0f : ( float.Parse( ele.value[0] ) / 100 );
			}
			return scaleAddUpperLimit.Value;
		}
	}
	private static float ScaleAddLowerLimit
	{
		get{
			// Works like the upper limit; when both elements are missing, the clamp range is 0 to
			// 0 and ScaleAdd always clamps to 0.
			if( !scaleAddLowerLimit.HasValue ) 
			{ // data not found -> get from ConstData
				ConstElement ele = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.AVATAR_SCALE_DOWNLIMIT);
				// プレイヤーのスケールダウン値のMax(ConstDataのMax,基本1）
				scaleAddLowerLimit = (ele == null) ? 0.0f : ( float.Parse( ele.value[0] ) / 100 );
			}
			return scaleAddLowerLimit.Value;
		}
	}

	public virtual int ReincarnationCount { get { return reincarnationCount; } set { reincarnationCount = value; } }

	#endregion

	#region フィールド上の人物のスプライト(名前・吹き出し)

	public bool isInHpBarViewDist { get; private set; }

	//Lifebar Private Propatyの代わり
	//名前とHPの表示(HP表示は常時するものと常時じゃないものがあるので管理する)
	
	//名前、HPの表示終了時間
	private float hpBarShowEndTime
	{ get; set; }
	//HpBar表示範囲の時間内であるか
	public bool isInBarShowTime
	{ get {return hpBarShowEndTime > Time.time;} }

	/// <summary>
	/// The HP bar counts as in show time for 5 seconds after this call, as isInBarShowTime compares
	/// Time.time against the stored end time.
	/// </summary>
	public void SetHpBarShowStartTime()
	{
		//ヒット時にHP表示するような処理(表示開始時間+秒数分が時間あるかチェック)
		hpBarShowEndTime = Time.time + 5.0f;
	}

	public virtual void IsInHpBarViewDist( bool isIn)
	{
		//自分から全OPCへ設定するので大丈夫
		this.isInHpBarViewDist = isIn;
	}

	////Lifebar Private Propatyの代わり終わり

	/// <summary>
	/// LifeBarの更新
	/// </summary>
	/// <param name="nameUpdate">Name Update</param>
	/// <param name="iconUpdate">Icon Update</param>
	public void LifeBarUpdate( bool nameUpdate, bool iconUpdate )
	{
		// The lifebar is rebuilt before UpdateDisplay refreshes it, so the refresh works on the
		// rebuilt contents.
		if (nameUpdate)
		{
			this.overheadPanel.InitLifebar();
			//下の文は、エディット終了時にフレンド状態とレベル状態が変わらないための処置
				this.overheadPanel.UpdateDisplay();
		}
		if (iconUpdate)
			this.overheadPanel.InitIcon();
	}

	//ギルド短縮情報を更新表示する
	public Coroutine GuildInfoUpdate()
	{
		return StartCoroutine( UpdateGuildInfo() );
	}

	private IEnumerator UpdateGuildInfo()
	{
		yield break;
	}

	#endregion

	/// <summary>移動制御の状態管理</summary>
	public bool IsCondtion() { return m_condition_manager.IsAnyCondition(); }
	public bool IsNotActionCondition() { return m_condition_manager.IsNotAction(); }

	public int CalcSkillCost( int _sp )
	{
		// Costs of zero or below are returned unchanged. Positive costs get the rate add,
		// truncated to an int, and then the flat add; 10 with a rate of 0.2 and a flat add of -5
		// gives 10+2-5=7. Clamp(x,1,x) acts only as a floor of 1, so a discount that reaches 0 or
		// less still costs 1.
		if( _sp > 0 )
		{
			_sp += (int)(_sp * finalStatus.sp_costAdd_rate) + finalStatus.sp_costAdd;
			_sp = Mathf.Clamp( _sp, 1, _sp ) ;
		}
		return _sp;	// SP0は処理しない
	}

	#region 属性
	public byte AttackElementNo
	{ get {
			// The own PC reads its element from the player status when the cast to
			// PlayerController works. Other PCs and non-mobs report 0, and a mob reports its
			// monster's attack element when it has one.
			if( isOwnPC ) {
				PlayerController playerController = this as PlayerController;
				if( playerController != null ) return playerController.playerStatus.atkElementNo;
				return 0;
			}
			if( IsOPC ) return 0;
			if( !IsMob ) return 0;
			if( monster != null ) return Convert.ToByte( monster.atk_element_no );
			return 0;
		 } }
	#endregion 属性

	#region 行動状態/行動可否
	// 現在のキャラ行動状態(SkillCtrl:への移行を防ぐため、ジャンプのbool値から参照するプロパティ)
	public SkillInstance.ActionState actionState { get { return isJumping ? SkillInstance.ActionState.JUMPING : SkillInstance.ActionState.NORMAL; } }
	public bool IsSuperArmor{ get { return finalStatus.superarmor_enable; } }
		
	//ステップ中であるか
	public bool IsStepping { get { return isStepping; } }

	// 武器収め中か
	public bool IsSheathe() { return isSheathe; }

	//感情表現中か
	public bool getIsEmotioning() {return this.isEmotioning;}

	//行動中か
	public bool isAnyAction()
	{
		//攻撃中、着地した時のモーションの処理で攻撃アニメーションになるのでOK
		if (!skillContoroler.isAttacking() && !this.isUsingItem && !this.isLandingWaiting && !isStepping && !this.isEmotioning) 
			return false;
		
		return true;
	}

	//行動中か(感情は除外)
	public bool isAnyActionNotEmotion()
	{
		//攻撃中、着地した時のモーションの処理で攻撃アニメーションになるのでOK
		if (!skillContoroler.isAttacking() && !this.isUsingItem && !this.isLandingWaiting && !isStepping) 
			return false;
		
		return true;
	}

	public string VoiceID { get; set; }
	#endregion 行動状態

	/// <summary>
	/// Any nonzero remaining time counts as invincible, so StartInvincible(0) ends it at once.
	/// </summary>
	public bool invincible { get { return invincible_resttime != 0 ; } }
	public void StartInvincible(float x ) { invincible_resttime = x; }

	//--------------------------------------------
	// ノックバック処理
	//--------------------------------------------
	public bool blowedEnable { get{ return blowedRestTime > 0f; } }
	public void StartBlowed( Vector3 dir, float dist ) {
		// While jumping, the vertical part of the push is removed so that knockback only moves the
		// character sideways.
		if( this.isJumping ) {
			dir.y = 0f;
		}

		//	ストップゾーンに到達するのにかかる距離
		float stopDist = Mathf.Min( dist , this.blowedBreakDist );

		//	ストップゾーンに到達するまでの距離
		float slideDist = dist - stopDist;

		//	ストップゾーンに到達するまでにかかる時間
		float slideTime = slideDist / this.blowedMaxVelocitySpeed;

		//	ストップゾーンを通過して、完全に停止するまでにかかる時間
		float stopTime = Mathf.Sqrt(2f * stopDist / this.blowedBreakAccel);
		
		//	現在の速度
		this.blowedVel = dir * this.blowedMaxVelocitySpeed;

		//	調整の結果ジャストのでこぼこがちょっと減るはず
		this.blowedRestTime = slideTime + (float)Math.Ceiling(stopTime);
	}


	//--------------------------------------------
	// 食らいエフェクトの登録破棄
	//--------------------------------------------
	public GameObject PlayingHitEffObj
	{ get{ return this.playingHitEffObj; } set{ this.playingHitEffObj = value; }}

	//--------------------------------------------
	// 敵モーションの開始
	//--------------------------------------------
	public virtual void StartHitMotion()
	{
		// Each guard exits without changing state: busy with an action other than emoting, dead, a
		// mob whose monster has hit motion turned off, or super armor. Emoting alone does not
		// block the motion; the emotion is reset instead.
		if( isAnyActionNotEmotion() )
		{ // 何か行動中
			return;
		}

		if( this.isDead )
		{
			return;
		}

		if (this.isMob && this.monster != null) {
			if (this.monster.hit_motion_enabled == 0) {
				return;
			}
		}

		if( this.IsSuperArmor )
		{
			return;
		}

		if (this.isEmotioning)
			this.EmotionInit();

		SheatheCancel();
		SysmotionElement sys_motion_ele = GetSysMotion( ActionAnimationType.Damage );
		AnimationClip clip = charAnim.GetClip( sys_motion_ele != null ? sys_motion_ele.motion_name : null );
		if( clip == null )
		{
			return;
		}
		// The remaining hit-motion time is set to the clip length; when no damage clip is found,
		// the method returns before this, so no motion time is set and nothing plays.
		this.hitMotionRestTime = clip.length;

		InitWeaponTrans();

		AnimPlayWrapper( sys_motion_ele );
	}

	//――――――――――――――――――――――――――
	// アバター食らい判定発行
	//――――――――――――――――――――――――――
	public void DamageHitEffect()
	{
		// The hit effect starts only while the scene allows damage effects and IsHitEffectAnim is
		// set; StartHitEffect then starts the animation coroutine only for mobs.
		if ( SceneManager.inst.IsDmgEffDraw )
		{	//食らいエフェクトが表示できる状態
			if (this.IsHitEffectAnim)
			{
				StartCoroutine( StartHitEffect() );
			}
		} 
	}

	//--------------------------------------------
	// HitEffectが付いている判定場の情報
	//--------------------------------------------
	public bool IsHitEffectAnim{ get; set; }

	[DebuggerHidden]
	private IEnumerator StartHitEffect()
	{
		if (this.isMob)
			StartCoroutine( HitEffectAnimCoroutine() );

		yield break;
	}

	protected void SetDamageEffectColor( ref Color col )
	{
		if( viewModelRenderer == null ) return;
		if( viewModelRenderer.materials == null ) return;

		// Sets the damage color on each material of the view model renderer; a missing renderer or
		// material array leaves everything unchanged.
		for( int i = 0; i < viewModelRenderer.materials.Length; i++ ) {
			viewModelRenderer.materials[i].SetColor( TorrelixShaders.damageEffectColorId, col );
		}
	}
	
	/// <summary>
	/// キャラクターの描画に光の向き(LightDirection)を渡す.
	/// </summary>
	public void SetLightDirection()
	{
		// The true argument includes inactive children, and w is 0 because the light value is
		// passed as a direction, not a position.
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
		{
			foreach (Material material in renderer.materials)
			{
				material.SetVector(TorrelixShaders.lightDirectionId, new Vector4(LightDirection.x, LightDirection.y, LightDirection.z, 0f));
			}
		}
	}

	#region PetController
	PetController m_PetCtrl = null;

	/// <summary>
	/// ペットコントローラ(訳：自動でセットされません)
	/// </summary>
	public PetController PetCtrl
	{ get{ return m_PetCtrl;} set{ m_PetCtrl = value ;} }

	/// <summary>
	/// ペットの型番(訳：Ver3.3でペットの情報はサーバーには保存しなくなりました。ですが、テストツール上で一時的にもたせたかったから、ここで管理しとります)
	/// <para>ドキュメント上でのペット状態によって、ペット以外がやってしまう状態が出来てしまう可能性があるので</para>
	/// <para>それを防ぐ為に、IsPetTakeOutがあるので利用してください</para>
	/// </summary>
	public int TakePetNo
	{ get{ return m_TakePetNo;} set{ m_TakePetNo = value ;} }

	public void SetPetInfo( int no )
	{
		// A number with no matching pet data is passed on as null, which removes the pet when a
		// controller already exists.
		SetPetInfo( GlobalResources.GLOBAL_RESOURCES.petsData.find(no) );
	}

	public void SetPetInfo( PetsElement ele )
	{
		if( m_PetCtrl != null ) 
		{
			if( ele != null ){
				PetCtrl.Init(this, ele);
			}
			else {
				PetCtrl.Delete();
			}
			
		}else
		{
			// With no controller yet, one is created. If m_PetCtrl is set after that and this is
			// the own PC, the pet is kept across scene loads.
			PetController.Create(this, ele);
			if( isOwnPC && m_PetCtrl != null )
			{
				m_PetCtrl.DontDestroyOnLoad();
			}
		}
	}
	#endregion PetController

	#region ブラックリスト
	// ブラックリスト
	public bool IsBlackList
	{
		get
		{
			// Returns false whenever the global command hides blacklist display or the field
			// setting turns it off, even for a character on the blacklist; IsBlackListResist gives
			// the stored flag itself.
			if( OPCManager.inst.IsBlackListUnDisp ) return false; //外とは無関係に表示させないコマンド

			if( !BlackListManager.isBlackListRegistDispSettingField )
			{
				return false;
			}
			return m_isBlackList;
		}
		set
		{
			// Storing the flag also turns effect rendering off for a blacklisted character and
			// back on once it is removed.
			m_isBlackList = value;
			//ブラックリストから解除されたらモデル表示をオンにする
			// ★:PCで丸ごと判定しないでください
			// PC_ToolでもACTOR呼び出して、ブラックリスト判定しているので
			SetEffectRender( ! value );
		}
	}

	// ブラックリストになっているかどうか(表示されないかどうかの判定ではない、表示されないかの判定は、IsBlackList)
	public bool IsBlackListResist { get { return m_isBlackList; } }

	#endregion ブラックリスト

	#region 影設定
	/// <summary>
	/// 影を初期化する
	/// </summary>
	public void Init()
	{
		// Creates the shadow only once; ChangeShadowObject is used to destroy it and attach a new
		// one.
		if( shadowObj == null ) // effect.cs で読み込むように直しました
		{
			// Object NPCs attach the shadow to their model (avatar) instead of this object.
			shadowObj = EffectManager.SetShadowObject( isObjNPC?avatar : gameObject );
		}
	}

	/// <summary>
	/// 影のオブジェクトを変更する
	/// </summary>
	public void ChangeShadowObject()
	{
		if( shadowObj != null )
		{
			GameObject.Destroy( shadowObj );
		}

		//思考ルーチンで設定しているため　ここで修正いたしました
		shadowObj = EffectManager.SetShadowObject( isObjNPC?avatar : gameObject );
	}

	#endregion 影設定
	//--------------------------------------------
	// 移動関数	
	//--------------------------------------------
	public virtual void SetWalkBaseSpeed( float value )
	{
		// Writes the shared ConstantData value, not a field of this character.
		ConstantData.walkSpeed = value;
	}

	public virtual void SetRunBaseSpeed( float value )
	{
		ConstantData.runSpeed = value;
	}

	protected virtual void Awake() {
		this.gr = GlobalResources.GLOBAL_RESOURCES;
		// The default weapon category is the first entry of the weapon category data, which
		// therefore must not be empty.
		this.equip_weapon_category = this.rightAvatarWeaponType = GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.elements[0].weaponCategoryNo;
		// The braking acceleration is derived so that braking over blowedBreakDist lasts
		// blowedBreakTime, since sqrt(2·d/a) then equals that time; StartBlowed depends on this
		// value.
		this.blowedBreakAccel = 2f * this.blowedBreakDist / (this.blowedBreakTime * this.blowedBreakTime);

		this.isRendering = true;
		this.userRaidUID = 0;
		this.userRaidRewardAutoDelete = false;

		VoiceID = Module.gxm<string>( 2972026595u );
		
		this.skillContoroler = new SkillControler( this );
		attackCollisionManager = new AttackCollisionManager();

		m_isBlackList = false;
		m_condition_manager = new FieldPlayerConditionManager();
		siegeObjectID = 0;

		// Scenes with moving floors get the transform-based implementation and other scenes get
		// the disabled one, so callers can use moveFloor in both cases without checking the scene.
		moveFloor = SceneManager.hasMoveFloor ? ((MoveFloor)new MoveFloorEnable(transform)) : new MoveFloorDisable();
	}

	protected virtual void Start()
	{
		// Setting isCancelStart before Start runs skips the sequential start-up.
		if( !isCancelStart )
		{
			StartSequential_FPC();
		}
	}
}
