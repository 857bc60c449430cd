using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One attack hit volume. Create builds and places it, Update advances it once per frame, and
/// GetHitList or checkHitTest query it while its judgement window is open. Dispose tears down its
/// display effect and its optional debug hit-area object.
/// </summary>
public class AttackCollisionInstance
{
    private AttackCollisionGroupElement atkColGroup; 
	public AttackCollisionElement atkCol; 
    private EffectElement dispEff; 
    public EffectElement hitEff;
    /// <summary>
    /// Owner team and seat are passed to GetTargets, used to look up the owner for the blacklist
    /// check and compared with the local seat when the sound is queued.
    /// </summary>
    private GameConstants.TeamType owner_teamType;
    private SeatNo owner_seatId;
    private FieldPlayer owner_opt;
    private FieldPlayer targetPlayer;
    public Vector3 position;
    public Vector3 angles; 
	private Vector3 moveDirection; 
    /// <summary>
    /// Absolute times on the Time.time clock; existEndTime is the later of dispEndTime and
    /// judgeEndTime, and Update disposes the instance after it.
    /// </summary>
    private float startTime, existEndTime;
    private float dispStartTime, dispEndTime;
    private float judgeStartTime, judgeEndTime;
    /// <summary>
    /// True while the judgement window is open; GetHitList returns an empty list whenever this is
    /// false.
    /// </summary>
    private bool existJudge;
    private EffectController effObj;
    /// <summary>
    /// Counts the Update passes that got past the lifetime check; because that check needs a count
    /// above zero, the first Update never disposes, even if every end time has already passed.
    /// </summary>
    private int updatedCount;
    /// <summary>
    /// Multiplier on shape_radius: the owner's collisionRate (1 without an owner) plus any skill
    /// adjustment.
    /// </summary>
    private float adjustColShape;
    /// <summary>
    /// Multiplier applied to the display and judgement durations but not to their start offsets.
    /// </summary>
    private float adjustSkillTime;
	/// <summary>
	/// Divides every time offset and multiplies per-frame movement; at 2, delays are halved and
	/// each frame moves twice as far.
	/// </summary>
	private float currentSpeed;
    private bool isDestroyed;
    private GameObject hitObj;

    public AttackCollisionInstance()
    {
    }

    public bool IsDestroyed
    {
        get { return this.isDestroyed; }
    }

    public float AdjustColShape
    {
        get { return this.adjustColShape; }
    }

