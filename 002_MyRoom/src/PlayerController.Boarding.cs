/*
 * Handles talking to NPCs and riding a mounted weapon: it finds the NPC in front of the player,
 * starts and ends boarding with a synced emotion, and runs the per-frame boarding loop. Boarding
 * must run before BoardingUpdate, since the loop reads boardingWeapon on every frame. Each frame
 * can leave on death or the back key, then handles skill input through UpdateBoardingTouchSkill,
 * BookingSkill and BoardingStartSkill. It then aims the weapon, puts the player on the seat, moves
 * the camera and sends movement over the network. The last-sent position, rotation and time and
 * the reserved chain flags are state shared between frames.
 */
using System;
using System.Linq;
using UnityEngine;
using UGUI;

public partial class PlayerController : FieldPlayerController
{
	/// <summary>
	/// Searches only in portrait mode or when the conversation key is pressed. It returns the
	/// nearest NPC by 3D distance whose TALK_NPC_RADIUS circle touches the XZ segment from the
	/// player to a point TALK_NPC_DISTANCE ahead. It returns null when there is none.
	/// </summary>
	NPCController GetTalkNPC()
	{
		NPCController ret = null;
		float vdmVal = 0f;

		if (GameSystem.inst.portraitMode || PadInput.GetKeyDown(PadInput.Axes.Conversation))
		{
			foreach (NPCController npc in SceneManager.npcManager)
			{
				float npcY = 2f;
				// Skips NPCs 2 or more units above or below the player; for example, a player at
				// y=0 skips an NPC at y=2.5.
				if(npcY <= Mathf.Abs(transform.position.y - npc.transform.position.y))
					continue;
				
				if (!npc.IsForceDisp)
					continue;
				
				Vector2 pos1 = new Vector2(transform.position.x, transform.position.z);
				Vector3 forwardPos = transform.position + transform.forward * TALK_NPC_DISTANCE;
				Vector2 pos2 = new Vector2(forwardPos.x, forwardPos.z);
				Vector2 posn = new Vector2(npc.transform.position.x, npc.transform.position.z);
				Vector3 vdm = transform.position - npc.transform.position;
				// The hit test runs only for the first candidate or for one closer than the
				// current best.
				if (ret == null || vdm.magnitude < vdmVal)
				{
					if (LineCircleHitTest(pos1, pos2, posn, TALK_NPC_RADIUS))
					{
						ret = npc;
						vdmVal = vdm.magnitude;
					}
				}
			}
		}
		
		if (ret != null)
			return ret;
		return null;
	}
	
	/// <summary>
	/// Despite the "unit" names, the vectors are not normalized. It compares the squared distance
	/// from the centre to the segment with the squared radius. Example: segment (0,0)-(4,0), centre
	/// (2,1), r=1 gives dotVp=16, dotV=8, projection distance 5-64/16=1, so it is a hit.
	/// </summary>
	bool LineCircleHitTest(Vector2 aV0, Vector2 aV1, Vector2 aCircleCenter, float aCircleRadius)
	{
		float radius2 = aCircleRadius * aCircleRadius;
		
		// 線分の単位ベクトル
		Vector2 unitV = aV1 - aV0;
		// 線分始点から円の中心への単位ベクトル
		Vector2 unitVcircle = aCircleCenter - aV0;
		// 点の中心と線分の射影との距離計算用
		float dotVp = Vector2.Dot(unitV, unitV);
		float dotV = Vector2.Dot(unitV, unitVcircle);
		float projectionDistance2 = Vector2.Dot(unitVcircle, unitVcircle) - (dotV / dotVp) * dotV;
		
		// A negative dot product means the centre lies behind the start, so the start point is the
		// nearest point.
		if (dotV < 0.0f)
		{
			// 円の中心と線分始点の距離
			float dis2 = Vector2.Dot(unitVcircle, unitVcircle);
			return dis2 <= radius2;
		}
		else if (dotVp < dotV)
		{
			// 円の中心と線分終点の距離
			Vector2 unitVpc = aCircleCenter - aV1;
			float dis2 = Vector2.Dot(unitVpc, unitVpc);
			return dis2 <= radius2;
		}
		// 射影と円の中心の距離
		return projectionDistance2 <= radius2;
	}

