/*
 * Positions the character's shadow, runs the water ripple and splash effects, and holds setters
 * for shake, buff values, a queued action input and movement targets. UpdateWaterEffect casts a
 * ray down against the water layer through GetWaterHeight. It also samples movement every 0.1
 * seconds to decide whether the splash shows. The splash fields persist across frames to hold,
 * hide, sink or destroy the splash. Buff setters write the shared buf fields, and the SetBuf
 * overloads then pass buf to the condition manager. The skill input setters queue an
 * ActionInputType and add a matching reserveSkills entry.
 */
using System.Collections; using System.Collections.Generic; using UnityEngine; using System.Threading.Tasks; using System.Linq;

public partial class FieldPlayerController : MonoBehaviour
{
 /// <summary>
 /// Does nothing unless the shadow exists, is active and the character is rendering; it follows the
 /// view model when there is one, else this transform.
 /// </summary>
 protected void UpdateShadowPosition(float inY)
 {
  if (this . shadowObj != null && this . shadowObj . activeSelf && this . isRendering)
  {
   Vector3 pos;
   if (this . viewModelTrans != null)
   {
    pos = this . viewModelTrans . position;
   }else
   {
    pos = this . transform . position;
   }
   // The shadow can go lower than the body but never higher, so it drops to a lower ground height
   // while staying under the model when the ground is above it.
   if (inY < pos . y)
   {
    pos . y = inY;
   }
   this . shadowObj . transform . position = pos;
  }
 }

 /// <summary>
 /// Returns true only when water exists in the scene, the character is rendering and the ray meets
 /// the water layer.
 /// </summary>
 bool GetWaterHeight(ref Vector3 outPos)
 {
  bool ret = false;
  if (SceneManager . hasWater && isRendering)
  {
   Vector3 pos;
   float checkLength;
   if (viewModelTrans == null)
   {
    pos = this . gameObject . transform . position;
    checkLength = fieldPlayer . tall + 0.1f;
    pos . y += fieldPlayer . tall;
   }else
   {
    pos = viewModelTrans . position;
    checkLength = fieldPlayer . tall + 0.1f;
    pos . y += checkLength / 2f;
   }
   RaycastHit h;
   // Without a view model, with tall 1.8 at y 0, the ray starts at 1.8 and reaches down to -0.1;
   // with a view model at y 0 it starts at 0.95 and reaches -0.95.
   ret = Physics . Raycast (pos, new Vector3(0 , - 1, 0), out h, checkLength, 1 << TorrelixLayerMask . inst . WATER);
   Vector3 hpos = h . point;
   // outPos is written whenever the ray is cast, hit or miss, and placed 0.1 above the hit point.
   pos . y = hpos . y + 0.1f;
   outPos = pos;
  }
  return ret;
 }

