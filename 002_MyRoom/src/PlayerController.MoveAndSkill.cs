/*
 * Resolves the local player's movement against nearby blockers, sends position updates and starts
 * skills. AdjustVelocity takes the base velocity and pushes the predicted position out of
 * overlapping cylinders: those of same-team objects in the mob manager, and those of other-team
 * players in the OPC manager. SendPosToNetwork records the last sent position and time, and
 * DoIdling reads both to decide when to resend. Both skill entry points go through the full
 * StartSkill overload. It resolves the skill, checks the chain log and cost, starts the skill,
 * reports the position and then records the chain entry and cool time.
 */
using System;
using UnityEngine;

public partial class PlayerController : FieldPlayerController {

    protected override bool AdjustVelocity(ref Vector3 vel) {
        // The base result is kept, and any push-out below also sets it to true, so the caller sees
        // a vertical adjustment whenever a collision changed the velocity.
        bool adjustYvel = AdjustVelocity_PC(ref vel);

        Vector3 pos = this.transform.position + vel;
        // Lift the probe point to the view model's height so the cylinder test uses the visible
        // body rather than the root (the root while no avatar gives the view model yet).
        if (viewModelTrans != null)
        {
            pos.y += viewModelTrans.position.y - transform.position.y;
        }

        float height = colisionHeight * 3; // 아래 2배 위 1배

        Cylinder[] deSet;
        Cylinder tDe;
        float r;

        Vector3 vtmp;

        if(SceneManager.mobManager != null) {
            // Mob-side blockers are checked only when the current server group number is nonzero.
            if(ServerInfo.currentServerInfo.serverGroupNo != 0) {
                // 마물측 캡슐과 플레이어측 캡슐이 겹치는가 조사
                foreach(FieldPlayerController player in SceneManager.mobManager) {
                    // Only objects on this player's own team block it, and dead objects, objects
                    // without WvW info or those flagged passFlg are skipped.
                    if(player.fieldPlayer.teamType != fieldPlayer.teamType)
                        continue;
                    if(player.IsDead)
                        continue;
                    if(player.WvWObjectInfo == null)
                        continue;
                    if(player.WvWObjectInfo.passFlg)
                        continue;

                    deSet = player.damage_areaS;
                    for(int i = 0; i < deSet.Length; i++) {
                        tDe = deSet[i];
                        if(tDe.isHit(pos, this.colisionRadius, height)) {
                            adjustYvel = true;

                            // The push is measured horizontally from the current position, not the
                            // predicted one, and its length is the overlap depth. Example: a
                            // cylinder radius of 1.0, a player radius of 0.5 and a distance of 1.2
                            // give r = 0.3, so vel gains 0.3 units pointing away from the center.
                            vtmp = this.transform.position - tDe.Center;
                            vtmp.y = 0f;
                            r = (tDe.Radius + this.colisionRadius) - vtmp.magnitude;
                            vtmp = vtmp.normalized * r;
                            vel += vtmp;

                            // The predicted position is recomputed so later cylinders, including
                            // those of later objects, test the already corrected position.
                            pos = this.transform.position + vel;
                        }
                    }
                }
            }
        }

        if(SceneManager.opcManager != null) {
            // Player collision is skipped only while attacking with a skill that sets
            // ignore_user_collision. When not attacking, short-circuiting means UsingSkillElement
            // is never read.
            if((!skillContoroler.isAttacking()) || (!skillContoroler.UsingSkillElement.ignore_user_collision)) {
                // 다른 플레이어와 겹치는가 조사
                bool isHit = false;
                foreach(FieldPlayerController ePC in SceneManager.opcManager) {
                    if(ePC.IsDead)
                        continue;

                    if(ePC.fieldPlayer.teamType != fieldPlayer.teamType) {

                        deSet = ePC.damage_areaS;
                        // Players with two or fewer damage cylinders are ignored here.
                        if(deSet.Length>2) {
                            for(int i = 0; i < deSet.Length; i++) {
                                tDe = deSet[i];
                                isHit = tDe.isHit(pos, this.colisionRadius, height);
                                if(isHit) {
                                    vtmp = this.transform.position - tDe.Center;
                                    vtmp.y = 0f;
                                    r = (tDe.Radius + this.colisionRadius) - vtmp.magnitude;
                                    vtmp = vtmp.normalized * r;
                                    vel += vtmp;

                                    pos = this.transform.position + vel;
                                    adjustYvel = true;
                                }
                            }
                        }
                    }
                }
            }
        }
        return adjustYvel;
    }