	public InstallationWeapon.InstallationWeaponController boardingWeapon { get; protected set; }

	public void Boarding(InstallationWeapon.InstallationWeaponController weaponCon)
	{
		// Ends any running emotion, locally and over the network, before starting the weapon's
		// boarding emotion.
		boardingWeapon = weaponCon;
		#region エモーション
		
		if (isEmotioning == true)
		{
			SendEndEmotion(emotionEle.loopFlag);
			EmotionInit();
		}
		
		boardingEmotion = GlobalResources.GLOBAL_RESOURCES.emotionData.find(weaponCon.weaponInfo.boardingEmotionID, false);
		StartEmotion(boardingEmotion);
		SendStartEmotion(boardingEmotion);
		#endregion
		
		IsBoarding = true;
		// Clearing isDeplaningNow lets BoardingUpdate run again.
		isDeplaningNow = false;
	}

	public void Deplaning()
	{
		// Calling this when not boarding does nothing.
		if (!IsBoarding)
		{
			return;
		}

		boardingWeapon = null;

		#region エモーション
		
		EndEmotion();
		
		if (boardingEmotion != null)
		{
			// Sends the end using the loop flag of the emotion started in Boarding.
			SendEndEmotion(boardingEmotion.loopFlag);
		}
		#endregion
		
		IsBoarding = false;
	}
	
	private void BoardingUpdate()
	{
		if (isDeplaningNow)
		{
			return;
		}
		
		// Death and the back key are checked before any use of the weapon, so those frames skip
		// aiming, camera and network work.
		if (isDead)
		{
			BoardingDead();
			return;
		}
		
		if (CheckBoardingBackKey())
		{
			StartDeplaning();
			return;
		}
		
		BoardingSkillExec();
		
		Vector2 analog = GetBoardingInput();
		if (analog != Vector2.zero)
		{
			boardingWeapon.SetRotate(analog);
		}
		
		transform.eulerAngles = boardingWeapon.transform.eulerAngles;
		
		transform.position = boardingWeapon.seatTrans.position;
		
		// The camera looks from the barrel toward the muzzle; the last argument is the height span
		// (max minus min), not the max.
		playerCamera.SetLookAtAndPos(boardingWeapon.gunBarrelTrans.position,
		                             boardingWeapon.muzzleTrans.position,
		                             boardingWeapon.gunBarrelTrans,
		                             boardingWeapon.weaponInfo.minCameraHegiht,
		                             boardingWeapon.weaponInfo.maxCameraHegiht -
		                             boardingWeapon.weaponInfo.minCameraHegiht);
		
		// Sends when position or rotation changed, or as a heartbeat once more than 0.5 s of real
		// time has passed.
		if (m_sent_pos != transform.position ||
		    sent_rotate != boardingWeapon.rotate ||
		    ((Time.realtimeSinceStartup - m_sent_time) > 0.5f))
		{
			SendBoardingNetWork(transform.position, boardingWeapon.rotate);
		}
		
		BoardingEmotionExec();
		BoardingUpdateCommonTask();
	}
	
	private Vector2 GetBoardingInput()
	{
		// Analog stick 0 wins; only when it is idle is stick 1 read, and then refreshed.
		Vector2 analog = TouchButtonManager.GetAnalogData(0);
		if (analog == Vector2.zero)
		{
			analog = TouchButtonManager.GetAnalogData(1);
			TouchButtonManager.AnalogRefresh(1);
		}
		
		return analog;
	}
	
	private void BoardingDead()
	{
		InstallationWeapon.InstallationWeaponExec.InitBoarding();
	}
	