	/// <summary>
	/// Resolves effect data, computes the timing window, spawns the display effect, adds a camera
	/// attachment when the owner is the local player, places the volume through InitPos and queues
	/// its sound. The ref parameters are only read.
	/// </summary>
	public static AttackCollisionInstance Create
        ( AttackCollisionGroupElement grpEle
		, AttackCollisionElement colEle
		, float invokeStartTime
		, ref GameConstants.TeamType owner_teamType
		, ref SeatNo owner_seatId
        , FieldPlayer owner_opt
		, FieldPlayer tgtPl
		, ref Vector3 tgtPos
		, ref bool isPosTgt
		, ref Vector3 startOwnPos
		, ref Vector3 startOwnAngles
		, ref Vector3 startTgtPos
		, ref float currentSpeed
		, ref SkillAdjustStatus? skill_adjust
		, ref Vector3 startDirection
	)
    {
        AttackCollisionInstance instance = new AttackCollisionInstance();

        instance.atkColGroup = grpEle;
        instance.atkCol = colEle;
        instance.currentSpeed = currentSpeed;

        // The looked-up effect element is cached on the shared collision element, so later
        // instances built from it skip the find.
        if (string.IsNullOrEmpty(colEle.display_effect_id) == false && colEle.dispEffectElement == null)
        {
            colEle.dispEffectElement = GlobalResources.GLOBAL_RESOURCES.effectData.find(colEle.display_effect_id);
        }
        instance.dispEff = colEle.dispEffectElement;

        if (string.IsNullOrEmpty(colEle.damage_effect_id) == false && colEle.hitEffectElement == null)
        {
            colEle.hitEffectElement = GlobalResources.GLOBAL_RESOURCES.effectData.find(colEle.damage_effect_id);
        }
        instance.hitEff = colEle.hitEffectElement;

        instance.owner_teamType = owner_teamType;
        instance.owner_seatId = owner_seatId;
        instance.owner_opt = owner_opt;
        instance.targetPlayer = tgtPl;

        if (owner_opt != null)
        {
            instance.adjustColShape = owner_opt.FieldPlayerCtrl.collisionRate;
        }
        else
        {
            instance.adjustColShape = 1f;
        }

        if (owner_opt != null)
        {
            instance.adjustSkillTime = owner_opt.FieldPlayerCtrl.rangeRate;
        }
        else
        {
            instance.adjustSkillTime = 1f;
        }

        //  スキル演出用補正値が存在する
        if (skill_adjust != null)
        {
            instance.adjustColShape += skill_adjust.Value.collisionRate;
            instance.adjustSkillTime += skill_adjust.Value.rangeRate;
        }

        instance.startTime = invokeStartTime;

        // Worked example: startTime 10, display start 0.4, speed 2 gives dispStartTime 10.2; an
        // exist time of 1.0 with adjustSkillTime 1.5 gives dispEndTime 10.2 + 0.5 * 1.5 = 10.95.
        instance.dispStartTime = instance.startTime + colEle.display_effect_start_time / currentSpeed;
        instance.dispEndTime = instance.dispStartTime + colEle.display_effect_exist_time / currentSpeed * instance.adjustSkillTime;

        instance.judgeStartTime = instance.startTime + colEle.judgement_start_time / currentSpeed;
        instance.judgeEndTime = instance.judgeStartTime + colEle.judgement_exist_time / currentSpeed * instance.adjustSkillTime;

        // The instance lives until both the display and the judgement have ended, whichever is
        // later.
        instance.existEndTime = Mathf.Max(instance.dispEndTime, instance.judgeEndTime);

        // エフェクト
        AvatarUtilBase.GraphicsQualityType graphicsQualityType = AvatarUtilBase.GraphicsQualityType.low;

        // プレイヤーの画質設定を取得
        if (owner_opt != null)
        {
            graphicsQualityType = SceneManager.inst.GetEffectQualityType(owner_opt.playerNo);
        }
        // プレイヤー情報が取得できない場合は、ビジターを取得
        else
        {
            // Without an owner, the effect quality comes from the network main player instead.
            graphicsQualityType = SceneManager.inst.GetEffectQualityType(NetManager.inst.mainPlayer.playerNo);
        }

        Vector3 pos = Vector3.zero;
        Quaternion quaternion = Quaternion.identity;
        // effectTime uses raw data values, while skillTime is the already speed-scaled delay
        // before display starts.
        float effectTime = colEle.display_effect_exist_time - colEle.display_effect_start_time;
        float skillTime = instance.dispStartTime - instance.startTime;
        // The effect is spawned at the origin with no rotation; InitPos moves it to its real pose,
        // which is why InitPos runs only after effObj is set.
        instance.effObj = EffectManager.GetEffectObject(instance.dispEff, ref pos, ref quaternion, effectTime, skillTime, currentSpeed, null, graphicsQualityType);

        if (instance.effObj != null && instance.atkCol.dead_end_effect)
        {
            instance.effObj.SetTargetController(owner_opt.FieldPlayerCtrl);
        }

        // The camera attachment is built only when the owner's controller is the local
        // PlayerController and an effect was actually spawned.
        if (owner_opt != null && owner_opt.FieldPlayerCtrl == PlayerController.inst && instance.dispEff != null && instance.effObj != null)
        {
            CameraEffectAttach cameraEffectattach = instance.effObj.gameObject.AddComponent<CameraEffectAttach>();
            float distanceMin = GlobalResources.GLOBAL_RESOURCES.constData.GetValue<float>("Effect.MiddleMin");
            float distanceMax = GlobalResources.GLOBAL_RESOURCES.constData.GetValue<float>("Effect.MiddleMax");
            // This child is found by the name "CameraAttachChild" in Update and detached before
            // the effect is destroyed.
            GameObject obj = new GameObject("CameraAttachChild");
            obj.transform.SetParent(instance.effObj.transform, false);
            Transform effectTransform = obj.transform;
            // Looksオフセット
            effectTransform.position = effectTransform.position + instance.dispEff.GetLooksPosition();
            // カメラの追従ターゲットに座標を追加した空オブジェクトを設定する
            cameraEffectattach.target = obj.transform;
            // CameraEffectAttachに値を入れる
            cameraEffectattach.fixedDistanceMin = distanceMin;
            cameraEffectattach.fixedDistanceMax = distanceMax;
            // fixedDistance is set to half the span between the configured min and max.
            cameraEffectattach.fixedDistance = (distanceMax - distanceMin) / 2f;
            cameraEffectattach.fixedRotateXMin = GlobalResources.GLOBAL_RESOURCES.constData.GetValue<float>("Effect.RotateXMin");
            cameraEffectattach.fixedRotateXMax = GlobalResources.GLOBAL_RESOURCES.constData.GetValue<float>("Effect.RotateXMax");

            // カメラの目線が頭
            if (instance.dispEff.camera_look_type == 0 )
            {
                instance.effObj.SetTargetController(owner_opt.FieldPlayerCtrl);
            }
        }

        instance.InitPos(ref isPosTgt, ref tgtPos, ref startOwnPos, ref startOwnAngles, ref startTgtPos, ref startDirection);

        if (string.IsNullOrEmpty(colEle.display_sound_id) == false && PlayerController.inst != null)
        {
            // The sound is delayed by the speed-scaled start time; the last argument is true when
            // the local player's seat is the owner's seat.
            SceneManager.soundManager.AddSound(colEle.display_sound_id, instance.position, colEle.display_sound_start_time / currentSpeed, (PlayerController.inst.seatId == owner_seatId));
        }

        return instance;
    }

