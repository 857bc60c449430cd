/*
 * Runs one character's skill use as a state machine advanced once per frame. A StartSkill overload
 * resets the per-skill fields, picks the entry state (AutoApproach or Casting), loads the motion,
 * clip and effects, and folds buff and adjust bonuses into the speeds. Update then walks
 * AutoApproach, Casting, Appears and DelayAfterCast in that order and can pass through several of
 * them in one frame, ending in StopSkill, which returns to SkillReady. For the player's own
 * character it sends adjust-move, cast and invoke messages through netManager. The motion-move
 * helpers blend scripted move segments and root-bone animation movement into
 * playerController.moveDirection while a cast or invoke motion plays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Has no Unity base class, so Update and OnDestroy run only when its owner calls them, and the
/// transform field is the character's cached transform rather than an inherited one.
/// </summary>
public class SkillControler
{
  public SkillControler(FieldPlayerController playerController)
	{
		// With a SceneManager the managers come from their static instances; without one they are
		// searched for in the loaded scene.
		if (SceneManager.inst != null)
		{
			this.netManager = NetManager.inst;
			this.fldPlManager = FieldPlayerManager.inst;
			this.effManager = EffectManager.inst;
		}
		else
		{
			this.netManager = CommonUtilBase.FindUnityComponent<NetManager> ();
			this.fldPlManager = CommonUtilBase.FindUnityComponent<FieldPlayerManager> ();
			this.effManager = CommonUtilBase.FindUnityComponent<EffectManager> ();
		}
		this.playerController = playerController;
		this.transform = playerController.transform;
	}

	/// <summary>
	/// currentSpeed scales the Appears and DelayAfterCast timers, the invoke animation and the
	/// collisions; StartSkill sets it from the controller and then adds bonuses.
	/// </summary>
	void setCurrentSpeed(float _atkSpd) {
		this.currentSpeed = _atkSpd;
	}
	void addCurrentSpeed(float _atkSpd) {
		this.currentSpeed  += _atkSpd;
	}
	/// <summary>
	/// castSpeed scales the Casting timer and the cast animation.
	/// </summary>
	void setCastSpeed(float _cstSpd) {
		this.castSpeed = _cstSpd;
	}
	void addCastSpeed(float _cstSpd) {
		this.castSpeed += _cstSpd;
	}
    void setMotionMoveSpeed(float _momvSpd)
    {
        this.motionMoveSpeed = _momvSpd;
    }

    /// <summary>
    /// Hands back the three speeds through callbacks in the order attack, cast, motion-move; each
    /// callback is invoked without a null check, so all three must be set.
    /// </summary>
    public void ParamAT(System.Action<float> _atkSpeed, System.Action<float> _castSpeed, System.Action<float> _momvSpeed) {
        _atkSpeed(currentSpeed);
        _castSpeed(castSpeed);
        _momvSpeed(motionMoveSpeed);
    }

    /// <summary>
    /// StartSkill reads this number when it asks for skill-boost buffs, so it must be set before
    /// the skill starts.
    /// </summary>
    public void SetUsingSkillItemNo(int skillItemNo)
    {
        this.usingSkillItemNo = skillItemNo;
    }

	public bool CheckSkillState (SkillState state)
  {
		return (this.skillState == state);
	}

	/// <summary>
	/// True in every state except SkillReady, SkillForbid included.
	/// </summary>
	public bool isAttacking () {
		return (this.skillState != SkillState.SkillReady);
	}

	public void OnDestroy()
	{
		this.DestroyEffect();
	}

	/// <summary>
	/// Destroys the game objects of the three effects but leaves the fields holding their
	/// controllers; PrepareSkillMotion replaces a field only when its effect is needed for the new
	/// skill.
	/// </summary>
	private void DestroyEffect() {
		if (this.usedAdjustEffect != null) {
			UnityEngine.Object.Destroy (this.usedAdjustEffect.gameObject);
		}
		if (this.usedCastEffect != null) {
			UnityEngine.Object.Destroy (this.usedCastEffect.gameObject);
		}
		if (this.usedInvokeEffect != null) {
			UnityEngine.Object.Destroy (this.usedInvokeEffect.gameObject);
		}
	}

	/// <summary>
	/// Clearing UsingSkillElement first makes the next Update return at once; the motion move is
	/// stopped before the state goes back to SkillReady.
	/// </summary>
	public void StopSkill () {
		this.UsingSkillElement = null;
		this.DestroyEffect();
		this.StopMotionMove();
		this.skillState = SkillState.SkillReady;
	}

	/// <summary>
	/// Starts with chain type 0, then forces the given state and also makes it the limit: when
	/// Update finds the state equal to the limit it forbids and stops the skill, except for
	/// Appears, which runs and moves the limit on to DelayAfterCast.
	/// </summary>
	public bool StartSkillState (SkillElement tSkill, SkillState state,
		Vector3 pos, SkillAdjustStatus? skill_adjust, bool tgtPosSelected, Vector3 skillDirection ) {
		if (!this.StartSkill(tSkill, (byte)0, skill_adjust, skillDirection)) {
			return false;
		}
		this.skillState = state;
		this.limitSkillState = state;

		this.validPosTarget = true;
		this.posTarget = pos;
		this.posTargetRange = 0f;

		// Only MOB and BOSS characters keep the caller's chosen point; others keep the defaults
		// StartSkill set, the character's own position and tgtPosSelected false.
		if (tgtPosSelected
			&& (this.playerController.fieldPlayer.playerType == GameConstants.PlayerType.MOB
				|| this.playerController.fieldPlayer.playerType == GameConstants.PlayerType.BOSS))
		{
			this.selectedPosition = pos;
			this.tgtPosSelected = tgtPosSelected;
		}
		this.skillDirection = skillDirection;
		return true;
	}

	/// <summary>
	/// validPosTarget stays false as StartSkill left it, so an AutoApproach state here goes
	/// straight on to Casting.
	/// </summary>
	public bool StartSkillState (SkillElement tSkill, SkillState state,
		SkillAdjustStatus? skill_adjust, Vector3 skillDirection ) {
		if (!this.StartSkill(tSkill, (byte)0, skill_adjust, skillDirection)) {
			return false;
		}
		this.skillState = state;
		this.limitSkillState = state;
		return true;
	}

	/// <summary>
	/// Whatever entry state the base overload chose, this one always begins in Casting and aims
	/// both the cast point and the chosen point at targetPos.
	/// </summary>
	public bool StartSkill (SkillElement tSkill, byte chainType, Vector3 targetPos,
		SkillAdjustStatus? skill_adjust, bool tgtPosSelected, Vector3 skillDirection ) {
		if (!this.StartSkill(tSkill, chainType, skill_adjust, skillDirection)) {
			return false;
		}
		this.skillState = SkillState.Casting;

		this.validPosTarget = true;
		this.selectedPosition = targetPos;
		this.posTarget = targetPos;
		this.posTargetRange = 0f;
		this.tgtPosSelected = tgtPosSelected;
		return true;
	}

	/// <summary>
	/// Always returns true. Setting initializedState to -1 makes the first Update treat whichever
	/// state is set as newly entered.
	/// </summary>
	public bool StartSkill (SkillElement tSkill, byte chainType,
		SkillAdjustStatus? skill_adjust, Vector3 skillDirection) {
		this.skillState = SkillState.AutoApproach;
		this.initializedState = (SkillState)(-1);
		this.targetPlayer = null;

		this.invokeTimeFromMotionTime = 0;
		this.UsingSkillElement = tSkill;

		this.setCurrentSpeed(playerController.attackSpeed);
		this.setCastSpeed(playerController.castSpeed);

		this.limitSkillState = null;

		// Chain 1 always approaches; chain 2 approaches only for coordinate-selecting skills.
		// Without a chain, a controller that is not a PlayerController casts at once, and a
		// PlayerController approaches only with useAutoAdjust on.
		if (chainType == 1) {
			this.skillState = SkillState.AutoApproach;
		} else if (chainType == 2) {
			if (this.UsingSkillElement.coordinate_selecting) {
				this.skillState = SkillState.AutoApproach;
			} else {
				this.skillState = SkillState.Casting;
			}
		} else if (!(this.playerController is PlayerController)) {
			this.skillState = SkillState.Casting;
		} else if (((PlayerController) this.playerController).useAutoAdjust) {
			this.skillState = SkillState.AutoApproach;
		} else {
			this.skillState = SkillState.Casting;
		}

		// The target defaults to none, with the character's own position as the chosen point,
		// until an overload or UpdateAdjustMoveTarget sets one.
		this.validPosTarget = false;
		this.selectedPosition = transform.position;
		this.tgtPosSelected = false;

		// A grounded character stops moving; a jumping one keeps its momentum unless the
		// skill_type is 2, which sets jumpCount to 1 and stops it.
		if (!this.playerController.isJumping) {
			this.playerController.moveDirection = Vector3.zero;
		} else if (this.UsingSkillElement.skill_type == 2) {
			this.playerController.jumpCount = 1;
			this.playerController.moveDirection = Vector3.zero;
		}

		// Old effects go before PrepareSkillMotion creates new ones, and the entry state has to be
		// set already because PrepareSkillMotion reads it.
		this.DestroyEffect();
		this.PrepareSkillMotion();

		List<BuffExElement> targetBuffExElement = null;
		// Buffs are asked of PlayerController.inst, not of this controller; effect_value is a
		// percentage, so a value of 20 on CURRENT_SPD adds 0.2 and raises a speed of 1.0 to 1.2.
		if (PlayerController.inst.CheckSkillBoostBuff(res => targetBuffExElement = res, usingSkillItemNo,
			new BuffExElement.BuffExEffectType[] { BuffExElement.BuffExEffectType.CURRENT_SPD, BuffExElement.BuffExEffectType.SP4 }))
		{
			if (targetBuffExElement != null)
			{
				for (int i = 0; i < targetBuffExElement.Count; i++)
				{
					if ((BuffExElement.BuffExEffectType)targetBuffExElement [i].effect_type == BuffExElement.BuffExEffectType.SP4) {
						addCastSpeed(targetBuffExElement[i].effect_value * 0.01f);
					} else if ((BuffExElement.BuffExEffectType)targetBuffExElement [i].effect_type == BuffExElement.BuffExEffectType.CURRENT_SPD) {
						addCurrentSpeed(targetBuffExElement[i].effect_value * 0.01f);
					}
				}
			}
			targetBuffExElement = null;
		}
			
		// The adjust bonuses to the speeds apply only to the player's own character, but
		// skill_adjust is stored for every character and later passed on to the collisions.
		if (this.playerController.isOwnPC) {
			if (skill_adjust.HasValue) {
				SkillAdjustStatus value = skill_adjust.Value;
				this.addCurrentSpeed (value.attackSpeed);
				value = skill_adjust.Value;
				this.addCastSpeed(value.castSpeed);
			}
		}

		this.skill_adjust = skill_adjust;
		this.skillDirection = skillDirection;

		// Ends any motion move left over from an earlier skill.
		this.StopMotionMove();
		return true;
	}

	private void PrepareSkillMotion () {
		SkillElement tSkill = this.UsingSkillElement;
		// Mobs always use the first motion entry; other characters pick one by equipped weapon
		// category and dual-weapon type.
		if (this.playerController.IsMob)
		{
			this.usedSkillMotion = tSkill.skill_motion_by_weapon [0];
		}
		else
		{
			this.usedSkillMotion = this.GetSkillMotion (tSkill);
		}
		// With no motion no clip is added and no effect is created, and the later states skip
		// their animation steps.
		if (this.usedSkillMotion == null) {
			return;
		}
		AvatarUtilBase.GraphicsQualityType quality;
		// Quality falls back to INVALID when no SceneManager exists.
		if (this.playerController != null && SceneManager.inst != null) {
			quality = SceneManager.inst.GetEffectQualityType (this.playerController.fieldPlayer.playerNo);
		} else {
			quality = AvatarUtilBase.GraphicsQualityType.INVALID;
		}

		if (!this.playerController.isMob || this.playerController.isFixedAvatarMonster)
		{
			PlayerController.AddAnimationClip(this.usedSkillMotion, this.playerController.charAnim, this.playerController.isOwnPC);
		}

		// The adjust effect is made only when adjustment_target is 0, the cast effect only when
		// the skill has a cast time, and the invoke effect only when invoke_time is 0.
		if (tSkill.adjustment_target == 0) {
			this.usedAdjustEffect = EffectManager.GetEffectObject (this.usedSkillMotion.adjustment_effect_id,
			this.usedSkillMotion.adjustment_effect_display_time, this.usedSkillMotion.adjustment_effect_start_time, quality);
		}
		if (tSkill.spellcasting_time > 0) {
			this.usedCastEffect = EffectManager.GetEffectObject (this.usedSkillMotion.spellcasting_effect_id, 
			this.usedSkillMotion.spellcasting_effect_display_time, this.usedSkillMotion.spellcasting_effect_start_time, quality);
		}
		// The invoke clip's length is added to the Appears duration; for example invoke_time 0 and
		// a 1.5 s clip keep Appears running 1.5 / currentSpeed seconds.
		if (this.skillState == SkillState.Casting || this.skillState == SkillState.AutoApproach) {
			if (this.usedSkillMotion.invoke_motion != null) {
				if (this.playerController.charAnim[this.usedSkillMotion.invoke_motion.mot_anim_name] != null) {
					this.invokeTimeFromMotionTime = this.playerController.charAnim.GetClip(this.usedSkillMotion.invoke_motion.mot_anim_name).length;
				}
			}
		}
		if (tSkill.invoke_time == 0f) {
			this.usedInvokeEffect = EffectManager.GetEffectObject (this.usedSkillMotion.invoke_effect_id, 
				this.usedSkillMotion.invoke_effect_display_time, this.usedSkillMotion.invoke_effect_start_time, quality);
		}
	}

	public void Update ()
  {
		if (this.UsingSkillElement == null) {
			return;
		}
		// The session a skill is sent through is the one that logs in (NetManager.inst), as the
		// player's own control takes it each frame: the player and its skills wake before the start
		// adds that network manager.
		this.netManager = NetManager.inst;
		if (this.CheckSkillState (SkillState.SkillReady)) {
			return;
		}

		// For any limit but Appears, reaching the limit state turns into SkillForbid and the skill
		// stops below before that state runs.
		if (this.limitSkillState.HasValue && this.skillState == this.limitSkillState.Value) {
			if (this.limitSkillState.Value == SkillState.Appears) {
				this.limitSkillState = SkillState.DelayAfterCast;
			} else {
				this.skillState = SkillState.SkillForbid;
			}
		}
        if (this.CheckSkillState(SkillState.SkillForbid))
        {
            this.StopSkill();
            return;
        }

        bool stillRunning = false;
		SkillElement useSkill = this.UsingSkillElement;
		// stateEntered is true on the first frame a state is entered, so each state's one-time setup
		// (start time, messages to the server, animation, sound, effect) runs once per entry.
		bool stateEntered = this.initializedState != this.skillState;
		this.initializedState = this.skillState;

		// On entry this records the start time, plays the adjust motion with no fade and, for the
		// player's own character with a target, tells the server about the approach.
		if (this.CheckSkillState (SkillState.AutoApproach)) {
			PlayerController playerCon = this.playerController as PlayerController;
			if (stateEntered) {
				this.autoApprochStartTime = UnityEngine.Time.time;
				if (this.usedSkillMotion != null && this.usedSkillMotion.adjustment_motion != null) {
					PlayAnimation (this.playerController, this.usedSkillMotion.adjustment_motion.mot_anim_name, 1.0f, 0.0f);
				}
				if (this.playerController.isOwnPC && this.validPosTarget) {
					this.netManager.SendAdjustMove (useSkill.skill_no, this.posTarget.x, this.posTarget.y, this.posTarget.z,
						this.transform.position.x, this.transform.position.y, this.transform.position.z, this.tgtPosSelected);
				}
			}

			// Types 1 and 2 re-aim on every frame; UpdateAdjustMoveTarget clears validPosTarget
			// first and sets it again only when a target is found.
			byte adjustment_type = useSkill.adjustment_type;
			if (adjustment_type == 1 || adjustment_type == 2) {
				this.UpdateAdjustMoveTarget (playerCon);
			}

            if(playerCon != null) {
                // While moveCancelTime is under 0.2 the character is held in place; otherwise its
                // move direction is left as it is.
                if (playerCon.moveCancelTime < 0.2)
                {
                    this.playerController.moveDirection = Vector3.zero;
                    stillRunning = true;
                }
            }
            else {
                this.playerController.moveDirection = Vector3.zero;
                stillRunning = true;
            }

			if (this.usedSkillMotion != null && this.usedSkillMotion.adjustment_motion != null) {
                PlayAnimation (this.playerController, this.usedSkillMotion.adjustment_motion.mot_anim_name, 1.0f, 0.2f);
			}

			// Approach ends with no target, after one second, or once the horizontal gap is under
			// 1 + posTargetRange, for example under 1.5 units for a target radius of 0.5.
			if (!this.validPosTarget || UnityEngine.Time.time - this.autoApprochStartTime > 1f) {
				this.skillState = SkillState.Casting;
			} else {
				Vector3 vector = this.transform.position - new Vector3 (this.posTarget.x, this.transform.position.y, this.posTarget.z);
				if (vector.magnitude < 1f + this.posTargetRange) {
					this.skillState = SkillState.Casting;
				} else {
					// Every character turns toward the target, but only the player's own character
					// with useAutoAdjust is moved, at autoApproachSpeed, and its camera is
					// switched to skill mode.
					this.transform.LookAt (new Vector3 (this.posTarget.x, this.transform.position.y, this.posTarget.z));
					if (this.playerController.isOwnPC && playerCon != null && playerCon.useAutoAdjust) {
						this.playerController.moveDirection = this.transform.rotation * Vector3.forward;
						this.playerController.moveDirection *= this.playerController.autoApproachSpeed;
						playerCon.playerCamera.setSkillMode(this.posTarget, this.transform.position);
					}
					stillRunning = true;
				}
			}
			// stillRunning means the state is still running this frame, so later states must not run yet.
			if (stillRunning) {
				return;
			}
			// Falling through to the next state in the same frame; forcing stateEntered makes that state
			// run its entry setup now instead of waiting a frame.
			stateEntered = true;
			this.initializedState = this.skillState;
		}

		if (this.CheckSkillState (SkillState.Casting)) {
			// The entry work runs only for skills with a cast time; with a cast time of 0 the
			// timer check below passes on the entry frame and Casting ends at once.
			if (stateEntered) {
				this.castStartTime = UnityEngine.Time.time;
				if (useSkill.spellcasting_time > 0f) {
					if (this.playerController.isOwnPC) {
						Vector3 castPoint;
						// The cast point is the approach target for coordinate-selecting skills
						// that have one, otherwise a point 3 units ahead.
						if (this.validPosTarget && useSkill.coordinate_selecting) {
							castPoint = this.posTarget;
						} else {
							castPoint = this.transform.position + this.transform.rotation * (Vector3.forward * 3f);
						}
						this.netManager.SendCastSpell (useSkill.skill_no, castPoint.x, castPoint.y, castPoint.z,
							this.transform.position.x, this.transform.position.y, this.transform.position.z, this.tgtPosSelected);
					}
					if (this.usedSkillMotion != null && this.usedSkillMotion.spellcasting_motion != null) {
						MotionElement motion = this.usedSkillMotion.spellcasting_motion;
						if (!string.IsNullOrEmpty (motion.voiceType)) {
							CommonUtilBase.StartCoroutine (this.PlayMotionVoice (motion));
						}
						string text = motion.mot_anim_name;
						this.StartMotionMove (motion, this.castSpeed, text);
						this.PlayAnimation (this.playerController, text, this.castSpeed, 0f);
						if (!string.IsNullOrEmpty (this.usedSkillMotion.spellcasting_sound_id)) {
							SceneManager.soundManager.AddSound (this.usedSkillMotion.spellcasting_sound_id, 
								this.playerController.transform.position, this.usedSkillMotion.spellcasting_sound_start_time, this.playerController.isOwnPC);
						}
					}
					if (this.playerController.isOwnPC) {
						PlayerCamera.inst.SetCameraEffectPlaybackRate (this.castSpeed);
					}
					this.playerController.OccurEffect (this.usedCastEffect);
				}
			}
			// Facing is horizontal only; a chosen point takes priority over the approach target.
			if (this.validPosTarget) {
				if (tgtPosSelected) {
					this.transform.LookAt (new Vector3 (this.selectedPosition.x, this.transform.position.y, this.selectedPosition.z));
				} else {
					this.transform.LookAt (new Vector3 (this.posTarget.x, this.transform.position.y, this.posTarget.z));
				}
			}
			this.UpdateMotionMove ();
			// Elapsed time is scaled by castSpeed: a spellcasting_time of 2 at castSpeed 1.25
			// lasts 1.6 seconds.
			if (this.castSpeed * (UnityEngine.Time.time - this.castStartTime) >= useSkill.spellcasting_time) {
				this.StopMotionMove ();
				this.skillState = SkillState.Appears;
			} else {
				stillRunning = true;
			}
			if (stillRunning) {
				return;
			}
			stateEntered = true;
			this.initializedState = this.skillState;
		}

		if (this.CheckSkillState (SkillState.Appears)) {
			string text = null;
			if (this.usedSkillMotion != null && this.usedSkillMotion.invoke_motion != null) {
				text = this.usedSkillMotion.invoke_motion.mot_anim_name;
			}
			// Collisions are generated once per entry, before the invoke message and the
			// animation, and use invokeStartTime as their start.
			if (stateEntered) {
				this.invokeStartTime = UnityEngine.Time.time;
				this.GenerateUsedSkillAttackCollisions ();
				if (this.playerController.isOwnPC) {
					Vector3 invokePoint;
					if (tgtPosSelected) {
						invokePoint = this.selectedPosition;
					} else {
						// Without a chosen point the invoke point is 1 unit ahead of the
						// character.
						invokePoint = this.transform.position + this.transform.rotation * Vector3.forward;
					}
					this.netManager.SendInvokeSkill (useSkill.skill_no, invokePoint.x, invokePoint.y, invokePoint.z,
						this.transform.position.x, this.transform.position.y, this.transform.position.z, this.tgtPosSelected, this.skillDirection);
				}
				if (text != null) {
					MotionElement motion = this.usedSkillMotion.invoke_motion;
					// FullStopGravity is set before StartMotionMove because that method copies it
					// into fullgravityDisable.
					this.playerController.FullStopGravity = motion.fullStopGravity;
					if (!string.IsNullOrEmpty (motion.voiceType)) {
						CommonUtilBase.StartCoroutine (this.PlayMotionVoice (motion));
					}
					this.StartMotionMove (motion, this.currentSpeed, text);
					this.PlayAnimation (this.playerController, text, this.currentSpeed, 0f);
					if (!string.IsNullOrEmpty (this.usedSkillMotion.invoke_sound_id)) {
						SceneManager.soundManager.AddSound (this.usedSkillMotion.invoke_sound_id,
							this.playerController.transform.position, this.usedSkillMotion.invoke_sound_start_time, this.playerController.isOwnPC);
					}
				}
				if (this.playerController.isOwnPC) {
					PlayerCamera.inst.SetCameraEffectPlaybackRate (this.currentSpeed);
				}
				this.playerController.OccurEffect (this.usedInvokeEffect);
			}
			this.UpdateMotionMove ();
			// Appears lasts (invoke_time + clip length) / currentSpeed; for example 0.5 + 1.0 at
			// speed 2 gives 0.75 seconds. Leaving it stops the invoke clip and resets jumpCount to
			// 0.
			if (this.currentSpeed * (UnityEngine.Time.time - this.invokeStartTime) > useSkill.invoke_time + this.invokeTimeFromMotionTime) {
				if (text != null && this.playerController.charAnim.IsPlaying (text)) {
					this.playerController.charAnim.Stop (text);
				}
				this.StopMotionMove ();
				this.playerController.jumpCount = 0;
				this.skillState = SkillState.DelayAfterCast;
			} else {
				stillRunning = true;
			}
			if (stillRunning) {
				return;
			}
			stateEntered = true;
			this.initializedState = this.skillState;
		}

		// Stiffen time is scaled by currentSpeed; for example 0.4 at speed 1 holds the character
		// 0.4 seconds, then it falls through to StopSkill.
		if (this.CheckSkillState (SkillState.DelayAfterCast)) {
			if (stateEntered) {
				this.stiffenStartTime = UnityEngine.Time.time;
			}
			if (this.currentSpeed * (UnityEngine.Time.time - this.stiffenStartTime) < useSkill.stiffen_time) {
				return;
			}
		}
		// Also reached at once by any state not handled above.
		this.StopSkill ();
	}

	/// <summary>
	/// Sets posTarget, posTargetRange, targetPlayer and validPosTarget for the approach, aiming at
	/// a point short of the target by its radius.
	/// </summary>
	private void UpdateAdjustMoveTarget (PlayerController playerCon)
	{
		SkillElement tSkill = this.UsingSkillElement;
		this.validPosTarget = false;
		if (tSkill.adjustment_type == 0) {
			this.posTarget = Vector3.zero;
			this.targetPlayer = null;
			this.posTargetRange = 0f;
			return;
		}

		this.posTarget = Vector3.zero;
		Vector3 nearestPos = Vector3.zero;
		float targetRadius = 0f;
		// For a PlayerController the search center is shifted by the camera's horizontal look
		// offset.
		Vector3 searchCenter = this.transform.position + ((playerCon != null) ? playerCon.playerCamera.LookAtAdjustHorizontal : Vector3.zero);
		GameObject target = null;

		// Type 1 prefers the camera's locked target. If that target fails the nearest-target
		// filters it is still kept, with its hit radius and position used in place of the missing
		// search results.
		if (tSkill.adjustment_type == 1 && playerCon != null) {
			if (playerCon.TargetCameraWork != null) {
				target = playerCon.TargetCameraWork.targetObject;
			} else {
				target = CommonUtilBase.FindUnityComponent<TargetCameraWork>().targetObject;
			}
			if (target != null
				&& this.GetNearestAdjustMoveTarget (tSkill.adjustment_target, searchCenter, tSkill.adjustment_length, ref nearestPos, ref targetRadius, new GameObject[]{ target }) == null) {
				FieldPlayerController fieldPlayerController = target.GetComponent<FieldPlayerController>();
				targetRadius = fieldPlayerController.hitRadius;
				nearestPos = fieldPlayerController.transform.position;
			}
		}
		if (target == null) {
			target = this.GetNearestAdjustMoveTarget (tSkill.adjustment_target, searchCenter, tSkill.adjustment_length, ref nearestPos, ref targetRadius, null);
		}

		// The offset is shortened by the target's radius, never past zero: a target 5 units away
		// with radius 1.5 gives a point 3.5 units away, and a character already inside the radius
		// targets its own position.
		if (target != null) {
			this.targetPlayer = target.GetComponent<FieldPlayer>();
			this.posTargetRange = targetRadius;
			Vector3 vector = nearestPos - this.transform.position;
			// The first polar component is treated as the length of the offset; the other two keep
			// its direction.
			Vector3 polar = AttackTest.cartesianCoord2polarCoord (vector.x, vector.y, vector.z);
			if (polar.x > targetRadius) {
				polar.x -= targetRadius;
			} else {
				polar.x = 0f;
			}
			this.posTarget = this.transform.position + AttackTest.polarCoord2cartesianCoord (polar.x, polar.y, polar.z);
			this.validPosTarget = true;
		} else {
			this.targetPlayer = null;
			this.posTargetRange = 0f;
			this.posTarget = this.transform.position + this.transform.rotation * Vector3.forward * (tSkill.adjustment_length / 4f);
		}
	}

	/// <summary>
	/// Returns the best candidate within radius whose damage cylinders pass the filters, writing
	/// that cylinder's center and radius through the ref parameters; with no match it returns null
	/// and leaves them unchanged.
	/// </summary>
	private GameObject GetNearestAdjustMoveTarget(byte adjustTgt, Vector3 position, float radius, ref Vector3 nearestPos, ref float nearestDARadius, params GameObject[] forceList) {
		GameObject nearest = null;
		// A candidate must score below this starting value to be taken.
		float bestScore = radius * radius;

		int forCount = 2;

		Vector3 fwd = playerController.transform.rotation * Vector3.forward;
		// skill_type 3 widens the height tolerance from 2 to 60 and switches from nearest distance
		// to a 90-degree cone in front of the character.
		if (UsingSkillElement.skill_type == 3)
		{
			forCount = 60;
		}

		float heightTolerance = forCount;
		float coneAngle = 90f;
		// Half the cone angle, 45 degrees, gives a cosine of about 0.707; directions with a
		// smaller dot product with the facing are skipped.
		float coneCos = (float)System.Math.Cos ((double)(coneAngle / 2f * Mathf.Deg2Rad));
		List<GameObject> list;
		// A forced list is checked as given; null makes the search take every target of the given
		// kind from fldPlManager.
		if (forceList != null) {
			list = new List<GameObject> (forceList);
		} else {
			List<FieldPlayerController> targets = this.fldPlManager.GetTargets (this.playerController.fieldPlayer, (int)adjustTgt);
			list = new List<GameObject> ();
			using (List<FieldPlayerController>.Enumerator enumerator = targets.GetEnumerator ()) {
				while (enumerator.MoveNext ()) {
					FieldPlayerController current = enumerator.Current;
					list.Add (current.gameObject);
				}
			}
		}
		using (List<GameObject>.Enumerator enumerator2 = list.GetEnumerator ()) {
			while (enumerator2.MoveNext ()) {
				GameObject candidate = enumerator2.Current;
				FieldPlayerController component = candidate.GetComponentInChildren<FieldPlayerController> ();
				// Hidden, dead and blacklisted characters are skipped; each of their damage
				// cylinders is checked on its own.
				if (!component.isHiding && !component.IsDead && !component.IsBlackList) {
					Cylinder[] damage_areaS = component.damage_areaS;
					for (int areaIndex = 0; areaIndex < damage_areaS.Length; areaIndex++) {
						Cylinder cylinder = damage_areaS [areaIndex];
						// The height check grows with the cylinder's radius: a cylinder of radius
						// 1 passes up to 3 units above or below with the default tolerance of 2.
						if (System.Math.Abs (cylinder.Center.y - position.y) <= heightTolerance + cylinder.Radius) {
							Vector3 a = cylinder.Center - position;
							a.y = 0f;
							float distance = a.magnitude;
							if (distance <= radius) {
								float score;
								if (UsingSkillElement.skill_type == 3)
								{
									float dot = Vector3.Dot (fwd, a.normalized);
									if (dot < coneCos)
									{
										continue;
									}
									// For cone skills the score is 1 - dot, so the candidate
									// closest to straight ahead wins regardless of distance.
									score = 1f - dot;
								}
								else
								{
									score = distance;
								}
								if (score < bestScore) {
									nearestDARadius = cylinder.Radius;
									nearestPos = cylinder.Center;
									bestScore = score;
									nearest = candidate;
								}
							}
						}
					}
				}
			}
		}
		return nearest;
	}

	/// <summary>
	/// Chooses the motion by equipped weapon category and dual-weapon type.
	/// </summary>
	private SkillMotionElement GetSkillMotion (SkillElement se)
	{
		return se.get_skill_motion_by_weapon (this.playerController.equip_weapon_category, this.playerController.dual_weapon_type);
	}

	private void GenerateUsedSkillAttackCollisions () {
		// A coordinate-selecting skill without a chosen point takes the approach target if a
		// target player exists, otherwise a point 3 units ahead.
		if (this.UsingSkillElement.coordinate_selecting) {
			if (!this.tgtPosSelected) {
				if (targetPlayer) {
					this.selectedPosition = this.posTarget;
				} else {
					this.selectedPosition = this.transform.position + this.transform.rotation * Vector3.forward * 3f;
				}
				this.tgtPosSelected = true;
			}
			float num = UsingSkillElement.adjustment_length;
			// A point beyond adjustment_length is pulled back along the same line: with a length
			// of 6, a point 10 units away ends up 6 units away. The distance includes height.
			if (num < Vector3.Distance(this.transform.position, this.selectedPosition))
			{
				Vector3 a = this.selectedPosition - this.transform.position;
				a.Normalize ();
				this.selectedPosition = a * num + this.transform.position;
			}
		} else if (!this.tgtPosSelected && targetPlayer) {
			this.tgtPosSelected = true;
			this.selectedPosition = targetPlayer.transform.position;
		}
		CommonApi.GenerateSkillAttackCollisions(this.playerController, this.UsingSkillElement, this.invokeStartTime, this.targetPlayer, this.tgtPosSelected, this.selectedPosition, this.currentSpeed, this.skill_adjust, this.skillDirection);
	}

	/// <summary>
	/// Does nothing unless a motion move is running, so calling it repeatedly is harmless.
	/// </summary>
	private void StopMotionMove () {
		if (this.isMotionMoving) {
			this.isMotionMoving = false;
			if (!this.playerController.isJumping) {
				this.playerController.moveDirection = Vector3.zero;
			}
			this.playerController.masterAnim.Stop ();
			Vector2 analogData = TouchButtonManager.GetAnalogData (0);
			Vector3 inputDirection = CommonUtilBase.GetInputDirection (analogData.x, analogData.y);
			// Only when this is the same player as PlayerController.inst and the stick is pushed
			// past half, a squared length above 0.25, does the character cross-fade to standby
			// over 0.35 s.
			if (this.playerController.fieldPlayer.playerName == PlayerController.inst.fieldPlayer.playerName
				&& inputDirection.sqrMagnitude > 0.25f) {
				this.playerController.charAnim.CrossFade (this.playerController.GetAnimationName (FieldPlayerController.ActionAnimationType.Standby), 0.35f);
			}
			// Disabling the master animation and clearing FullStopGravity hands movement and
			// gravity back to the controller.
			this.playerController.masterAnim.enabled = false;
			this.playerController.FullStopGravity = false;
		}
	}

	private void StartMotionMove (MotionElement data, float speed, string anim_name) {
		// Only the yaw is kept (x and z are zeroed below), so move segments and root motion turn
		// with the heading but not with pitch or roll.
		this.baseMotionMoveDirection = this.transform.rotation.eulerAngles;
		this.gravityDisable = false;
		this.fullgravityDisable = false;
		this.isMotionMovedOnce = false;
		this.previousMasterPosition = new Vector3(0f,0f,0f);
		this.previousAnimationMoveDirection = new Vector3 (0f, 0f, 0f);
		// This local is the master bone, not the cached character transform; resetting it to the
		// origin makes the first root-motion delta start from zero.
		Transform transform = this.playerController.masterBone;
		this.motionMoveUsingElementS = ((data == null) ? null : data.mot_move.ToArray ());
		this.usedMotionMoveIndex = 0;
		this.motionMoveStartTime = Time.time;
		this.isMotionMoving = true;
		this.baseMotionMoveDirection.x = 0f;
		this.baseMotionMoveDirection.z = 0f;
		transform.localPosition = new Vector3(0f,0f,0f);
		if (data != null) {
			this.gravityDisable = data.gravityDisable;
		}
		this.fullgravityDisable = this.playerController.FullStopGravity;

		this.setMotionMoveSpeed (speed);

		// The clip is copied from the character's animation into the master animation; if it is
		// missing nothing plays and only the move segments drive movement.
		AnimationClip clip = this.playerController.charAnim.GetClip (anim_name);
		if (null != clip) {
			this.playerController.masterAnim.AddClip (clip, anim_name);
		}

		// Every state in the master animation gets the new speed, including clips added by earlier
		// skills.
		foreach (AnimationState animationState in this.playerController.masterAnim) {
			animationState.speed = speed;
		}

		if (null != clip) {
			this.playerController.masterAnim.enabled = true;
			this.playerController.masterAnim.Play (anim_name);
		}
	}

	/// <summary>
	/// Returns whether a move segment is active. While a segment is active the result is the
	/// segment velocity plus the animation term. With gravity on, only the change in animation
	/// velocity is added, so the rest of moveDirection such as falling carries over. With gravity
	/// off, the whole previous moveDirection is replaced.
	/// </summary>
	private bool UpdateMotionMove () {
		if (!this.isMotionMoving) {
			return false;
		}
		Vector3 moveDirection = this.playerController.moveDirection;
		bool flag = false;
		Vector3 motionDelta = Vector3.zero;
		Vector3 animationDelta;
		bool changedRetMoveDirection = false;
		Vector3 a = Vector3.zero;
		if (this.motionMoveUsingElementS != null && this.motionMoveUsingElementS.Length > 0
			&& this.usedMotionMoveIndex < this.motionMoveUsingElementS.Length) {
			// Segment time is scaled by motionMoveSpeed and counted from motionMoveStartTime,
			// which restarts for each segment.
			flag = this.UpdateMotionMove (this.motionMoveUsingElementS [this.usedMotionMoveIndex], this.motionMoveSpeed * (Time.time - this.motionMoveStartTime), ref changedRetMoveDirection, ref a);
		}
		if (changedRetMoveDirection) {
			motionDelta = a - moveDirection;
		}
		Vector3 animationMoveDirection = this.UpdateAnimationMove ();
		if (this.gravityDisable || this.fullgravityDisable) {
			animationDelta = animationMoveDirection - moveDirection;
		} else {
			animationDelta = animationMoveDirection - this.previousAnimationMoveDirection;
		}
		this.previousAnimationMoveDirection = animationMoveDirection;
		this.playerController.moveDirection = moveDirection + motionDelta + animationDelta;
		return flag;
	}

	/// <summary>
	/// Before move_start_time nothing happens; between it and move_start_time + move_move_time the
	/// segment sets a velocity; after that it moves on to the next segment. For example a start of
	/// 0.2 and a move time of 0.5 give a velocity between 0.2 and 0.7 scaled seconds.
	/// </summary>
	private bool UpdateMotionMove (MotionMoveElement mme, float currentTime, ref bool changedRetMoveDirection, ref Vector3 retMoveDirection)
	{
		bool result = false;
		changedRetMoveDirection = false;
		if (currentTime < mme.move_start_time) {
			return false;
		}
		if (currentTime < mme.move_start_time + mme.move_move_time) {
			Matrix4x4 identity = Matrix4x4.identity;
			// The segment's vertical and horizontal angles are added to the stored yaw and then
			// scaled by move_speed.
			identity.SetTRS (Vector3.zero, Quaternion.Euler (this.baseMotionMoveDirection + new Vector3 (mme.move_vertical_angle, mme.move_horizontal_angle, 0f)), Vector3.one);
			retMoveDirection = identity.MultiplyVector (Vector3.forward);
			float move_speed = mme.move_speed;
			retMoveDirection *= move_speed;
			changedRetMoveDirection = true;
			this.isMotionMovedOnce = true;
			result = true;
		}
		else
		{
			this.usedMotionMoveIndex++;
			this.isMotionMovedOnce = false;
			this.motionMoveStartTime = Time.time;
			if(this.usedMotionMoveIndex < this.motionMoveUsingElementS.Length)
			{
				result = true;
			}
			else
			{
				// After the last segment, StopMotionMove is run and the move direction it leaves
				// is returned, while moveDirection is restored so the caller can combine the two.
				Vector3 moveDirection = this.playerController.moveDirection;
				this.StopMotionMove();
				retMoveDirection = this.playerController.moveDirection;
				this.playerController.moveDirection = moveDirection;
				changedRetMoveDirection = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Turns the master bone's movement since the last frame into a velocity: 0.05 units in a 1/60
	/// s frame gives 3 units per second, rotated by the stored yaw.
	/// </summary>
	private Vector3 UpdateAnimationMove () {
		if (!this.isMotionMoving) {
			return Vector3.zero;
		}
		Vector3 a = this.playerController.masterBone.localPosition - this.previousMasterPosition;
		a /= Time.deltaTime;
		Matrix4x4 identity = Matrix4x4.identity;
		identity.SetTRS (Vector3.zero, Quaternion.Euler (this.baseMotionMoveDirection), Vector3.one);
		Vector3 result = identity.MultiplyVector (a);
		this.previousMasterPosition = this.playerController.masterBone.localPosition;
		return result;
	}

	/// <summary>
	/// Shows or hides whichever of the three effects exist.
	/// </summary>
	public void SetEffectRender (bool flag) {
		if (this.usedAdjustEffect != null) {
			CommonUtilBase.RenderChange (this.usedAdjustEffect.gameObject, flag);
		}
		if (this.usedCastEffect != null) {
			CommonUtilBase.RenderChange (this.usedCastEffect.gameObject, flag);
		}
		if (this.usedInvokeEffect != null) {
			CommonUtilBase.RenderChange (this.usedInvokeEffect.gameObject, flag);
		}
	}

	/// <summary>
	/// Downloads the voice first if its resource is missing, and reports the voice to others only
	/// when it actually played.
	/// </summary>
	private IEnumerator PlayMotionVoice (MotionElement ele) {
		string voiceName = VoiceSoundManager.PlayVoiceName (this.playerController.VoiceID, ele.voiceType);
		if (!VoiceSoundManager.IsResourceCheck (voiceName)) {
			yield return CommonUtilBase.StartCoroutine (VoiceSoundManager.DownloadResourceCoroutine (voiceName, this.playerController.VoiceID, null));
		}
		bool played = VoiceSoundManager.Play (voiceName, this.playerController.fieldPlayer.playerNo, this.transform.position, ele.voiceStartTime, true);
		if (played) {
			VoiceSoundManager.SendVoiceInfo (this.playerController.VoiceID, voiceName, ele.voiceStartTime);
		}
	}

	/// <summary>
	/// The clip is checked on fldPlayer but its speed is set on this.playerController; every call
	/// here passes this.playerController.
	/// </summary>
	private void PlayAnimation (FieldPlayerController fldPlayer, string animName, float speed, float fadeLength = 0.0f) {
		if (fldPlayer.charAnim[animName] != null) {
			this.playerController.charAnim [animName].speed = speed;
			this.playerController.charAnim.CrossFade (animName, fadeLength);
		}
	}

    protected static GlobalResources gr = GlobalResources.GLOBAL_RESOURCES;

    protected NetManager netManager;
	protected FieldPlayerManager fldPlManager;
	protected EffectManager effManager;
	protected FieldPlayerController playerController;
    private Transform transform;
    private AttackTest attackTest;

    private SkillState skillState = SkillState.SkillReady;
	/// <summary>
	/// Holds the last state whose entry work has run; Update compares it with skillState to detect
	/// entry.
	/// </summary>
	private SkillState initializedState;
    /// <summary>
    /// When set, reaching this state ends the skill, or moves the limit on to DelayAfterCast if it
    /// is Appears.
    /// </summary>
    private SkillState? limitSkillState;
    /// <summary>
    /// True when posTarget is a real approach target; without it AutoApproach ends at once.
    /// </summary>
    private bool validPosTarget;

    /// <summary>
    /// selectedPosition is the point sent with the invoke and given to the collisions, while
    /// posTarget is where the approach goes and where the character faces.
    /// </summary>
    private Vector3 selectedPosition = Vector3.zero;
    private Vector3 posTarget;
    private FieldPlayer targetPlayer;
    /// <summary>
    /// The target's radius, added to the 1-unit arrival distance of AutoApproach.
    /// </summary>
    private float posTargetRange;
    private bool tgtPosSelected;

    private EffectController usedAdjustEffect;
    protected EffectController usedCastEffect;
    protected EffectController usedInvokeEffect;
    public SkillMotionElement usedSkillMotion;
    public SkillElement UsingSkillElement;
    private int usingSkillItemNo;
    /// <summary>
    /// Both speeds act as time multipliers: a value above 1 shortens the states they scale.
    /// </summary>
    private float currentSpeed = 1.0f;
    private float castSpeed = 1.0f;

    protected float autoApprochStartTime;
    protected float castStartTime;
    protected float invokeStartTime;
    protected float stiffenStartTime;

    private float motionMoveStartTime;
    private MotionMoveElement[] motionMoveUsingElementS;
    private Vector3 baseMotionMoveDirection;
    private int usedMotionMoveIndex;
    private bool isMotionMovedOnce;
    private bool isMotionMoving;
    /// <summary>
    /// Set from the cast or invoke speed at each StartMotionMove and used to scale segment time.
    /// </summary>
    private float motionMoveSpeed;
    private Vector3 previousMasterPosition;
    /// <summary>
    /// The previous root-motion velocity, used to add only its change when gravity is on.
    /// </summary>
    private Vector3 previousAnimationMoveDirection;
    private bool gravityDisable;
    private bool fullgravityDisable;

    /// <summary>
    /// Invoke clip length from PrepareSkillMotion, added to invoke_time.
    /// </summary>
    private float invokeTimeFromMotionTime;
    private SkillAdjustStatus? skill_adjust;

    private Vector3 skillDirection;
}
