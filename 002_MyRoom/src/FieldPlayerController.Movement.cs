/*
 * Handles a field character's movement: it adjusts a proposed velocity so the character cannot
 * overlap others, and it starts jump, idle, walk, mob walk and roll states. AdjustVelocity_PC
 * checks other players first and then mobs, and hands each candidate to HitCheck. HitCheck pushes
 * vel out on the ground plane, and the scan stops at the first character that blocks. The state
 * starters set moveDirection and play animations through the wrappers. StartRolling sets
 * isStepping, which makes the collision scan skip every player and most mobs.
 */
using UnityEngine;
using System;

public partial class FieldPlayerController : MonoBehaviour
{
	protected virtual bool AdjustVelocity_PC(ref Vector3 vel)
	{
		// Returns true as soon as one character blocks the move; HitCheck may change vel through
		// the ref parameter. Players pass through each other on WvW servers.
		bool isWvWServer = GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo);
		// Probes the position the character would reach after applying vel.
		Vector3 probePos = base.transform.position + vel;
		// Raises the probe point to the view model's height so the hit check is made at body
		// height, not at the feet (at the feet while no avatar gives the view model yet).
		if (this.viewModelTrans != null)
		{
			probePos.y += this.viewModelTrans.position.y - base.transform.position.y;
		}
		// The vertical tolerance is three collision heights, so characters standing on slightly
		// different ground still block each other.
		float hitHeight = this.colisionHeight * 3f;
		// While rolling, or using a skill flagged to ignore user collision, players never block,
		// and mobs block only when they are marked not_slip_through_by_skill.
		bool slipThrough = this.isStepping || (this.skillContoroler.isAttacking() && this.skillContoroler.UsingSkillElement.ignore_user_collision);
		// Player-versus-player blocking is also off while a TowerAttackController instance exists.
		if (!isWvWServer && SceneManager.opcManager != null && TowerAttackController.m_inst == null && !slipThrough)
		{
			foreach (FieldPlayerController fieldPlayerController in SceneManager.opcManager)
			{
				if (!fieldPlayerController.isRendering)
				{
					continue;
				}
				// Only characters on a different, real team block; same-team and NONE-team
				// characters are passed through.
				if (fieldPlayerController.fieldPlayer.teamType == this.fieldPlayer.teamType)
				{
					continue;
				}
				if (fieldPlayerController.fieldPlayer.teamType == GameConstants.TeamType.NONE)
				{
					continue;
				}
				if (fieldPlayerController.IsDead)
				{
					continue;
				}
				if (this.HitCheck(fieldPlayerController, probePos, hitHeight, ref vel))
				{
					return true;
				}
			}
		}
		if (SceneManager.mobManager != null)
		{
			foreach (FieldPlayerController mobController in SceneManager.mobManager)
			{
				// A mob with no monster data is also passed through while slipping.
				if (slipThrough && (mobController.monster == null || !mobController.monster.not_slip_through_by_skill))
				{
					continue;
				}
				if (!mobController.isRendering)
				{
					continue;
				}
				if (mobController.fieldPlayer.teamType == this.fieldPlayer.teamType)
				{
					continue;
				}
				if (mobController.fieldPlayer.teamType == GameConstants.TeamType.NONE)
				{
					continue;
				}
				if (mobController.IsDead)
				{
					continue;
				}
				if (this.HitCheck(mobController, probePos, hitHeight, ref vel))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>True when the character at pos overlaps fpc within height; vel is then pushed out of fpc on the ground plane.</summary>
	protected bool HitCheck(FieldPlayerController fpc, Vector3 pos, float height, ref Vector3 vel)
	{
		Vector3 other = fpc.viewModelTrans.position;
		// For example, with height 3, a character 4 units above pos never blocks.
		if (Mathf.Abs(other.y - pos.y) > height)
		{
			return false;
		}
		Vector3 vtmp = pos - other;
		vtmp.y = 0f;
		// r is the overlap depth on the ground plane. With radii 0.5 and 0.5 and a distance of
		// 0.6, r is 0.4, and vel is pushed 0.4 directly away from fpc. At zero distance the
		// direction is the zero vector, so vel is unchanged but a hit is still reported.
		float r = (fpc.colisionRadius + this.colisionRadius) - vtmp.magnitude;
		if (r <= 0f)
		{
			return false;
		}
		vel += vtmp.normalized * r;
		return true;
	}

	/// <summary>The hit cylinder (colisionRadius, colisionHeight) as a box around the feet, in local space.</summary>
	public Bounds CalculateHitBounds()
	{
		// The centre sits at half height, so the box runs from the feet to the top. For example,
		// radius 0.5 and height 2 give centre (0,1,0) and size (1,2,1).
		return new Bounds(new Vector3(0f, this.colisionHeight * 0.5f, 0f), new Vector3(this.colisionRadius * 2f, this.colisionHeight, this.colisionRadius * 2f));
	}

	public virtual void StartJump(Vector3 inputDirection)
	{
		float speed = inputDirection.magnitude > 0.5f ? this.runSpeed : this.walkSpeed;
		// The first jump from the ground counts as 1, and each jump started while already airborne
		// adds one.
		this.jumpCount = ((!this.isJumping) ? 1 : (this.jumpCount + 1));
		// The floor's per-frame displacement is divided by deltaTime to turn it into a velocity,
		// so the jump keeps the moving floor's motion.
		this.moveDirection = inputDirection * speed + this.moveFloor.moveDelta / Time.deltaTime;
		this.isJumpRise = true;
		this.InitWeaponTrans();
		this.AnimPlayWrapper(this.GetSysMotion(FieldPlayerController.ActionAnimationType.JumpBegin));
		this.jumpStartHeight = base.transform.position.y;
		// The start time is set back one frame, so the current frame counts as part of the jump.
		this.jumpStartTime = Time.time - Time.deltaTime;
		this.waterSplashNeedShowOnFrame = this.GetWaterHeight(ref this.waterSplashPrePos);
		this.jumpRevisionFlag = false;
	}

	public virtual void DoIdling()
	{
		this.moveDirection = Vector3.zero;
		if (this.blowedEnable)
		{
			this.InitWeaponTrans();
			this.AnimPlayWrapper(this.GetSysMotion(FieldPlayerController.ActionAnimationType.Blowed));
		}
		else if (this.hitMotionRestTime <= 0f)
		{
			// Standby plays only after any hit reaction has run out.
			this.AnimCrossFadeWrapper(this.GetSysMotion(FieldPlayerController.ActionAnimationType.Standby), 0.2f);
		}
	}

	public virtual void DoMobIdling()
	{
		if (this.blowedEnable)
		{
			this.InitWeaponTrans();
			this.AnimPlayWrapper(this.GetSysMotion(FieldPlayerController.ActionAnimationType.Blowed));
		}
		else if (this.hitMotionRestTime <= 0f)
		{
			base.transform.rotation = Quaternion.Euler(this.moveEndRot);
			this.InitWeaponTrans();
			this.AnimCrossFadeWrapper(this.GetSysMotion(FieldPlayerController.ActionAnimationType.Standby), 0.2f);
		}
		this.moveDirection = Vector3.zero;
	}

	public virtual void DoWalking(Vector3 inputDirection)
	{
		float speed;
		if (inputDirection.magnitude > 0.5f)
		{
			speed = this.runSpeed;
			this.InitWeaponTrans();
			this.AnimCrossFadeWrapper(this.GetSysMotion(FieldPlayerController.ActionAnimationType.Run), 0.2f);
		}
		else
		{
			speed = this.walkSpeed;
			this.InitWeaponTrans();
			this.AnimCrossFadeWrapper(this.GetSysMotion(FieldPlayerController.ActionAnimationType.Walk), 0.2f);
		}
		this.moveDirection = inputDirection * speed;
		base.transform.LookAt(base.transform.position + this.moveDirection);
	}

	public virtual void DoMobWalking()
	{
		float speed;
		Vector3 toTarget = this.moveToPos - base.transform.position;
		// 0.0625 is 0.25 squared, so the walk ends within 0.25 units horizontally.
		if (new Vector2(toTarget.x, toTarget.z).sqrMagnitude >= 0.0625f)
		{
			this.moveDirection = this.moveToPos - base.transform.position;
			// Doubling the offset chooses the speed. With walkSpeed 2, a distance of 1.5 becomes
			// 3, so the mob runs; a distance of 0.8 becomes 1.6, so it walks.
			this.moveDirection /= 0.5f;
			speed = ((this.moveDirection.magnitude <= this.walkSpeed) ? this.walkSpeed : this.runSpeed);
			this.moveDirection.Normalize();
			this.moveDirection *= speed;
			Vector3 lookTarget = base.transform.position + this.moveDirection;
			// Flattening the target keeps the mob upright while it turns.
			lookTarget.y = base.transform.position.y;
			base.transform.LookAt(lookTarget);
			if (speed != this.walkSpeed)
			{
				this.AnimCrossFadeWrapper(this.GetSysMotion(FieldPlayerController.ActionAnimationType.Run), 0.2f);
			}
			else
			{
				this.AnimCrossFadeWrapper(this.GetSysMotion(FieldPlayerController.ActionAnimationType.Walk), 0.2f);
			}
			this.InitWeaponTrans();
		}
		else
		{
			this.moveToPosFinished = true;
			if (this.moveFloor.onMoveFloor)
			{
				this.moveToPos = base.transform.position;
			}
			else
			{
				// Moves the remaining short offset at once through the CharacterController.
				this.charCtrl.Move(toTarget);
			}
			this.moveDirection = Vector3.zero;
		}
		if (this.fieldPlayer.playerType == GameConstants.PlayerType.NPC)
		{
			this.TransformWarp(this.moveToPos);
		}
	}

	public void StartRolling(Vector3 inputDirection)
	{
		// Weak input keeps the current facing.
		if (inputDirection.magnitude > 0.1f)
		{
			this.StartRolling(Quaternion.LookRotation(inputDirection));
		}
		else
		{
			this.StartRolling(base.transform.rotation);
		}
	}

	public virtual void StartRolling(Quaternion rotation)
	{
		float speed;
		base.transform.rotation = rotation;
		this.moveDirection = base.transform.rotation * Vector3.forward;
		speed = this.stepSpeed;
		// The lift is added before scaling. With stepJumpSpeed 0.5 and stepSpeed 10, forward
		// (0,0,1) becomes (0,5,10).
		this.moveDirection.y = this.moveDirection.y + this.stepJumpSpeed;
		this.moveDirection *= speed;
		// Invincibility lasts 0.1 seconds longer than the step, plus the status bonus.
		this.invincible_resttime = this.stepTime + 0.1f + this.finalStatus.rolling_invincibleTimeAdd;
		this.currentStepTime = this.stepTime;
		this.isStepping = true;
		this.stepStartTime = Time.time;
		this.InitWeaponTrans();
		this.AnimPlayWrapper(this.GetSysMotion(FieldPlayerController.ActionAnimationType.Step));
	}
}