 /// <summary>
 /// Called with the ground height under the character; the character counts as in water when the
 /// water surface, plus 0.1, is at or above that ground.
 /// </summary>
 protected void UpdateWaterEffect(float groundY)
 {
  bool isInWater = false;
  if (SceneManager . hasWater && isRendering)
  {
   Vector3 pos = waterSplashPrePos;
   if (GetWaterHeight (ref pos))
   {
    isInWater = pos . y >= groundY;
   }
   if (isInWater || waterSplashNeedShowOnFrame)
   {
    if (!isInWater)
    {
     // Out of water the ripple goes back to the last splash position.
     pos = waterSplashPrePos;
    }
    if (waterRippleObj == null)
    {
     waterRippleObj = EffectManager . GetWaterRippleObject ();
     if (waterRippleObj == null)
     {
      return;
     }
     // Parenting makes the ripple move with the character between updates.
     waterRippleObj . transform . parent = this . transform;
    }
    waterRippleObj . transform . position = pos;

    // Movement is sampled at most every 0.1 seconds: the splash shows when squared displacement
    // exceeds dTime squared, so when speed exceeds 1 unit per second. For example, 0.3 units in
    // 0.2 seconds gives 0.09 > 0.04, so the splash shows.
    if (waterSplashViewModelPrePosTime + 0.1f < Time . time)
    {
     float dTime = Time . time - waterSplashViewModelPrePosTime;
     Vector3 moved = waterSplashViewModelPrePos - (viewModelTrans != null ? viewModelTrans . position : this . transform . position);
     float viewModelMove = Mathf . Abs (moved . sqrMagnitude);
     waterSplashNeedShowOnFrame = viewModelMove > 1f * dTime * 1f * dTime;
     waterSplashViewModelPrePosTime = Time . time;
     if (viewModelTrans != null)
     {
      waterSplashViewModelPrePos = viewModelTrans . position;
     }else
     {
      waterSplashViewModelPrePos = this . transform . position;
     }
    }

    if (waterSplashNeedShowOnFrame)
    {
     if (waterSplashObj == null)
     {
      waterSplashObj = EffectManager . GetWaterSplashObject ();
      waterSplashObj . transform . parent = this . transform;
     }
     waterSplashObj . transform . position = pos;
     // The stored position and rotation keep the splash at the same place on later frames, when it
     // is not refreshed.
     waterSplashPrePos = pos;
     waterSplashObj . transform . rotation = this . transform . rotation;
     waterSplashPreRotaion = this . transform . rotation;
     waterSplashHideStartTime = Time . time;
     if (waterSplashHidden)
     {
      CommonUtilBase . RenderChange (waterSplashObj, true);
      waterSplashHidden = false;
     }
    }
    else if (waterSplashObj != null)
    {
     waterSplashObj . transform . position = waterSplashPrePos;
     waterSplashObj . transform . rotation = waterSplashPreRotaion;
     // The splash is hidden only 0.5 seconds after it was last shown.
     if (!waterSplashHidden && !(waterSplashHideStartTime + 0.5f > Time . time))
     {
      CommonUtilBase . RenderChange (waterSplashObj, false);
      waterSplashHidden = true;
     }
    }
   }
  }

  if (!isInWater)
  {
   if (waterRippleObj != null)
   {
    // Unity's overloaded null check treats the destroyed ripple as null, so the next entry into
    // water fetches a new one.
    DestroyImmediate (waterRippleObj);
   }
   if (waterSplashObj != null)
   {
    // After leaving water, the splash stays at its last pose for the rest of its 0.5-second window
    // before being destroyed.
    if (waterSplashHideStartTime + 0.5f > Time . time)
    {
     waterSplashObj . transform . position = waterSplashPrePos;
     waterSplashObj . transform . rotation = waterSplashPreRotaion;
    }else
    {
     DestroyImmediate (waterSplashObj);
    }
   }
  }

  if (!waterSplashHidden && waterSplashObj != null && Time . time < waterSplashHideStartTime + 0.5f)
  {
   float t = (Time . time - waterSplashHideStartTime) / 0.5f;
   Vector3 sinkPos = waterSplashObj . transform . position;
   // The stored pose is set again earlier in each frame, so the sink is measured from it. It grows
   // linearly, for example to 0.25 at 0.25 seconds and towards 0.5 at the end of the window.
   sinkPos . y -= t / 2f;
   waterSplashObj . transform . position = sinkPos;
  }
  // Cleared each frame, so the splash shows again only on a frame where the sampled movement turns
  // it on.
  waterSplashNeedShowOnFrame = false;
 }
 
