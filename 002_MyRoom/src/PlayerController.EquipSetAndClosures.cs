/*
 * Covers a player's boarding, deplaning and back-key checks, switching to the next saved equipment
 * or avatar set, swapping the moving-floor controller, and loading skill-boost data, plus small
 * helper classes for loaded motion clips, buff replies, portal answers and a hand-written tutorial
 * portal prompt. Set changes share waitAvaterSet, which blocks a second change until the server
 * call returns. The portal helpers write the owner's portalTouchStartTime and turn
 * SceneManager.invalidGamePlay off again when they finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UGUI;

public partial class PlayerController : FieldPlayerController
{
	/// <summary>
	/// On the first call this starts the emotion locally and sends it. Later calls resend position,
	/// weapon rotation and the emotion once emotionIdlingResTime has passed.
	/// </summary>
	void BoardingEmotionExec()
	{
		if(!isEmotioning)
		{
			StartEmotion(boardingEmotion);
			SendStartEmotion(boardingEmotion);
		}
		else if(emotionIdlingResTime < Time.time)
		{
			if(boardingEmotion != null)
			{
				SendBoardingNetWork(transform.position,boardingWeapon.rotate);
				SendStartEmotion(boardingEmotion);
			}
		}
	}

	void StartDeplaning()
	{
		// Set before the coroutine starts; only the callback handed to DeplaningExec clears it.
		isDeplaningNow = true;
		StartCoroutine( InstallationWeapon.InstallationWeaponExec.DeplaningExec(
			delegate(){
				isDeplaningNow = false;
			}));
	}

	bool CheckBoardingBackKey()
	{
		// Escape counts only while the main UI shows and no connecting dialog exists.
		if(UIManager.MainUIVisible)
		{
			if(ConnectingDialogBase.Inst == null)
			{
				if(Input.GetKeyUp(KeyCode.Escape))
				{
					return true;
				}
			}
		}
		return false;
	}

	void StartChangeEquipSet(SkillInstance inputSkillInst)
	{
		// Only skills whose trigger is 12 start an equipment-side change. A fixed avatar for the
		// team or a change already waiting drops the request.
		if(inputSkillInst.skillitem.trigger == 12)
		{
			if( PvController.m_inst )
			{
				if(PvController.m_inst.IsUseFixedAvatar( fieldPlayer.teamType))return;
			}
			if( waitAvaterSet )return;

			StartCoroutine( StartChangeEquipSetInternal(inputSkillInst) );
		}
	}


	IEnumerator StartChangeEquipSetInternal(SkillInstance inputSkillInst)
	{
		yield return SideSetWeapon( true );
	}

	void StartChangeAvatarSet()
	{
		if(PvController.m_inst != null )
		{
			if(PvController.m_inst.IsUseFixedAvatar(fieldPlayer.teamType ))return ;
		}
		if( waitAvaterSet )return ;
		StartCoroutine( StartChangeAvatarSetInternal() );
	}
	/// <summary>
	/// After the avatar-side change, the loop leaves on its first pass whatever the checks find, so
	/// the model is rebuilt after each avatar set change.
	/// </summary>
	IEnumerator StartChangeAvatarSetInternal()
	{
		yield return SideSetWeapon();

		while(true ){
			if(PvController.m_inst != null )
			{
				if(PvController.m_inst.IsUseFixedAvatar(fieldPlayer.teamType ))break;
			}
			if(UIManager.GetScene() != UIManager.SceneType.UI_LOBBY)break;

			break;
		}

		CharaRenewal();
	}

	/// <summary>Builds the character's model again from the avatar now worn, once a build in progress ends.</summary>
	void CharaRenewal()
	{
		StartCoroutine( WaitAndAvatarUpdate() );
	}

	/// <summary>Equips the next saved set of the avatar side.</summary>
	CoroutineTask SideSetWeapon()
	{
		// Wraps the avatar-side routine so callers can yield on it as one task.
		return new CoroutineTask( SideSetWeapon( false ) );
	}

	/// <summary>
	/// Equips the next saved set, the equipment side (isEquip) or the avatar side: the one after the
	/// set last equipped, from 1 up to the set maximum and round again, as the equip-set screen
	/// counts. The number is kept only when the server equipped it; no new change starts meanwhile.
	/// </summary>
	IEnumerator SideSetWeapon( bool isEquip )
	{
		waitAvaterSet = true;
		int? setMax = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry( GameConstants.EQUIP_SET_DEFAULT_SET_NO_MAX );
		// Equipment and avatar counters are stored apart, and each player number gets its own key.
		string key = ( isEquip ? Constants.PlayerPrefsKey.GLOBAL_CHANGE_EQUIP_SET_NO : Constants.PlayerPrefsKey.GLOBAL_CHANGE_AVATAR_SET_NO ) + fieldPlayer.playerNo;
		// Next set number: stored 3 with a max of 3 gives 3 % 3 + 1 = 1; an absent key reads as 1
		// and gives 2. A missing constant falls back to 3.
		int setNo = PlayerPrefs.GetInt( key, 1 ) % ( setMax ?? 3 ) + 1;
		EquipSetEquipResponse res = null;
		// res stays null unless the callback runs, and then the stored number is left unchanged.
		yield return CommonApi.EquipSetEquipStart( ( arg ) => { res = arg; }, setNo, isEquip, !isEquip );
		if( res != null && res.result == ServerApiResult.GAMEAPIRESULT_OK )
		{
			PlayerPrefs.SetInt( key, setNo );
		}
		// Cleared whatever the result, so a failed call still lets the next change start.
		waitAvaterSet = false;
	}


	public void UpdateMoveFloorController(bool hasMoveFloor)
	{
		// The old controller's OnDestroy runs before it is replaced. MoveFloorEnable is tied to
		// this transform.
		moveFloor.OnDestroy();
		moveFloor = hasMoveFloor ? (MoveFloor)new MoveFloorEnable(transform) : new MoveFloorDisable();
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	private void BoostDebug()
	{
	}

	private static void SkillBoostKeyDown()
	{
	}

	private static void SetBoostTimer(SkillInstance inst, float time)
	{
	}

	IEnumerator StartBoosting()
	{
		// The shortcut manager is told only if the boost turned out active after loading.
		yield return LoadSkillBoost(delegate(){});
		if(isSkillBoost)
		{
			ShortCutManager.m_inst.InformSkillBoost(true);
		}
	}

	IEnumerator ChecktSkillBoostInfoList(System.Action dst)
	{
		// On a WvW server group the list is not fetched, yet dst still runs, so callers always
		// continue.
		if(!GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo))
		{
			yield return SkillBoost.SkillBoostExec.TransfergetSkillBoostInfoList((res) => {
				skillBoostInfo.SetSkillBoostInfo(res);
			});
		}
		dst();
	}

	private sealed class MotionClipScope
	{
		internal MotionElement element;
		
		internal Animation charAnim;
		
	}

	private sealed class MotionClipLoader
	{
		internal GlobalResources gr;
		
		internal PlayerController.MotionClipScope scope;
		
		/// <summary>
		/// Takes the clip named by mot_anim_name from the loaded object's Animation and adds it to
		/// the character, if one is set. The global cache keeps the first clip stored under each
		/// name.
		/// </summary>
		internal void OnLoaded(Object _obj)
		{
			if (_obj != null)
			{
				GameObject gameObject = _obj as GameObject;
				if (gameObject != null)
				{
					AnimationClip clip = gameObject.GetComponent<Animation>().GetClip(this.scope.element.mot_anim_name);
					if (clip != null)
					{
						if (this.scope.charAnim != null)
						{
							this.scope.charAnim.AddClip(clip, this.scope.element.mot_anim_name);
						}
						if (!GenericDictionaryExtention.ContainsKey<string, AnimationClip>(this.gr.motionAnimClip, this.scope.element.mot_anim_name))
						{
							GenericDictionaryExtention.Add<string, AnimationClip>(this.gr.motionAnimClip, this.scope.element.mot_anim_name, clip);
						}
					}
				}
			}
		}
	}

	private sealed class BuffInfoReceiver
	{
		internal BuffExElement buffInfo;
		
		/// <summary>
		/// Each call overwrites the stored buff, so only the last one received is kept.
		/// </summary>
		internal void Receive(BuffExElement buff)
		{
			this.buffInfo = buff;
		}
	}

	private sealed class PortalTouchHandler
	{
		internal PortalController portalCtrl;
		
		internal PlayerController owner;
		
		internal void OnConfirm(bool res)
		{
			// The touch time is recorded on either answer.
			this.owner.portalTouchStartTime = Time.time;
			if (res)
			{
				FieldEntranceElement fieldEntranceElement = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(this.portalCtrl.toFieldNo, (byte)this.portalCtrl.toEntransNo);
				if (fieldEntranceElement != null)
				{
					// On yes, a known entrance starts the game at its field, position and angle.
					// Without one, only the target field number is sent.
					NetManager.inst.isDumpSubbag = true;
					GameCommandApi.RequestCommand(CommandType.REQGAMESTART, new object[]
					{
						fieldEntranceElement.field_no,
						fieldEntranceElement.position_x,
						fieldEntranceElement.position_y,
						fieldEntranceElement.position_z,
						fieldEntranceElement.angle
					});
				}
				else
				{
					GameCommandApi.RequestCommand(CommandType.REQBEFORE_GAMESTART, new object[]
					{
						this.portalCtrl.toFieldNo
					});
				}
			}
			SceneManager.invalidGamePlay = false;
			UIManager.MainUIVisible = true;
		}
		
		internal void OnorlaVikTouchResult(bool ret)
		{
			CommonUtilBase.DeleteConnectDialog();
			if (!ret)
			{
				// A failed result records the touch 2.5 seconds earlier than now, whereas
				// OnorlaVikTouchDone records the present time.
				this.owner.portalTouchStartTime = Time.time - 2.5f;
			}
			SceneManager.invalidGamePlay = false;
		}

		internal void OnorlaVikTouchDone(bool ret)
		{
			CommonUtilBase.DeleteConnectDialog();
			this.owner.portalTouchStartTime = Time.time;
			SceneManager.invalidGamePlay = false;
		}
	}

	/// <summary>
	/// A portal touched in the tutorial: play is held and a yes/no window asks; yes goes through the
	/// portal, and play and the main UI come back on either answer (PortalTouchHandler.OnConfirm).
	/// </summary>
	private sealed partial class PortalTouchRoutine : System.Collections.Generic.IEnumerator<object>, System.IDisposable, System.Collections.IEnumerator
	{
		internal PortalController portalCtrl;
		
		internal GameObject windowObject;
		
		internal YesNoWindow yesNoWindow;
		
		internal bool answer;
		
		internal PlayerController owner;
		
		internal object current;
		
		internal bool disposing;
		
		/// <summary>
		/// 0 opens the prompt, 1 waits for an answer, and -1 means finished.
		/// </summary>
		internal int state;
		
		[System.Diagnostics.DebuggerHiddenAttribute]
		public PortalTouchRoutine()
		{
		}

		public bool MoveNext()
		{
			switch (this.state)
			{
			case 0:
				// Play is held, the player idles and the main UI hides until OnConfirm restores
				// them.
				SceneManager.invalidGamePlay = true;
				this.owner.DoIdling();
				UIManager.MainUIVisible = false;
				this.yesNoWindow = YesNoWindow.Create();
				this.windowObject = this.yesNoWindow.gameObject;
				this.state = 1;
				break;
			case 1:
				// The window hides itself when answered; its answer is read after that.
				if (!this.windowObject.activeSelf)
				{
					this.answer = this.yesNoWindow.m_result;
					Object.Destroy(this.windowObject);
					// The answer goes to a fresh handler, which sends the portal request and shows
					// the main UI again.
					new PortalTouchHandler { portalCtrl = this.portalCtrl, owner = this.owner }.OnConfirm(this.answer);
					this.state = -1;
					return false;
				}
				break;
			default:
				return false;
			}
			// Yielding null resumes the routine on the next frame, so the window is polled once
			// per frame.
			this.current = null;
			return true;
		}

		object System.Collections.Generic.IEnumerator<object>.Current
		{
			get { return this.current; }
		}

		object System.Collections.IEnumerator.Current
		{
			get { return this.current; }
		}

		public void Dispose()
		{
			this.disposing = true;
			// After disposal, MoveNext falls to the default case and returns false.
			this.state = -1;
		}

		public void Reset()
		{
			throw new System.NotSupportedException();
		}
	}
}
