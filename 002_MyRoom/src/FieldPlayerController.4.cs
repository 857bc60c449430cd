using UnityEngine;

public partial class FieldPlayerController : MonoBehaviour
{
	/// <summary>
	/// Every frame: the work every character shares, a walk toward the place the server last gave
	/// (others), the move itself and a queued avatar build.
	/// </summary>
	protected virtual void Update()
	{
		// The hit areas follow where the character is this frame.
		damage_area_updated = true;
		updateCommonTask();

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

	/// <summary>Per-frame work shared by every character; the own player adds its own.</summary>
	protected virtual void updateCommonTask()
	{
		if (!isDead)
		{
			attackCollisionManager.Update();
		}
		skillContoroler.Update();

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
}