 public void SetShake(float time, 
 
 float vamp, float vinterval, float hamp, float hinterval) 
 { 
 
 // Game time, the clock FixedUpdate checks the end against.
 shakeEndTime = Time.time + time; 
 
 shakeVerticalAmp = vamp; 
 
 shakeHorizontalAmp = hamp; 
 
 shakeVerticalVal = 0.0f; 
 
 shakeHorizontalVal = 0.0f; 
 
 // Each step is the amplitude divided by the interval in fixed steps; vamp 0.2, vinterval 0.1 and
 // fixedDeltaTime 0.02 give 5 steps of 0.04.
 shakeVerticalDir = vamp / (vinterval / Time.fixedDeltaTime); 
 
 shakeHorizontalDir = hamp / (hinterval / Time.fixedDeltaTime); 
 
 isShaking = true; 
 
 } 
 public virtual void SetCondition(CharConditionPacket packet) { 
 
 m_condition_manager . SetCondition( packet.info , this , overheadPanel ); 
 
 } 
 /// <summary>
 /// Every buff field is replaced from the packet before buf is passed to the condition manager, so
 /// the manager sees the new values.
 /// </summary>
 public virtual void SetBuf(CharBufPacket packet) { 
 
 SetSpeedBuf(this.buf.speed_val, this.buf.speed_restTime); 
 
 SetAttackSpeedBuf(this.buf.attackSpeed_val, this.buf.attackSpeed_restTime); 
 
 SetCastSpeedBuf(this.buf.castSpeed_val, this.buf.castSpeed_restTime); 
 
 SetSpeedBuf(packet.info.speed_val, packet.info.speed_restTime); 
 
 SetAttackSpeedBuf(packet.info.attackSpeed_val, packet.info.attackSpeed_restTime); 
 
 SetCastSpeedBuf(packet.info.castSpeed_val, packet.info.castSpeed_restTime); 
 
 SetCoolSpeedBuf(packet.info.coolSpeed_val, packet.info.coolSpeed_restTime); 
 
 SetHideTime(packet.info.hide_walkRate, packet.info.hide_restTime); 
 
 set_charge_speed_buf( packet.info.chargeSpeed_val , packet.info.chargeSpeed_restTime ); 
 
 set_range_rate_buf( packet.info.rangeRate_val , packet.info.rangeRate_restTime ); 
 
 set_collision_rate_buf( packet.info.collisionRate_val , packet.info.collisionRate_restTime ); 
 
 set_weapon_rate_buf(packet.info.weaponRate_val, packet.info.weaponRate_restTime); 
 
 set_armor_rate_buf(packet.info.armorRate_val, packet.info.armorRate_restTime); 
 
 m_condition_manager . SetBuf( this.buf , this , overheadPanel ); 
 
 } 
 /// <summary>
 /// This smaller packet sets only speed, attack speed, cast speed, weapon, armor and hide; the
 /// cool, charge, range, collision and scale values in buf keep their earlier values.
 /// </summary>
 public virtual void SetBuf( CharBufMinimumPacket packet ) { 
 
 SetSpeedBuf(this.buf.speed_val, this.buf.speed_restTime); 
 
 SetAttackSpeedBuf(this.buf.attackSpeed_val, this.buf.attackSpeed_restTime); 
 
 SetCastSpeedBuf(this.buf.castSpeed_val, this.buf.castSpeed_restTime); 
 
 SetSpeedBuf(packet.info.speed_val, packet.info.speed_restTime); 
 
 SetAttackSpeedBuf(packet.info.attackSpeed_val, packet.info.attackSpeed_restTime); 
 
 SetCastSpeedBuf(packet.info.castSpeed_val, packet.info.castSpeed_restTime); 
 
 set_weapon_rate_buf(packet.info.weaponRate_val, packet.info.weaponRate_restTime); 
 
 set_armor_rate_buf(packet.info.armorRate_val, packet.info.armorRate_restTime); 
 
 m_condition_manager . SetBuf( this.buf , this , overheadPanel ); 
 
 // Hide values are written after the condition manager call, so that call sees the previous hide
 // values.
 SetHideTime(packet.info.hide_walkRate, packet.info.hide_restTime); 
 
 } 
 
 // スピードバフ設定 
 
 public void SetSpeedBuf(float val, float time) 
 { 
 
 this.buf.speed_val = val; 
 
 this.buf.speed_restTime = time; 
 
 } 
 
 // 攻撃速度バフ設定 
 
 public void SetAttackSpeedBuf(float val, float time) 
 { 
 
 this.buf.attackSpeed_val = val; 
 
 this.buf.attackSpeed_restTime = time; 
 
 } 
 
 // 詠唱速度バフ設定 
 
 public void SetCastSpeedBuf(float val, float time) 
 { 
 
 this.buf.castSpeed_val = val; 
 
 this.buf.castSpeed_restTime = time; 
 
 } 
 