    /// <summary>
    /// Chooses an origin and a facing, rotates the group offset by that facing, and writes
    /// position, angles and moveDirection, then syncs the effect to them.
    /// </summary>
    private void InitPos(ref bool isPosTarget, ref Vector3 tgtLandPos, 
        ref Vector3 startOwnPos, ref Vector3 startOwnAngles, ref Vector3 startTgtPos, ref Vector3 startDirection)
    {
        Vector3 ownerPos = Vector3.zero;
        Vector3 ownerAngs = Vector3.zero;

        // 発生座標
        if (atkColGroup.base_position == 2)
        {
            if (isPosTarget)
            {
                ownerPos = tgtLandPos;
            }
            else
            {
                ownerPos = startTgtPos;
            }
        }
        else if (atkColGroup.base_position == 4)
        {
            ownerPos = startTgtPos;
        }
        else
        {
            ownerPos = startOwnPos;
        }

        // 発生向き(指定方向)
        if (atkColGroup.IsSpecifiedDirectionByUser)
        {
            ownerAngs = startDirection;
        }
        else
        {
            ownerAngs = startOwnAngles;
        }

        // Unless direction_type is 3, the volume faces from the owner's start position toward the
        // landing point, when direction_type or occur_type is 2 and a position target is in use.
        if (atkColGroup.direction_type != 3)
        {
            if ((atkColGroup.direction_type == 2 || atkCol.occur_type == 2) && isPosTarget)
            {
                Quaternion qua = Quaternion.LookRotation(tgtLandPos - startOwnPos);
                ownerAngs = qua.eulerAngles;
            }
        }

        // When the group offset points ahead (position_type 1 with z not negative, or
        // position_type 2 with x or y within 90), a landing point more than 90 degrees from the
        // owner's forward reverts the facing to the owner's start angles.
        if (atkColGroup.IsSpecifiedDirectionByUser == false)
        {
            bool checkFront = false;

            if (atkColGroup.position_type == 1)
            {
                checkFront = (atkColGroup.position_z < 0f) == false;
            }
            else if (atkColGroup.position_type == 2)
            {
                checkFront = Mathf.Abs(atkColGroup.position_x) <= 90f || Mathf.Abs(atkColGroup.position_y) <= 90f;
            }

            if (checkFront)
            {
                Vector3 fwd = ( Quaternion.Euler(startOwnAngles) * Vector3.forward );
                Vector3 dir = ( tgtLandPos - startOwnPos );

                // Vector3.Angle returns 0 to 180, so the later absolute value leaves it unchanged.
                float angle = Vector3.Angle( fwd, dir.normalized );

                if (Mathf.Abs(angle) > 90f)
                {
                    //　背後にいる
                    ownerAngs = startOwnAngles;
                }
            }
        }

        angles = atkColGroup.getAngle() + ownerAngs;

        Vector3 ofs = atkColGroup.getPosition();

        Matrix4x4 ownerRot = Matrix4x4.identity;
        // The matrix is rotation only, so the offset is turned but not moved or scaled; with a yaw
        // of 90, an offset of (0,0,2) becomes roughly (2,0,0).
        ownerRot.SetTRS(Vector3.zero, Quaternion.Euler(ownerAngs), new Vector3(1f, 1f, 1f));

        ofs = ownerRot.MultiplyVector(ofs);

        position = ownerPos + ofs;

        // base_position 5 places the volume at the raw group position and angle in world space,
        // ignoring the owner entirely.
        if (atkColGroup.base_position == 5)
        {
            position = new Vector3(atkColGroup.position_x, atkColGroup.position_y, atkColGroup.position_z);
            angles = atkColGroup.getAngle();
        }

        // 移動方向
        moveDirection = CommonUtilBase.EulerAnglesToDirection(angles) * atkColGroup.move_speed;

        if (effObj != null)
        {
            effObj.transform.position = position;
            effObj.transform.rotation = Quaternion.Euler(angles);
        }
    }

