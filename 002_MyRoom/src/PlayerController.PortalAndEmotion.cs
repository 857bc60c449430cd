/*
 * Handles what the player character does on the field while walking or rolling. Each walking step
 * sends the position to the server at a limited rate and then checks for a portal touch. The
 * portal touch starts the move that fits the portal's type, by a game command, a warp packet, a
 * confirm dialog or a coroutine. Most move cases lock input through SceneManager.invalidGamePlay
 * and restart a five-second portal cooldown. The file also sends emotion start and end requests,
 * ends an emotion when a hit lands, and keeps the up and down buff icons in step with server
 * status values.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Collections;

public partial class PlayerController : FieldPlayerController
{
	/// <summary>
	/// Runs only from DoWalking, and only while input is not locked and not in portrait mode. The
	/// lock set by a move case is therefore also what stops the next step from starting a second
	/// move.
	/// </summary>
	void CheckPortal()
	{
		// Null means the player stands on no portal. In that case only isPrePortalHit is updated,
		// at the end.
		var portalCtrl = portalManager.GetCollidedPortal(transform.position);

		// ポータルに衝突した
		if (portalCtrl != null && Time.time > portalTouchStartTime + 5f)
		{
			//自動狩り中に入力を代行している間はポータルを通過しない
			if (autoGuideController.IsRunning
				&& autoGuideController.CurrentAutoType == Torrelix.AutoGuide.AutoGuidePlayerController.AutoType.Hunt
				&& autoGuideController.HasSimulateInput)
			{
				// Returning here skips the isPrePortalHit update at the end of the method.
				return;
			}

			// An auto guide that is not feeding input is stopped with a message, and the touch
			// then goes on to be handled as usual.
			if (autoGuideController.IsRunning && !autoGuideController.HasSimulateInput)
			{
				inst.autoGuideController.StopNodeOnError(StringTable.GetStringTable(StringTable.TableData.AUTO_GUIDE_PORTAL_STOP));
			}

			switch (portalCtrl.portalType)
			{
				case PortalController.PortalType.NORMAL:
				case PortalController.PortalType.CHALLENGE:
					// During a tutorial the coroutine handles the move, and none of the normal
					// steps below run.
					if (TutorialManager.inst != null)
					{
						//コルーチンを開始
						StartCoroutine(TutorialPortalTask());
						break;
					}

					if (portalCtrl.toFieldNo > 0)
					{
						//ゲームコマンドを送っている間、画面を操作を受け付けないようにする
						SceneManager.invalidGamePlay = true;
						this.DoIdling();
					}

					// A portal that leads to field 0 does not lock input, so the cooldown is
					// restarted instead, unless the auto guide is running.
					if (portalCtrl.toFieldNo == 0 && !autoGuideController.IsRunning)
					{
						portalTouchStartTime = Time.time;
					}

					var portalPos = portalCtrl.transform.position;

					if (UserRaidUtil.isUserRaidReceptionMap() && portalCtrl.toFieldNo == FieldSpecialInfo.SystemFieldLoby.fieldId)
					{
						UserRaidUtil.ChangeMapUserRaidReception();
						break;
					}

					// A portal with a send position asks for a move to that point in the
					// destination field, with 0 as the last argument. It skips the warp packet.
					Vector3? sendPos = portalCtrl.sendPosition;

					// 送信座標がある
					if (sendPos.HasValue)
					{
						var v = portalCtrl.sendPosition.Value;

						GameCommandApi.RequestCommand(GRCommand.FIELD_GOTO_POSITION, new object[] { portalCtrl.toFieldNo, v.x, v.y, v.z, 0 });
						break;
					}

					// Both values stay 0 unless the player leaves the reception field for the
					// lobby. PlayerPrefs.GetInt also gives 0 when the key is missing.
					int userRaidUidCashData = 0;
					int beforeFieldCashData = 0;

					if (NetManager.inst.channelFieldNo == FieldSpecialInfo.SystemFieldQueDunReception.fieldId
						&& portalCtrl.toFieldNo == FieldSpecialInfo.SystemFieldLoby.fieldId)
					{
						// Each key is the prefix with the main player's number appended, so every
						// character reads its own stored values.
						userRaidUidCashData = PlayerPrefs.GetInt(KeyManager.KEYDATA_USER_RAID_UID + NetManager.inst.mainPlayer.playerNo);
						beforeFieldCashData = PlayerPrefs.GetInt(KeyManager.KEYDATA_GR_BEFORE_FIELD_INDEX + NetManager.inst.mainPlayer.playerNo);
					}

					// The warp packet carries the portal's own position, not the player's.
					netManager.SendPacket
					(
						NetworkDefine.MsgReqPlayerWorldWarpPacket.CreateForm(portalPos.x, portalPos.y, portalPos.z, userRaidUidCashData, beforeFieldCashData),
						true
					);
					break;

				case PortalController.PortalType.EVOLUTION:
					if (portalCtrl.toFieldNo > 0)
					{
						SceneManager.invalidGamePlay = true;
						this.DoIdling();
					}

					// The main UI is hidden before the confirm dialog opens; the handler changes map
					// on yes and gives play and the main UI back on either answer.
					UIManager.MainUIVisible = false;

					YesNoExec.Create(new PortalTouchHandler { portalCtrl = portalCtrl, owner = this }.OnConfirm, StringTable.GetStringTable(StringTable.TableData.CONFIRM), StringTable.GetStringTable(StringTable.TableData.EVOLUTION_PORTAL_CONFIRM));
					break;

				case PortalController.PortalType.QUEST_MAP:
					if (portalCtrl.toFieldNo > 0)
					{
						SceneManager.invalidGamePlay = true;
						this.DoIdling();
					}

					// The cooldown is restarted here because the input lock is cleared again right
					// after the command.
					portalTouchStartTime = Time.time;

					//入場するエントランスの情報を取得
					var ele = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(portalCtrl.toFieldNo, (byte)portalCtrl.toEntransNo);
					// The entrance number is cast to byte for the lookup. If no matching entrance
					// is found, the back-from-quest command is sent with only the field number.
					if (ele != null)
					{
						GameCommandApi.RequestCommand(GRCommand.FIELD_GOTO_ENTRANCE, new object[] { ele.field_no, ele.position_x, ele.position_y, ele.position_z, ele.angle });
					}
					else
					{
						GameCommandApi.RequestCommand(GRCommand.BACKFLIP_BACKFROM_QUEST, new object[] { portalCtrl.toFieldNo });
					}
					// Input is given back as soon as the command has been asked for. From then on,
					// the five-second cooldown is what keeps the same portal from firing again.
					SceneManager.invalidGamePlay = false;
					break;

				case PortalController.PortalType.GRAID_QUEST_NEXT:
					if (portalCtrl.NextQuestID > 0)
					{
						SceneManager.invalidGamePlay = true;
						this.DoIdling();
					}

					portalTouchStartTime = Time.time;
					// Unlike the other cases, this clears the lock it may have just set, before
					// the coroutine starts. Walking steps keep checking portals, and only the
					// cooldown holds off a repeat.
					IGClearner();

					// The check's answer gives play back and restarts the wait for the next touch.
					StartCoroutine(QuestUtil.GraidNextQuestPortalExec(new PortalTouchHandler { portalCtrl = portalCtrl, owner = this }.OnorlaVikTouchDone, portalCtrl.NextQuestID));
					break;

				case PortalController.PortalType.USER_RAID:
					if (portalCtrl.UserRaidUID > 0)
					{
						SceneManager.invalidGamePlay = true;
						this.DoIdling();
					}

					// The reception return info is saved before the raid coroutine starts.
					UserRaidUtil.SaveReceptionBackInfo();
					portalTouchStartTime = Time.time;

					// The raid's answer gives play back (a refused or declined raid may be touched again sooner).
					StartCoroutine(UserRaidUtil.UserRaidPortalExec(new PortalTouchHandler { portalCtrl = portalCtrl, owner = this }.OnorlaVikTouchResult, portalCtrl.UserRaidUID));
					break;

				case PortalController.PortalType.ETC:
					if (portalCtrl.toFieldNo > 0)
					{
						SceneManager.invalidGamePlay = true;
						this.DoIdling();
					}

					portalTouchStartTime = Time.time;

					//ポータル種別がETCだった場合（ランキングから入るカジノの場合）
					//入場するエントランスの情報を取得
					var ele2 = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(portalCtrl.toFieldNo, (byte)portalCtrl.toEntransNo);
					if (ele2 != null)
					{
						GameCommandApi.RequestCommand(GRCommand.FIELD_GOTO_ENTRANCE, new object[] { ele2.field_no, ele2.position_x, ele2.position_y, ele2.position_z, ele2.angle });
					}
					else
					{
						// Without an entrance record, the move goes to the field itself and not to
						// a set position.
						GameCommandApi.RequestCommand(GRCommand.FIELD_GOTO_FIELD, new object[] { portalCtrl.toFieldNo });
					}
					SceneManager.invalidGamePlay = false;
					break;
			}
		}

		isPrePortalHit = portalCtrl != null;
	}

	public override void DoWalking(Vector3 inputDirection)
	{
		base.DoWalking(inputDirection);

		// 送信時刻が一定時間経ってる場合
		if (Time.time - m_sent_time > 0.5f)
		{
			// The position sent is one input step ahead of the current position.
			SendPosToNetwork(transform.position + inputDirection);
		}

		//画面操作を受け付けない間はポータル判定をしない
		if (SceneManager.invalidGamePlay)
			return;

		//縦モードの場合はポータル判定をしない
		if (GameSystem.inst.portraitMode)
			return;

		CheckPortal();
	}

	// The input lock a portal set while its move is asked for is let go again, as the quest map
	// and ETC portals do after their command.
	private void IGClearner()
	{
		SceneManager.invalidGamePlay = false;
	}

	//チュートリアルでのポータル移動
	private IEnumerator TutorialPortalTask()
	{
		// The collided portal is looked up again when the coroutine starts, not passed in from
		// CheckPortal.
		yield return new PortalTouchRoutine { portalCtrl = portalManager.GetCollidedPortal(transform.position), owner = this };
		yield break;
	}

	public override void StartRolling(Quaternion rotation)
	{
		base.StartRolling(rotation);

		// The angles are read after base.StartRolling, so the packet carries the rotation as it
		// stands after that call.
		var lastRot = transform.rotation;
		var euler = lastRot.eulerAngles;

		// The plain position is sent before the rolling packet.
		SendPosToNetwork(transform.position);

		netManager.SendRolling(euler.x, euler.y, euler.z, transform.position.x, transform.position.y, transform.position.z);
	}

	//エモーション：開始※NetAnimatorより
	private void SendStartEmotion(EmotionElement in_emotionEle)
	{
		// The random value stored by SetEmotionStartFrom is sent along with the request. The
		// idling time is pushed emotionUpdateWaitTime seconds ahead.
		netManager.SendPacket(new EmotionRequest(in_emotionEle.emotion_no, in_emotionEle.loopFlag, emotion_effect_random_value), true);
		emotionIdlingResTime = Time.time + emotionUpdateWaitTime;
	}
	//エモーション：終了※NetAnimatorより
	private void SendEndEmotion(bool flag)
	{
		// Emotion number 0 with the loop flag is the end request.
		netManager.SendPacket(new EmotionRequest(0, flag, 0), true);
	}

	//※使用先：ネットマネージャより参照
	//指定アクションタグ名に関連づけされているエモーションを再生する
	public override void SetEmotionStartFrom(int emotionNo, int emotion_effect_random_value)
	{
		// An emotion request is ignored while any action or boarding is in progress.
		if (isAnyAction())
		{
			return;
		}

		//騎乗中はエモーションできない
		if (IsBoarding)
		{
			return;
		}

		//アクタの納刀状態解除
		if (isSheathMotion)
		{
			SheatheCancel();
		}

		//エフェクトを出さないランダムな値をバインドしておく
		this.emotion_effect_random_value = emotion_effect_random_value;
		// emotionEle is replaced by the lookup result even when that result is null.
		// StartHitMotion relies on this field.
		emotionEle = GlobalResources.GLOBAL_RESOURCES.emotionData.find(emotionNo, false);
		if (emotionEle != null)
		{
			StartEmotion(emotionEle);
		}
	}

	//※使用先：ネットマネージャより参照
	/// <summary>
	/// セッティングしているエモーションを中止させる。
	/// 終了を知らせるメッセージがサーバーから返ってくる。
	/// </summary>
	public override void SetEmotionEndFrom()
	{
		//騎乗中はエモーションを終了できない
		if (IsBoarding)
		{
			return;
		}

		EndEmotion();
	}

	public override void StartHitMotion()
	{
		// With super armor, a hit leaves a running emotion untouched.
		if (!IsSuperArmor)
		{
			//エモーションが設定されている場合は、ヒットモーションでキャンセルするように設定する
			if (emotionEle != null)
			{
				if (isEmotioning)
				{
					// The end request is sent before the base hit motion starts.
					SendEndEmotion(emotionEle.loopFlag);
				}
			}
		}

		base.StartHitMotion();
	}

	public void SetControlSetting(bool in_Flag)
	{
		useAutoAdjust = in_Flag;
		// The camera is re-initialised on every call before it is switched on or off.
		var cam = CommonUtilBase.FindUnityComponent<TargetCameraWork>();
		cam.TargetInit();
		cam.isEnabled = useAutoAdjust;
	}

	//バフアイコンを更新する処理一式
	public override void SetServerStatus_moveSpeed(float value)
	{
		base.SetServerStatus_moveSpeed(value);
		// Each speed or rate status has its own buff icon id, from 101 up to 107.
		BuffIconSet(101, value);
	}

	public override void SetServerStatus_attackSpeed(float value)
	{
		base.SetServerStatus_attackSpeed(value);
		BuffIconSet(102, value);
	}

	public override void SetServerStatus_coolSpeed(float value)
	{
		base.SetServerStatus_coolSpeed(value);
		BuffIconSet(103, value);
	}

	public override void SetServerStatus_castSpeed(float value)
	{
		base.SetServerStatus_castSpeed(value);
		BuffIconSet(104, value);
	}

	public override void SetServerStatus_chargeSpeed(float value)
	{
		base.SetServerStatus_chargeSpeed(value);
		BuffIconSet(105, value);
	}

	public override void SetServerStatus_rangeRate(float value)
	{
		base.SetServerStatus_rangeRate(value);
		BuffIconSet(106, value);
	}

	public override void SetServerStatus_collisionRate(float value)
	{
		base.SetServerStatus_collisionRate(value);
		BuffIconSet(107, value);
	}

	public void BuffIconSet(byte target, float value, bool isReset = false)
	{
		// The same target has an up and a down icon, and both are removed first. Then at most one
		// is added: 0.2 adds the up icon, -0.1 adds the down icon, and 0 leaves neither.
		BuffIconElement upElement = GlobalResources.GLOBAL_RESOURCES.buffIconData.Get(target, true);
		BuffIconElement downElement = GlobalResources.GLOBAL_RESOURCES.buffIconData.Get(target, false);

		if (upElement != null)
		{
			GameSystem.inst.statusEffectData.Delete(upElement.icon_name, upElement.id);

			if (value > 0.0f)
			{
				GameSystem.inst.statusEffectData.Add(upElement.icon_name, upElement.id, isReset);
			}
		}

		if (downElement != null)
		{
			GameSystem.inst.statusEffectData.Delete(downElement.icon_name, downElement.id);

			if (value < 0.0f)
			{
				GameSystem.inst.statusEffectData.Add(downElement.icon_name, downElement.id, isReset);
			}
		}
	}

	public void SetLoginBornusBuf(float dispTime, bool effCreate, BuffIconElement.Target target)
	{
		// Only the up icon is used for these bonuses, and nothing happens when it is missing.
		BuffIconElement upElement = GlobalResources.GLOBAL_RESOURCES.buffIconData.Get((byte)target, true);
		if (upElement == null)
		{
			return;
		}

		if (dispTime > 0.0f)
		{
			//無限じゃないなら
			GameSystem.inst.statusEffectData.Add(upElement.icon_name, upElement.id, true, dispTime);
		}

		// The effect can be created even when dispTime is 0 or less and no icon was added.
		if (effCreate)
			EffectManager.inst.MakeEffect("Prefabs/Effect/CommonEffect/E_RB_LOGIN_BONUS_indicator", this.transform.position, Quaternion.identity);
	}

	//初期ロードの際に取得したキャラのボーナス情報からアイコンを登録してあげるの巻
	public void SetLoginBornusBuf(CharSpecialBonusInfo info)
	{
		// Only bonuses with time left get an icon, and no effect is made.
		if (info.dropup_rest_sec > 0)
		{
			SetLoginBornusBuf(info.dropup_rest_sec, false, BuffIconElement.Target.DROP_UP);
		}

		if (info.expup_rest_sec > 0)
		{
			SetLoginBornusBuf(info.expup_rest_sec, false, BuffIconElement.Target.EXP_UP);
		}

		if (info.statusup_rest_sec > 0)
		{
			SetLoginBornusBuf(info.statusup_rest_sec, false, BuffIconElement.Target.STATUS_UP);
		}
	}

	// Move Objectへ移動する
	private void SendMoveObjectPos(EmotionElement ele)
	{
		GameObject obj;
		// Emotions without an action tag do not move the player.
		if (ele.action_tag_name != string.Empty)
		{
			obj = SceneManager
				.objectManager
				.GetNearPosObject(transform.position, 2f, ele.action_tag_name);

			if (obj != null)
			{
				Vector3 pos = obj.transform.position;
				var objType = ObjectManager.GetObjType(ele.action_tag_name);
				if (objType == ObjectManager.ObjType.Chair)
				{
					// A chair gives its seat position instead of its own position. The move is
					// sent with the object's rotation, so the player is turned to face as the
					// object does.
					pos = ObjectManager.GetSitInChairPos(obj.transform);
				}
				netManager.SendMove(pos, obj.transform.rotation.eulerAngles);
			}
		}
	}
}