    /// <summary>
    /// The stored position and fixed time are what DoIdling compares against for change detection
    /// and throttling.
    /// </summary>
    void SendPosToNetwork(Vector3 pos) {
        m_sent_pos = pos;
        m_sent_time = Time.fixedTime;
        netManager.SendMove(m_sent_pos, gameObject.transform.rotation.eulerAngles);
    }

    /// <summary>
    /// Returns false for a null skill. SP is compared after the CalcSkillCost adjustment, while job
    /// experience is compared against the raw consume_jobexp.
    /// </summary>
    public bool HasSkillCost(SkillElement tSkill) {
        if(tSkill == null)
            return false;

        int sp = CalcSkillCost(tSkill.consume_skill_point);
        if(playerStatus.sp < sp)
            return false;

        if(playerStatus.jobExperience < tSkill.consume_jobexp)
            return false;

        return true;
    }

    // 스킬을 사용합니다.
    private bool StartSkill(SkillInstance inputSkillInst, int chargeLv, string reservedSkillId) {
        // This is the plain path, with no target position, a zero direction, and position updates
        // sent through SendPosToNetwork.
        return StartSkill(inputSkillInst, chargeLv, reservedSkillId, null, false, Vector3.zero,
            (Vector3 pos) => {
                SendPosToNetwork(pos);
            });
    }
    private bool BoardingStartSkill(SkillInstance inputSkillInst, int chargeLv, string reservedSkillId, Vector3 skillDirection, Vector3 firePos) {
        // For boarding, firePos becomes the target with tgtPosSelected set, and the update carries
        // the boarding weapon's rotation.
        return StartSkill(inputSkillInst, chargeLv, reservedSkillId, firePos, true, skillDirection,
            (Vector3 pos) => {
                SendBoardingNetWork(pos, boardingWeapon.rotate);
            });
    }