    /// <summary>
    /// Builds an optional debug drawer sized with adjustColShape; it starts hidden, and Update
    /// shows it when judgement starts.
    /// </summary>
    public void CreateVisualizationHitTest(AttackTest attackTest)
    {
		if( attackTest != null )
		{
			this.hitObj = attackTest.createHitAreaDrawer(this.atkCol, this.adjustColShape);
	        CommonUtilBase.SetActiveRecursively(this.hitObj, false);

			Vector3 localAngs = this.atkCol.getAngle() + this.position;
            hitObj.transform.localRotation = Quaternion.Euler(localAngs);

            // This world rotation replaces the local rotation set just above, and the position is
            // added to the drawer's existing position.
            hitObj.transform.rotation = Quaternion.Euler(this.angles);
            hitObj.transform.position += this.position;
		}
    }

    /// <summary>
    /// Per-frame order: lifetime check, movement, effect sync, hit-object sync, then the judgement
    /// window toggle.
    /// </summary>
    public void Update()
    {
        bool isDead = false;
        bool updateRotation = false;

        // For occur_type 1, the volume ends early once the owner's IsAppersSkill is false; without
        // an owner it never ends early.
        if (this.atkCol.occur_type == 1)
        {
            if (owner_opt != null)
            {
                isDead = !owner_opt.IsAppersSkill();
            }
            else
            {
                isDead = false;
            }
        }

        if (updatedCount > 0 && (Time.time > existEndTime || isDead))
        {
            Dispose();

            // On the final pass existJudge is forced true, so a GetHitList call after disposal
            // still tests hits at the last position.
            if (existJudge == false)
            {
                existJudge = true;

                if (hitObj != null)
                {
                    CommonUtilBase.SetActiveRecursively(hitObj, true);
                }
            }
            return;
        }

        updatedCount += 1;
        updateRotation = false;

        // move_type 2 moves in a straight line, 3 homes on the target, 4 follows the owner's
        // transform, 5 follows a bone, and any other value stays still.
        switch (atkColGroup.move_type)
        {
            case 2:
                position += (moveDirection * Time.deltaTime * currentSpeed);

                break;

            case 3:
                // Homing re-aims at the target's center every frame at move_speed; with no target,
                // the volume neither moves nor turns.
                if (targetPlayer != null)
                {
                    moveDirection = targetPlayer.GetCenter() - position;
                    moveDirection.Normalize();

                    moveDirection *= atkColGroup.move_speed;
                    Quaternion qua = Quaternion.LookRotation(moveDirection);
                    angles = qua.eulerAngles + atkColGroup.getAngle();
                    updateRotation = true;

                    position += (moveDirection * Time.deltaTime * currentSpeed);
                }

                break;

            case 4:
                if (owner_opt != null)
                {
                    updateRotation = true;
                    Vector3 ofs = atkColGroup.getPosition();

                    Matrix4x4 ownerRot = Matrix4x4.identity;
                    ownerRot.SetTRS(Vector3.zero, owner_opt.transform.rotation, new Vector3(1f, 1f, 1f));

                    position = owner_opt.transform.position + ownerRot.MultiplyVector(ofs);

                    angles = owner_opt.transform.rotation.eulerAngles + atkColGroup.getAngle();
                }

                break;

            case 5:
                if (owner_opt != null)
                {
                    // The bone is chosen by move_type_opt, and both rotation and offset follow
                    // that bone's transform.
                    Transform tmpT = owner_opt.FieldPlayerCtrl.getBone(atkColGroup.move_type_opt);
                    angles = tmpT.eulerAngles + atkColGroup.getAngle();
                    updateRotation = true;

                    Vector3 ofs = atkColGroup.getPosition();

                    Matrix4x4 ownerRot = Matrix4x4.identity;
                    ownerRot.SetTRS(Vector3.zero, tmpT.rotation, new Vector3(1f, 1f, 1f));

                    position = tmpT.position + ownerRot.MultiplyVector(ofs);
                }

                break;
        }

        if (effObj != null)
        {
            // Show is called on every frame from dispStartTime onward, not only once.
            if (Time.time >= this.dispStartTime)
            {
                effObj.Show();
            }

            // 演出終了
            if (Time.time >= dispEndTime)
            {
                // 親を外して削除
                Transform attachChild = effObj.transform.Find("CameraAttachChild");
                if (attachChild != null)
                {
                    attachChild.parent = null;
                }

                UnityEngine.Object.Destroy(effObj.gameObject);
                effObj = null;
            }
            else
            {
                effObj.transform.position = position;

                // Rotation is pushed to the effect only for move types that recompute angles;
                // other types keep the pose from InitPos.
                if (updateRotation)
                {
                    effObj.transform.rotation = Quaternion.Euler(angles);
                }
            }
        }

        if (hitObj != null)
        {
            hitObj.transform.position = position;

            if (updateRotation)
            {
                hitObj.transform.rotation = Quaternion.Euler(angles);
            }
        }

        // 判定時間
        if (judgeStartTime <= Time.time && Time.time < judgeEndTime)
        {
            if (existJudge == false)
            {
                existJudge = true;

                if (hitObj != null)
                {
                    CommonUtilBase.SetActiveRecursively(hitObj, true);
                }
            }
        }
        else if (existJudge == true)
        {
            existJudge = false;

            if (hitObj != null)
            {
                UnityEngine.Object.Destroy(hitObj);
                hitObj = null;
            }
        }
    }