	private void BoardingUpdateCommonTask()
	{
		if (!isDead)
		{
			// On landing during an attack, skill_type 2 only resets jumpCount; any other skill is
			// stopped.
			if (skillContoroler.isAttacking() &&
			    isJumping &&
			    charCtrl.isGrounded &&
			    moveDirection.y <= 0f)
			{
				if (skillContoroler.UsingSkillElement.skill_type == 2)
				{
					jumpCount = 0;
				}
				else
				{
					skillContoroler.StopSkill();
				}
			}
			
			attackCollisionManager.Update();
		}
		
		skillContoroler.Update();
		// The chain history is kept only while an attack is running.
		if (skillContoroler.isAttacking() == false)
		{
			skillChainLog.Clear();
			skillChainLogCnt = 0;
		}
		
		if (isRreviving && deadRemTime <= Time.realtimeSinceStartup)
		{
			isRreviving = false;
		}
	}

	private void SendBoardingNetWork(Vector3 pos, Vector3 rot)
	{
		// Stores what was sent, so that BoardingUpdate can compare against it next frame.
		m_sent_pos = pos;
		sent_rotate = rot;
		
		m_sent_time = Time.realtimeSinceStartup;
		netManager.SendMove(m_sent_pos, rot);
	}
	
	private void BoardingSkillExec()
	{
		SkillInstance touchSkill = null;
		float touchTime = 0f;
		
		UpdateBoardingTouchSkill((sSkill, sTouchTime) =>
		                         {
			touchSkill = sSkill;
			touchTime = sTouchTime;
		});
		
		// With no usable skill and no attack running, pending continuous and chain reservations
		// are dropped.
		if (touchSkill != null && touchSkill.IsReadyInput)
		{
			int chargeLv = BookingSkill(touchSkill, touchTime);
			if (skillContoroler.isAttacking() == false)
			{
				reservedContinuous = false;
				reservedChain = false;
			}
			
			playerCamera.SetWeaponShake(timeT, length, reverceTime);
			
			BoardingStartSkill(touchSkill, chargeLv, null,
			                   boardingWeapon.muzzleTrans.rotation.eulerAngles, boardingWeapon.muzzleTrans.position);
		}
		else if (skillContoroler.isAttacking() == false)
		{
			reservedContinuous = false;
			reservedChain = false;
		}
	}

	private int BookingSkill(SkillInstance bookingSkill, float touchTime)
	{
		var adjSbi = GetSkillAdjustStatus(bookingSkill.skillitem.skill_item_no);
		
		//チャージ時間を加味して、使用するチャージレベルを取得する
		//使用待機時間もチャージレベルに加味する
		float calcTouchTime = Mathf.Max(touchTime, Time.realtimeSinceStartup - bookingSkill.CoolEndTime);
		int chargeLv = bookingSkill.GetChargeLv(calcTouchTime, adjSbi);

		// Cooldown starts before any return path, even when 0 is returned.
		ShortCutManager.m_inst.SkillCoolingAdd(bookingSkill);
		
		if (skillContoroler.isAttacking() == false)
		{
			return chargeLv;
		}
		
		if ((skillContoroler.CheckSkillState(SkillState.Appears) == false) &&
		    (skillContoroler.CheckSkillState(SkillState.DelayAfterCast) == false))
		{
			// While attacking, input is only buffered during the Appears or DelayAfterCast states.
			return 0;
		}
		
		//連続攻撃予約は、通常攻撃中だけ有効とする
		if (skillChainLog[skillChainLogCnt - 1] == bookingSkill &&
		    skillContoroler.UsingSkillElement != null &&
		    skillContoroler.UsingSkillElement.derivation_type == 1)
		{
			reservedContinuous = true;
			return 0;
		}
		
		// Any other skill is queued as the next chain with its charge level.
		reservedChainSkill = bookingSkill;
		reservedChain = true;
		reservedChainChargeLv = chargeLv;
		
		return chargeLv;
	}
	