 // 再使用速度バフ設定 
 
 public void SetCoolSpeedBuf(float val, float time) 
 { 
 
 this.buf.coolSpeed_val = val; 
 
 this.buf.coolSpeed_restTime = time; 
 
 } 
 
 // 隠蔽時のプレイヤー移動速度 
 
 public void SetHideTime(float walkRate, float time) 
 { 
 
 this.buf.hide_restTime = time; 
 
 this.buf.hide_walkRate = walkRate; 
 
 } 
 
 private void set_charge_speed_buf( float _v , float _t ) { 
 
 this . buf . chargeSpeed_val = _v; 
 
 this . buf . chargeSpeed_restTime = _t; 
 
 } 
 
 private void set_range_rate_buf( float _v , float _t ) { 
 
 this . buf . rangeRate_val = _v; 
 
 this . buf . rangeRate_restTime = _t; 
 
 } 
 
 private void set_collision_rate_buf( float _v , float _t ) { 
 
 this . buf . collisionRate_val = _v; 
 
 this . buf . collisionRate_restTime = _t; 
 
 } 
 
 // 武器性能バフ設定 
 
 private void set_weapon_rate_buf( float _v , float _t ) { 
 
 this . buf . weaponRate_val = _v; 
 
 this . buf . weaponRate_restTime = _t; 
 
 } 
 
 // 防具性能バフ設定 
 
 private void set_armor_rate_buf( float _v , float _t ) { 
 
 this . buf . armorRate_val = _v; 
 
 this . buf . armorRate_restTime = _t; 
 
 } 
 
 // スケールバフ設定 
 
 public void SetScalseBuf(float val , float time) { 
 
 // Neither SetBuf overload writes the scale values, so they change only through this setter.
 this . buf . scale_val = val; 
 
 this . buf . scale_restTime = time; 
 
 } 
 
 // 後処理 
 
 public void Release() 
 { 
 
 // Each debug object is detached before Destroy, and the array is then cleared, so a second call
 // finds it null and does nothing.
 if( debugWorkHitTgtObj != null ) 
 { 
 
 for(int i = 0; i < debugWorkHitTgtObj.Length; ++i) 
 { 
 
 if(debugWorkHitTgtObj[i] != null) 
 { 
 
 debugWorkHitTgtObj[i].transform.parent = null; 
 
 Destroy(debugWorkHitTgtObj[i]); 
 
 debugWorkHitTgtObj[i] = null; 
 
 } 
 
 } 
 
 debugWorkHitTgtObj = null; 
 
 } 
 
 } 
 // 行動入力キューに積む 
 
 void EnqueueInputType(ActionInputType inType) 
 { 
 
 // inputTypeQueue is a fixed-size FIFO with inputTypeQueueCnt filled slots from index 0.
 if(inputTypeQueueCnt < inputTypeQueue.Length) 
 { 
 
 inputTypeQueue[inputTypeQueueCnt] = inType; 
 
 inputTypeQueueCnt++; 
 
 }else 
 { 
 
 // When the queue is full the oldest entry is dropped: with room for 3, [A,B,C] plus D becomes
 // [B,C,D], and the count stays 3.
 System.Array.Copy(inputTypeQueue, 1, inputTypeQueue, 0, inputTypeQueue.Length - 1); 
 
 inputTypeQueue[inputTypeQueueCnt - 1] = inType; 
 
 } 
 
 } 
 // 行動入力キューから取り出す 
 
 ActionInputType DequeueInputType() { 
 
 ActionInputType outType = ActionInputType.NoInput; 
 
 // An empty queue yields NoInput. Otherwise the front entry is returned and every slot moves left
 // by one, leaving a stale copy past the count that later enqueues overwrite.
 if(inputTypeQueueCnt > 0) 
 { 
 
 outType = inputTypeQueue[0]; 
 
 System.Array.Copy(inputTypeQueue, 1, inputTypeQueue, 0, inputTypeQueue.Length - 1); 
 
 inputTypeQueueCnt--; 
 
 } 
 return outType; 
 } 
 // 行動入力キューから（取り出さずに）さきっちょを見る 
 ActionInputType PeekInputType() { return 0<inputTypeQueueCnt ? inputTypeQueue[0] : ActionInputType.NoInput; } 
 