    /// <summary>
    /// Gathers the candidates for the hit target type and runs checkHitTest on each live one,
    /// returning nothing while the judgement window is closed.
    /// </summary>
    public List<AttackHitResult> GetHitList(FieldPlayerManager fldPlManager)
    {
        List<AttackHitResult> ret = new List<AttackHitResult>();

        if (existJudge == false)
        {
            return ret;
        }

        List<FieldPlayerController> playerList = fldPlManager.GetTargets(atkCol.hit_target, owner_teamType, owner_seatId);

        for (int i = 0; i < playerList.Count; ++i)
        {
            FieldPlayerController tmp = playerList[i];

            if (tmp == null)
            {
                continue;
            }

            if (tmp.IsDead == true)
            {
                continue;
            }

            FieldPlayer fldPl = tmp.fieldPlayer;
            // The owner lookup does not depend on the loop variable; if the owner is blacklisted,
            // every candidate is skipped.
            FieldPlayerController owner = fldPlManager.GetFieldPlayerBySeatId(owner_seatId);

            if (owner != null && owner.IsBlackList == true)
            {
                continue;
            }

            if (fldPl.playerType == GameConstants.PlayerType.NPC && fldPl.teamType == owner_teamType)
            {
                continue;
            }

            // While a TowerAttackController instance exists, or when damage_special_type is 9,
            // every candidate is skipped, so the list comes back empty.
            if (TowerAttackController.m_inst != null)
            {
                continue;
            }

            if (atkCol.damage_special_type == 9)
            {
                continue;
            }

            Vector3 hitPos;
            int partsID  = -1;
            if (this.checkHitTest(tmp, out hitPos, out partsID) == true )
            {
                // damageRate is the distance to the hit area divided by the scaled radius, capped
                // at 1; with radius 2, rate 1.5 and distance 1.5, it is 1.5 / 3 = 0.5.
                ret.Add(new AttackHitResult(fldPl.FieldPlayerCtrl, hitPos, Math.Min(1f, Vector3.Distance(this.position, hitPos) / (this.atkCol.shape_radius * this.adjustColShape)), partsID));
            }
        }
        return ret;
    }

