using UnityEngine;

public partial class FieldPlayerController : MonoBehaviour
{
	/// <summary>
	/// Every frame: the work every character shares, the next action the server reported and a
	/// walk toward the place it last gave (others), the move itself and a queued avatar build.
	/// </summary>
	protected virtual void Update()
	{
		// The hit areas follow where the character is this frame.
		damage_area_updated = true;
		updateCommonTask();

		if (!isOwnPC)
		{
			UpdateActionInput();
		}

		if (charCtrl != null)
		{
			if (!isOwnPC && !moveToPosFinished)
			{
				DoMobWalking();
			}
			UpdateMove();
		}

		UpdateSetAvatarTask();
	}

	/// <summary>Per-frame work shared by every character (its conditions' time counts down); the own player adds its own.</summary>
	protected virtual void updateCommonTask()
	{
		if (!isDead)
		{
			attackCollisionManager.Update();
		}
		skillContoroler.Update();
		m_condition_manager.UpdateCondition(Time.deltaTime);

		// A roll ends after its time, and its cool time counts from then.
		if (isStepping && Time.time >= stepStartTime + currentStepTime)
		{
			isStepping = false;
			stepCoolStartTime = Time.time;
			moveDirection = Vector3.zero;
		}

		if (isLandingWaiting && Time.time >= landingStartTime + landingWaitTime)
		{
			isLandingWaiting = false;
		}
	}

	/// <summary>Bends a move so it does not run into others; true when it was changed. Only the own player checks.</summary>
	protected virtual bool AdjustVelocity(ref Vector3 vel)
	{
		return false;
	}

	/// <summary>
	/// Moves by moveDirection for this frame: a jump starts rising at jumpSpeed, gravity pulls while
	/// off the ground (not while a skill's motion holds it), the own player keeps out of others'
	/// way, and landing ends the jump.
	/// </summary>
	void UpdateMove()
	{
		if (isJumpRise)
		{
			isJumpRise = false;
			moveDirection.y = jumpSpeed;
		}
		else if (!charCtrl.isGrounded && !isFullStopGravity)
		{
			moveDirection.y -= gravity * Time.deltaTime;
		}

		Vector3 vel = moveDirection * Time.deltaTime;
		if (isOwnPC)
		{
			AdjustVelocity(ref vel);
		}
		charCtrl.Move(vel);

		if (charCtrl.isGrounded && moveDirection.y <= 0f)
		{
			moveDirection.y = 0f;
			if (isJumping)
			{
				jumpCount = 0;
				moveDirection = Vector3.zero;
				isLandingWaiting = true;
				landingStartTime = Time.time;
				AnimPlayWrapper(GetSysMotion(ActionAnimationType.JumpEnd));
			}
		}

		UpdateShadowPosition(transform.position.y);
		UpdateWaterEffect(transform.position.y);
	}
	/// <summary>
	/// Another character's actions as the server reported them, one a frame in the order they came:
	/// a jump or a roll from where it began, a skill at the stage sent (approach, cast or invoke),
	/// an emotion's start or end.
	/// </summary>
	void UpdateActionInput()
	{
		ActionInputType inType = DequeueInputType();
		switch (inType)
		{
			case ActionInputType.JumpFrom:
				TransformWarp(jumpFromPos);
				StartJump(new Vector3(jumpDirectionX, 0f, jumpDirectionZ));
				break;
			case ActionInputType.Rolling:
				TransformWarp(rollingFromPos);
				StartRolling(Quaternion.Euler(rollingRotation));
				break;
			case ActionInputType.AdjustMove:
				StartReserveSkill(inType, SkillState.AutoApproach);
				break;
			case ActionInputType.CastSpell:
				StartReserveSkill(inType, SkillState.Casting);
				break;
			case ActionInputType.InvokeSkill:
				StartReserveSkill(inType, SkillState.Appears);
				break;
			case ActionInputType.EmotionStart:
				StartEmotion(gr.emotionData.find(emotionID, false));
				break;
			case ActionInputType.EmotionEnd:
				EndEmotion();
				break;
		}
	}

	/// <summary>The reserved skill of this kind, run from the stage the server sent.</summary>
	void StartReserveSkill(ActionInputType inType, SkillState state)
	{
		ReserveSkillInfo? info = GetReserveSkillInfo(inType);
		if (!info.HasValue)
		{
			return;
		}
		SkillElement skill = gr.skillData.find(info.Value.skillID, equip_weapon_category, left_weapon_type);
		if (skill == null)
		{
			return;
		}
		TransformWarp(info.Value.position);
		skillContoroler.StartSkillState(skill, state, info.Value.target, info.Value.skill_adjust, info.Value.tgtPosSelected, info.Value.CameraDirection);
	}
}