 // 初期位置セット 
 
 public void SetMoveTo(Vector3 mpos, Vector3 mrot) 
 { 
 
 // The first placement always snaps, because before it there is no position to move from; later
 // calls only store the target and clear moveToPosFinished.
 if(isInitializedPos == false) 
 { 
 
 this.SetMoveImmediate(mpos, mrot); 
 
 return; 
 
 } 
 
 moveToPosFinished = false; 
 
 moveToPos = mpos; 
 
 moveEndRot = mrot; 
 
 } 
 
 // 初期位置セット 
 
 public void SetMoveImmediate(Vector3 mpos, Vector3 mrot) 
 { 
 
 // The position is adjusted to the ground with the GROUND_ADJUST_Y offset before use.
 mpos = CommonUtilBase.GetFieldPositionAdjustGround(mpos, GameConstants.GROUND_ADJUST_Y); 
 
 this.transform.position = mpos; 
 
 this.transform.rotation = Quaternion.Euler(mrot); 
 
 moveToPosFinished = true; 
 
 isInitializedPos = true; 
 
 } 
 
 // 座標位置セット（強制的に位置を設定するので、サーバと整合性がなくなるような場面だけここ） 
 
 public virtual void SetPositionImmediate(Vector3 mpos, Vector3 mrot) 
 { 
 
 SetMoveImmediate( mpos, mrot ); 
 
 // SetMoveImmediate leaves moveEndRot alone, so it is set here to the new rotation instead of
 // keeping an earlier target's rotation.
 this . moveEndRot = mrot; 
 
 } 
 // ジャンプ 
 
 public void SetJumpFrom(Vector3 position, float inDirX, float inDirZ) { jumpFromPos = position; jumpDirectionX = inDirX; jumpDirectionZ = inDirZ; EnqueueInputType(ActionInputType.JumpFrom); } 
 // 回避 
 
 public void SetRollingFrom(Vector3 position, Vector3 rotation) { rollingFromPos = position; rollingRotation = rotation; EnqueueInputType(ActionInputType.Rolling); } 
 // ステップ移動スキル 
 
 public void SetAdjustMove(Vector3 position, Vector3 target , int skillID , bool tgtPosSelected) { adjustMoveStartPos = position; adjustMoveTargetPos = target; EnqueueInputType(ActionInputType.AdjustMove); reserveSkills .Add( new ReserveSkillInfo( position , target , skillID , ActionInputType.AdjustMove , null , tgtPosSelected ) ); } 
 
 // ターゲットスキル用のセット関数 
 
 public void SetCastSpell(Vector3 position, Vector3 target, int skillID , bool tgtPosSelected) 
 { 
 
 // The queued CastSpell and the reserveSkills entry are added together, so each queued skill input
 // has its own record of position, target and skill ID.
 EnqueueInputType(ActionInputType.CastSpell); 
 
 reserveSkills.Add(new ReserveSkillInfo 
 (position, 
 
 target, 
 
 skillID, 
 
 ActionInputType.CastSpell, 
 
 null, 
 
 tgtPosSelected)); 
 
 } 
 
 // 広域スキル用のセット関数 
 
 public void SetInvokeSkill(Vector3 position, 
 
 Vector3 target, 
 
 int skillID, 
 
 SkillAdjustStatus? skill_adjust, 
 
 bool tgtPosSelected, 
 
 Vector3 CameraDirection) 
 { 
 
 EnqueueInputType(ActionInputType.InvokeSkill); 
 
 // Unlike the targeted cast, this entry also carries the optional skill adjustment and the camera
 // direction.
 reserveSkills.Add(new ReserveSkillInfo 
 (position, 
 
 target, 
 
 skillID, 
 
 ActionInputType.InvokeSkill, 
 
 skill_adjust, 
 
 tgtPosSelected, 
 
 CameraDirection)); 
 
 } 
 
 }