    private bool StartSkill(SkillInstance inputSkillInst, int chargeLv, string reservedSkillId, Vector3? targetPos, bool tgtPosSelected, Vector3 skillDirection, Action<Vector3> sendPosPacket) {
        SkillElement tSkill;
        // A reserved skill id overrides the input instance and is looked up by the equipped weapon
        // category and left weapon type.
        if(reservedSkillId == null) {
            tSkill = inputSkillInst.GetSkill(chargeLv, actionState);
        } else {
            tSkill = gr.skillData.find(reservedSkillId, equip_weapon_category, left_weapon_type);
        }
        float cool_time = 0f;
        byte speried = 0;

        if(tSkill == null)
            return false;

        // 체인 중 이미 사용한 스킬이면 사용하지 않음.
        if(!isStepping && !isLandingWaiting && reservedSkillId == null && inputSkillInst != null) {
            for(int i = 0; i < skillChainLogCnt; i++) {
                if(skillChainLog[i] == inputSkillInst)
                    return false;
            }
        }

        if(!HasSkillCost(tSkill)) {
            return false;
        }

        // The auto-adjust turn faces the input direction, or the camera's forward direction when
        // input magnitude is at most 0.1. The look-at point keeps the player's own height, so only
        // yaw changes.
        if(useAutoAdjust && !skillContoroler.isAttacking() && !autoGuideController.IsRunning) {
            Vector3 toDirection = GetInputDirection();
            if(toDirection.magnitude <= 0.1f) {
                toDirection = Camera.main.transform.rotation * Vector3.forward;
            }

            Vector3 xdir = toDirection;
            Vector3 xpos_target = transform.position;
            float xpos_y = xpos_target.y;
            Vector3 xpos_lookat = transform.position + xdir;
            xpos_lookat.y = xpos_y;
            transform.LookAt(xpos_lookat);
        }

        SkillAdjustStatus? sas = GetSkillAdjustStatus(inputSkillInst.skillitem.skill_item_no);

        // The speried value is 0 for the first skill of a chain, 2 for a follow-up while the chain
        // log is non-empty, and 1 for a reserved skill.
        if(reservedSkillId == null) {
            if(skillChainLogCnt > 0) {
                speried = 2;
            } else {
                speried = 0;
            }
        } else {
            speried = 1;
        }

        skillContoroler.SetUsingSkillItemNo(inputSkillInst.SkillItemNo);

        if(tSkill.black_out_time > 0f) {
            PlayerCamera.inst.CallFade(tSkill.black_out_time, true);
        }

        if(tSkill.camera_zoom_id != 0) {
            PlayerCamera.inst.CallZoom(GlobalResources.GLOBAL_RESOURCES.cameraZoomData.find(tSkill.camera_zoom_id), true);
        }

        if(tSkill.camera_shake_id != 0) {
            PlayerCamera.inst.CallShake(GlobalResources.GLOBAL_RESOURCES.cameraShakeData.find(tSkill.camera_shake_id), false, true);
        }

        bool isStart;
        // The overload is chosen by whether a target position was supplied, which only the
        // boarding path does.
        if(targetPos.HasValue) {
            isStart = skillContoroler.StartSkill(tSkill, speried, targetPos.Value, sas, tgtPosSelected, skillDirection);
        } else {
            isStart = skillContoroler.StartSkill(tSkill, speried, sas, skillDirection);
        }

        if(isStart) {
            // The position packet and chain bookkeeping happen only after the controller accepts
            // the start.
            sendPosPacket(transform.position);

            if(inputSkillInst != null) {
                skillChainLog.Add(inputSkillInst);
                skillChainLogCnt++;

                float motion_cool_time;
                SkillMotionElement skillMotion = tSkill.get_skill_motion_by_weapon(equip_weapon_category, dual_weapon_type);
                if(skillMotion != null) {
                    motion_cool_time = skillMotion.cool_time;
                } else {
                    motion_cool_time = 0f;
                }

                // Skill and motion cool times are summed and clamped to zero, so a negative motion
                // value can cancel but not invert the skill's cool time.
                cool_time = Mathf.Max(0f, tSkill.cool_time + motion_cool_time);

                // COOLTIME_ADJUST_RATE applies only to non-two-hand weapons and skills not on the
                // exclude list.
                if(cool_time != 0f && !ItemUtil.IsTwoHandWeapon(equip_weapon_category)) {
                    if(!gr.skillCoolTimeReduceExcludeData.IsExcludeSkill(inputSkillInst.skillitem.skill_item_no)) {
                        cool_time *= COOLTIME_ADJUST_RATE;
                    }
                }

                float reduce_time = 0f;
                BuffExElement buffInfo = null;
                // The callback captures the matching buff, and its effect_value is later
                // subtracted as flat seconds.
                if(CheckSkillBoostBuff((BuffExElement buff) => { buffInfo = buff; }, inputSkillInst.SkillItemNo, BuffExElement.BuffExEffectType.SkillCoolTimeReduce)) {
                    if(buffInfo.effect_value != 0) {
                        reduce_time = buffInfo.effect_value;
                    }
                }

                float cool_speed = coolTimeRate + (sas.HasValue ? sas.Value.coolSpeed : 0f);
                // Casting time is included before scaling. Example: cool 10, casting 1, reduce 2,
                // coolTimeRate 1 and coolSpeed -0.1 give (10 + 1 - 2) * 0.9 = 8.1, and any
                // negative result is clamped to 0.
                float final_cool_time = (cool_time + tSkill.spellcasting_time - reduce_time) * cool_speed;
                final_cool_time = Mathf.Max(final_cool_time, 0f);

                inputSkillInst.StartCoolTimeCount(final_cool_time);
                StartChangeEquipSet(inputSkillInst);
            }
        }
        return isStart;
    }

    public override void StartJump(Vector3 inputDirection) {
        // An in-progress sheathe is cancelled before the base jump starts.
        if(this.isSheathMotion) {
            SheatheCancel();
        }

        base.StartJump(inputDirection);

        if(netManager != null) {
            // The position is sent before the jump packet, so the jump is reported from an
            // up-to-date position.
            SendPosToNetwork(this.transform.position);
            netManager.SendJump(moveDirection.x, moveDirection.z, this.transform.position.x, this.transform.position.y, this.transform.position.z);
        }
    }


    public override void DoIdling() {
        base.DoIdling();

        // On a moving floor the position is resent once more than 0.5 seconds pass, even without
        // change.
        if(moveFloor.onMoveFloor) {
            if(Time.fixedTime - m_sent_time > 0.5f) {
                SendPosToNetwork(this.transform.position);
            }
        } else {
            // Off a moving floor the position is sent whenever it changed, and otherwise once the
            // TALK_NPC_DISTANCE interval has passed since the last send.
            if(this.m_sent_pos != this.transform.position) {
                SendPosToNetwork(this.transform.position);
            } else if(Time.fixedTime - m_sent_time > TALK_NPC_DISTANCE) {
                SendPosToNetwork(this.transform.position);
            }
        }
    } // end DoIdling
}