    /// <summary>
    /// Convenience overload that discards the hit position and part ID.
    /// </summary>
    public bool checkHitTest(FieldPlayerController player)
    {
        Vector3 hitPos = Vector3.zero;
        int partsID = 0;
        return this.checkHitTest(player, out hitPos, out partsID);
    }

    /** 当っているかを判定する */
    public bool checkHitTest(FieldPlayerController player, out Vector3 hitPos, out int partsID)
    {
        hitPos = Vector3.zero;
        partsID = -1;

        // 当たった距離
        float centerLength = 10000f;

        // 当たった回数
        int centerCount = 0;

        // 当たったインデックス(番号)
        int centerIndex = -1;

        int shapeType = this.atkCol.shape_type;
        //--------------------------------------------------
        //	球系(球か正方形)判定
        //--------------------------------------------------
        if (shapeType == AttackCollisionElement.SHAPE_TYPE_SPHERE || shapeType == AttackCollisionElement.SHAPE_TYPE_BOX)
        {
            // Box shares the sphere test and uses only the scaled radius.
            float mystRadius = this.atkCol.shape_radius * this.adjustColShape;

            for (int i = 0; i < player.damage_areaS.Length; ++i)
            {
                Vector3 diff = position - player.damage_areaS[i].Center;
                float sqrPower = diff.sqrMagnitude;
                // The comparison is >=, so on equal distances the later area wins.
                if (centerLength >= sqrPower)
                {
                    if (CommonUtilBase.HitTestSphereSphere
                            (ref position, ref mystRadius,
                             ref player.damage_areaS[i].Center, ref player.damage_areaS[i].Radius, ref sqrPower) == true)
                    {
                        centerCount++;
                        centerLength = sqrPower;
                        centerIndex = i;
                    }
                }
            }

            if (centerCount > 0)
            {
                hitPos = player.damage_areaS[centerIndex].Center;
                partsID = player.damage_areaS[centerIndex].PartsID;
                return true;
            }

            return false;
        }
        //--------------------------------------------------
        //	円柱系(円柱判定)
        //--------------------------------------------------
        else if (shapeType == AttackCollisionElement.SHAPE_TYPE_CYLINDER)
        {
            // The capsule runs from position along the rotated forward axis for shape_length; the
            // radius is scaled by adjustColShape but the length is not.
            Vector3 shateP0, shapeP1, shapeDir;
            Matrix4x4 transMatrix = Matrix4x4.identity;
            shateP0 = position;

            shapeDir = new Vector3(0f, 0f, 1f);
            transMatrix = Matrix4x4.identity;
            transMatrix.SetTRS(Vector3.zero, Quaternion.Euler(angles), new Vector3(1f, 1f, 1f));
            shapeDir = transMatrix.MultiplyVector(shapeDir);
            shapeDir.Normalize();

            shapeDir = shapeDir * atkCol.shape_length;

            shapeP1 = shateP0 + shapeDir;

            float mystRadius = this.atkCol.shape_radius * adjustColShape;

            for (int i = 0; i < player.damage_areaS.Length; ++i)
            {
                if (CommonUtilBase.HitTestCapsuleSphere
                        ( ref player.damage_areaS[i].Center, ref player.damage_areaS[i].Radius,
                          ref shateP0, ref shapeP1, ref mystRadius) == true)
                {
                    hitPos = player.damage_areaS[i].Center;
                    partsID = player.damage_areaS[i].PartsID;
                    return true;
                }
            }

            return false;
        }
        //--------------------------------------------------
        //	球/扇型判定
        //--------------------------------------------------
        else if (shapeType == AttackCollisionElement.SHAPE_TYPE_SPHERE_OR_FAN)
        {
            Vector3 tmpCenter = position;
            Vector3 tmpDir, direction;
            float tmpAngle;
            float tmpLength;

            tmpDir = new Vector3(0f, 0f, 1f);
            Matrix4x4 transMatrix = Matrix4x4.identity;
            transMatrix.SetTRS(Vector3.zero, Quaternion.Euler(angles), new Vector3(1f, 1f, 1f));
            tmpDir = transMatrix.MultiplyVector(tmpDir);
            tmpDir.Normalize();

            // Multiplying by pi/180 turns the degree angle into radians; angle and length come
            // straight from data, without adjustColShape.
            tmpAngle = atkCol.shape_center_angle * 0.0174532925f;
            tmpLength = atkCol.shape_length;

            for (int j = 0; j < player.damage_areaS.Length; ++j)
            {
                Vector3 diff = position - player.damage_areaS[j].Center;
                float sqrPower = diff.sqrMagnitude;
                if (centerLength >= sqrPower)
                {
                    // The apex is copied into a local before being passed by ref, so tmpCenter
                    // stays unchanged; the hitPos written by the cone test is replaced below with
                    // the chosen area's center.
                    direction = tmpCenter;
                    if (CommonUtilBase.HitTestConeSphere
                            (ref player.damage_areaS[j].Center, ref player.damage_areaS[j].Radius,
                             ref direction, ref tmpDir, ref tmpAngle, ref tmpLength, ref hitPos) == true)
                    {
                        centerCount++;
                        centerLength = sqrPower;
                        centerIndex = j;
                    }
                }
            }

            if (centerCount > 0)
            {
                hitPos = player.damage_areaS[centerIndex].Center;
                partsID = player.damage_areaS[centerIndex].PartsID;
                return true;
            }

            return false;
        }

        return false;

    }