	private void UpdateBoardingTouchSkill(System.Action<SkillInstance, float> dst)
	{
		if (dst == null)
		{
			dst = (sSkill, sTouchTime) => { };
		}
		
		SkillInstance touchSkill = null;
		
		float touchTime = 0f;
		// Button i maps to ButtonType 1+i. A release on an enabled skill button selects it, and
		// later buttons overwrite earlier ones.
		for (int i = 0; i < shortcutButtonS.Length; i++)
		{
			SkillInstance tempSkill = shortcutButtonS[i].skillInstance;
			if (shortcutButtonS[i].kind != ShortcutKind.Skill)
			{
				continue;
			}
			
			if (tempSkill == null)
			{
				continue;
			}
			
			if (TouchButtonManager.Off((TouchButtonManager.ButtonType)(1 + i)) &&
			    shortcutButtonS[i].pressCancel == false &&
			    shortcutButtonS[i].IsUnavailable == false &&
			    shortcutButtonS[i].notUseButton == false)
			{
				//機能スキルが使われた場合は搭乗をやめる
				if (tempSkill.SkillItemNo >= 94 &&
				    tempSkill.SkillItemNo <= 96)
				{
					StartDeplaning();
					TouchButtonManager.ButtonRefresh();
					return;
				}
				
				touchSkill = tempSkill;
				touchTime = shortcutButtonS[i].TouchedTime;
			}
			
			// Cooldown and charge display update for every skill button, pressed or not.
			shortcutButtonS[i].SetSkillCoolTime(tempSkill.CoolStartTime, tempSkill.CoolEndTime);
			
			UpdateSkillCharge(shortcutButtonS[i]);
		}
		
		dst(touchSkill, touchTime);
		
		TouchButtonManager.ButtonRefresh();
	}

	void UpdateSkillCharge(UGUI.SkillTouchButtonController touchButton)
	{
		var adjSbi = GetSkillAdjustStatus(touchButton.skillInstance.skillitem.skill_item_no);
		
		// Clears the gauge when the button is not held or the skill has no charge levels.
		if (!touchButton.isPressing)
		{
			touchButton.SetChargeTime(0, 0);
			return;
		}
		
		if (touchButton.skillInstance.maxChargeLv <= 0)
		{
			touchButton.SetChargeTime(0, 0);
			return;
		}
		
		int chargeLv = touchButton.skillInstance.GetChargeLv(touchButton.TouchedTime, adjSbi);
		
		// チャージしていない
		if (chargeLv == 0)
		{
			// At level 0 the gauge runs from touch start to touch start plus level 0's duration.
			touchButton.SetChargeTime(touchButton.TouchStartTime,
			                          touchButton.skillInstance.GetChargeTime(chargeLv, adjSbi) +
			                          touchButton.TouchStartTime);
			return;
		}
		
		// 最大チャージを超えた時
		if (chargeLv > 0 && chargeLv >= touchButton.skillInstance.maxChargeLv)
		{
			// Creates the max-charge effect; the gauge is then cleared.
			if (touchButton.chargeLv <= touchButton.skillInstance.maxChargeLv)
			{
				touchButton.ChargeEffectCreate(touchButton.skillInstance.maxChargeLv);
			}
			touchButton.SetChargeTime(0, 0);
			return;
		}
		
		// The current level's window starts after all lower levels. For example, touch start 10
		// with durations 0.5 and 0.7 at chargeLv 2 gives a start of 11.2.
		float startTime = touchButton.TouchStartTime;
		for (int lv = chargeLv - 1; lv >= 0; --lv)
		{
			startTime += touchButton.skillInstance.GetChargeTime(lv, adjSbi);
		}
		
		touchButton.SetChargeTime(startTime,
		                          touchButton.skillInstance.GetChargeTime(chargeLv, adjSbi) + startTime);
	}
}