    /// <summary>
    /// Runs once, guarded by isDestroyed. It unparents the "Point" child so it survives the
    /// effect's destruction, then destroys the effect and the hit object.
    /// </summary>
    public void Dispose()
    {
        if (isDestroyed == true)
        {
            return;
        }

        if (effObj != null)
        {
            Transform hitT = effObj.transform.Find("Point");
            if (hitT != null)
            {
                hitT.parent = null;
            }

			GameObject.Destroy( effObj.gameObject );
        }
        if (hitObj != null)
        {
			GameObject.Destroy( hitObj );
        }

		this.isDestroyed = true;
    }

    /// <summary>
    /// One hit from GetHitList: the struck controller, the center of the damage area that was hit,
    /// and the part it belongs to.
    /// </summary>
    public struct AttackHitResult
    {
        public FieldPlayerController player;
        public Vector3 hitPos;
        /// <summary>
        /// From 0 at the volume's center up to 1 at or beyond the scaled radius.
        /// </summary>
        public float damageRate;
        // どのモデルのパーツに攻撃があたったかを判定する
        public int partsID;

        public AttackHitResult(FieldPlayerController player, Vector3 hitPos, float damageRate, int partsID)
        {
            this.player = player;
            this.hitPos = hitPos;
            this.damageRate = damageRate;
            this.partsID = partsID;
        }
    }
}
