/*
 * Keeps the scene's NPCs in one list: it creates them, loads their models, shows or hides them by
 * distance from the player, and removes them. Creation has two steps. CreateEmptyNPC filters the
 * NPC data and registers a bare, disabled controller, then the InitEmptyNPCTask coroutine loads a
 * custom avatar or a model prefab under it and shows it. Update re-checks visibility against the
 * player every second and runs the level and time display checks about every five seconds. Quest
 * events from GameSystem's quest manager make every listed NPC re-evaluate its display conditions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class NPCManager : MonoBehaviour
{
	/// <summary>
	/// Shared model for low-detail NPCs. It replaces the full model when graphics detail is LOW and
	/// the NPC's objType is 1.
	/// </summary>
	private static readonly string npcLodPrefabPath = "Assets/AssetBundleData/Prefab/Avatar/NPC/NPC_lod.prefab";

	/// <summary>
	/// Raised by CreateEmptyNPC with each controller it registers, before the model has loaded.
	/// </summary>
	public class UpdateEvent : UnityEvent<NPCController>
	{
	}

	public NPCManager inst;			

	/// <summary>
	/// The enum values are the visibility radii in world units that GetDispDistance returns.
	/// </summary>
	private enum DrawDistance 
	{
		SHORT = 20,
		MIDDLE = 30,
		LONG = 40,
	}

	private readonly float RENDER_CHECK_INTERVAL = 1f;
	private readonly float DISP_CHECK_INTERVAL = 5f;

	private List<NPCController> npcList;
										
	private UpdateEvent _onAdd = new UpdateEvent();

	private GameObject player;

	private float renderJudgeCount;

	public OptionGraphicSettingWindow.DistanceNum opDisNum;

	private float m_dispCheckInterval;

	public virtual UpdateEvent onAdd
	{
		get
		{
			return this._onAdd;
		}
	}

	private void Awake()
	{
		inst = this;
		npcList = new List<NPCController>();
		player = GameObject.Find(Module.gxl<string>(1603565623u));
		this.renderJudgeCount = 0f;
		
		// A stored value of NONE falls back to SHORT, so GetDispDistance always has a concrete
		// radius to work with.
		opDisNum = (OptionGraphicSettingWindow.DistanceNum)PlayerPrefs.GetInt(OptionGraphicSettingWindow.DISTANCE);
		if(opDisNum == OptionGraphicSettingWindow.DistanceNum.NONE)
		{
			opDisNum = OptionGraphicSettingWindow.DistanceNum.SHORT;
		}
		
		// The quest handlers are subscribed only when GameSystem exists. OnDestroy unsubscribes
		// them, so the quest manager does not keep calling a destroyed manager.
		if (GameSystem.inst)
		{
			GameSystem.inst.questManager.OnProgressQuestEvent += OnNotifyProgressQuest;
			GameSystem.inst.questManager.OnAcceptQuestEvent += OnNotifyAcceptQuestId;
			GameSystem.inst.questManager.OnStopQuestEvent += OnNotifyStopQuestid;
			GameSystem.inst.questManager.OnClearQuestEvent += OnNotifyClearQuestId;
			GameSystem.inst.questManager.OnClearAchievementEvent += OnNotifyClearAchievementId;
		}
	}
    private void OnDestroy()
    {
		if (GameSystem.inst && GameSystem.inst.questManager != null) 
		{
			GameSystem.inst.questManager.OnProgressQuestEvent -= OnNotifyProgressQuest;
			GameSystem.inst.questManager.OnAcceptQuestEvent -= OnNotifyAcceptQuestId;
			GameSystem.inst.questManager.OnStopQuestEvent -= OnNotifyStopQuestid;
			GameSystem.inst.questManager.OnClearQuestEvent -= OnNotifyClearQuestId;
			GameSystem.inst.questManager.OnClearAchievementEvent -= OnNotifyClearAchievementId;
		}
    }

	private void OnNotifyAcceptQuestId(int questId)
	{
		this.CheckDisp(NPCConditionType.ACCEPT);
	}

	private void OnNotifyStopQuestid(int questId)
	{
		this.CheckDisp(NPCConditionType.ACCEPT);
	}

	private void OnNotifyClearQuestId(int questId)
	{
		this.CheckDisp(NPCConditionType.CLEAR);
	}

	/// <summary>
	/// Only a progress value of 100 or more triggers a re-check. For example, progress 99 does
	/// nothing and progress 100 checks ACHIEVEMENT_PROGRESS conditions.
	/// </summary>
	private void OnNotifyProgressQuest(int questId,int progress)
	{
		if(100 <= progress)
		{
			this.CheckDisp(NPCConditionType.ACHIEVEMENT_PROGRESS);
		}
	}
	private void OnNotifyClearAchievementId(int questId)
	{
		this.CheckDisp(NPCConditionType.ACHIEVEMENT);
	}

	/// <summary>
	/// Creates an NPC and starts loading its model.
	/// </summary>
	/// <param name="npcEle">NPC data</param>
	public UnityEngine.Coroutine AddNewNPCStart( System.Action<FieldPlayerController> dst, NPCElement npcEle )
	{
		var npc_controller = this.CreateEmptyNPC( npcEle );
		// Creation runs at once, and loading runs as a coroutine. If creation is refused, the
		// coroutine receives null and dst gets null. Callers can yield the returned Coroutine to
		// wait until the model is loaded.
		return this.StartCoroutine(this.InitEmptyNPCTask( (npc)=>{dst(npc_controller as FieldPlayerController);}, npc_controller ));
	}

	/// <summary>
	/// Creates an NPC object without a model.
	/// </summary>
	/// <param name="npc_element">NPC data</param>
	public NPCController CreateEmptyNPC( NPCElement npc_element)
	{
		// Returns null, and registers nothing, when the locale is not permitted, when the NPC
		// filter rejects the player's level, isWorld rank or reincarnation count, or when a type
		// 54 NPC sits in a room owned by another player.
		if (npc_element.isPermitLocale == false)
		{
			return null;
		}

		if (npc_element.npcType == 54) 
		{
			int my_room = MyRoomEdit.MyRoomEditManager.GetInstance().owner;
			// An owner of 0 or less skips this check, so type 54 NPCs are created in that case.
			if( my_room > 0 && my_room != PlayerController.inst.fieldPlayer.playerNo )
			{
				return null;
			}
		}

		int level = PlayerController.inst.playerStatus.level;
		int isWorld = PlayerController.inst.playerStatus.WvWRankId;
		int ReinCnt = PlayerController.inst.playerStatus.reincarnationCount;

		if( GlobalResources.GLOBAL_RESOURCES.npcFilterData.IsDisplay( npc_element.npcNo, isWorld, ReinCnt, level ) == false ) 
		{
			return null;
		}

		GameObject npc = new GameObject( npc_element.name );
		npc.layer = TorrelixLayerMask.inst.RECEIVE_LIGHT;
		NPCController npc_controller = npc.AddComponent<NPCController>();
		npc_controller.NpcElement = npc_element;
		// The controller stays disabled until InitEmptyNPCTask enables and initialises it. The NPC
		// is still added to npcList now, so distance checks and removals already see it.
		npc_controller.enabled = false;
		npcList.Add(npc_controller);
		onAdd.Invoke(npc_controller);
		return npc_controller;
	}

	public IEnumerator InitEmptyNPCTask( Action<NPCController> dst, NPCController npcCtrl )
	{
		if (npcCtrl == null)
		{
			if (dst != null)
			{
				dst(null);
			}
			yield break;
		}

		NPCElement npcEle = npcCtrl.NpcElement;
		GameObject npcObj = npcCtrl.gameObject;
		GameObject avatar = null;

		npcCtrl.enabled = true;
		npcCtrl.Init(npcEle);
		// The NPC is kept hidden while its model loads and is shown at the end of the coroutine.
		npcCtrl.SetVisible(false);

		GraphicsQualityDetailAccess.DetailElements detail = SceneManager.inst.GQAccess_Current;
		// The LOD prefab is used only when the current detail category is LOW and the NPC's
		// objType is 1.
		bool isLod = detail.opc == GraphicsQualityDetailAccess.DETAIL_CATEGORY.LOW && npcEle.objType == 1;
		npcCtrl.isLodModel = isLod;

		if (npcEle.is_custom_npc)
		{
			CustomNPCElement customEle = npcEle.custom_element;
			if (customEle != null)
			{
				if (isLod)
				{
					UnityEngine.Object.Destroy(avatar);
					avatar = null;
					UnityEngine.Object lodPrefab = null;
					yield return AssetBundleManager.LoadResourceStart((string arg1, UnityEngine.Object arg2) =>
					{
						lodPrefab = arg2;
					}, npcLodPrefabPath, AssetBundleManager.UnloadTiming.SceneLoad, AssetBundleManager.LOAD_PRIORITY.HIGH);

					if (lodPrefab != null)
					{
						avatar = (GameObject)UnityEngine.Object.Instantiate(lodPrefab);
					}
				}
				else
				{
					yield return avatargen.AvatarGenerateStart(
						(GameObject game_object, AvatarDisplay display) =>
						{
							avatar = game_object;
						},
						customEle.avatar_display,
						npcObj,
						SceneManager.inst.UseNpcLowQuality,
						AssetBundleManager.LOAD_PRIORITY.HIGH);
				}

				// The NPC object can be destroyed while the load is awaited. In that case the new
				// avatar is destroyed and the coroutine stops without calling dst.
				if (!npcObj)
				{
					if (avatar)
					{
						UnityEngine.Object.Destroy(avatar);
					}
					yield break;
				}

				if (avatar)
				{
					// The avatar stays inactive while its animation clips are added and is
					// activated only after the default clip is playing.
					avatar.SetActive(false);
					avatar.transform.SetParent(npcObj.transform, false);

					Animation animation = avatar.GetComponent<Animation>();
					if (animation == null)
					{
						animation = avatar.AddComponent<Animation>();
					}

					List<SysmotionElement> motionList = customEle.GetAllMotionElementList(npcCtrl.equip_weapon_category, npcCtrl.dual_weapon_type);
					int motionCount = motionList.Count;
					for (int i = 0; i < motionCount; i++)
					{
						SysmotionElement sysmotion_element = motionList[i];
						yield return sysmotion_element.GetAnimationClip((animation_clip) =>
						{
							if (animation)
							{
								animation.AddClip(animation_clip, sysmotion_element.motion_name);
							}
						});
					}

					// The first motion becomes the default clip and starts playing, so the motion
					// list must have at least one entry.
					SysmotionElement base_motion_element = motionList[0];
					yield return base_motion_element.GetAnimationClip((animation_clip) =>
					{
						if (animation)
						{
							animation.clip = animation_clip;
							animation.Play(base_motion_element.motion_name);
						}
					});

					if (!npcObj)
					{
						if (avatar)
						{
							UnityEngine.Object.Destroy(avatar);
						}
						yield break;
					}

					avatar.SetActive(true);
				}

				npcCtrl.InitCustomNPC();
			}
		}
		else
		{
			if (!string.IsNullOrEmpty(npcEle.modelPath))
			{
				// A non-LOD model path gets SceneManager's NPC suffix appended, so the variant
				// loaded follows the current quality setting.
				string path = isLod ? npcLodPrefabPath : npcEle.modelPath + SceneManager.inst.LowSuffix_NPC;
				UnityEngine.Object prefab = null;
				yield return AssetBundleManager.LoadResourceStart((string arg1, UnityEngine.Object arg2) =>
				{
					prefab = arg2;
				}, path, AssetBundleManager.UnloadTiming.SceneLoad, AssetBundleManager.LOAD_PRIORITY.HIGH);

				// Stops without calling dst if the controller was destroyed during the load.
				if (!npcCtrl)
				{
					yield break;
				}

				if (prefab != null)
				{
					avatar = (GameObject)UnityEngine.Object.Instantiate(prefab);
					avatar.transform.SetParent(npcObj.transform, false);
				}
			}
		}

		if (avatar != null && !isLod)
		{
			// Only direct children of the avatar are checked. Reading meshRenderer.material gives
			// each renderer its own material instance, so the shader swap does not change shared
			// materials. The shader is replaced by the one that avatargen.shaders returns for the
			// same shader name.
			for (int c = avatar.transform.childCount - 1; c >= 0; c--)
			{
				SkinnedMeshRenderer meshRenderer = avatar.transform.GetChild(c).GetComponent<SkinnedMeshRenderer>();
				if (meshRenderer != null)
				{
					Material material = meshRenderer.material;
					material.shader = avatargen.shaders.GetShaderFromDic(material.shader.name);
				}
			}
		}

		npcCtrl.charAnim = npcObj.GetComponentInChildren<Animation>();

		// NPCs with IsForceDisp keep their current isRendering value, and all others are marked as
		// rendering.
		if (!npcCtrl.IsForceDisp)
		{
			npcCtrl.isRendering = true;
		}
		npcCtrl.SetVisible( true );

		npcCtrl.SetLightDirection();
		if (dst != null)
		{
			dst( npcCtrl );
		}
	}

	/// <summary>
	/// Makes a foreach over the manager possible through C#'s GetEnumerator pattern. It yields each
	/// listed controller as a FieldPlayerController, and the finally block disposes the list
	/// enumerator even if the loop ends early.
	/// </summary>
	public IEnumerator<FieldPlayerController> GetEnumerator()
	{
		List<NPCController>.Enumerator enumerator = this.npcList.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				FieldPlayerController fl = enumerator.Current;
				yield return fl;
			}
		}
		finally
		{
			enumerator.Dispose();
		}
		yield break;
	}

	/// <summary>
	/// Removes all NPCs.
	/// </summary>
	public void Reset()
	{
		// Walks from the back so that RemoveAt does not shift entries that have not been visited
		// yet. Entries that are already null are removed without a Destroy call.
		for (int i = this.npcList.Count - 1; i >= 0; i--)
		{
			NPCController nPCController = this.npcList[i];
			if (nPCController != null)
			{
				UnityEngine.Object.Destroy(nPCController.gameObject);
			}
			this.npcList.RemoveAt(i);
		}
	}

    private void Update()
    {
        this.renderJudgeCount += Time.deltaTime;
        // Runs the distance check once the count passes 1 second, then restarts the count. The
        // display check's counter is reset inside CheckDisplayAtLevelAndTime, so calling that
        // method from elsewhere also restarts the 5-second wait.
        if (this.renderJudgeCount > RENDER_CHECK_INTERVAL)
        {
            this.CreateDrawNPCList();
            this.renderJudgeCount = 0;
        }

		this.m_dispCheckInterval += Time.deltaTime;
		if (this.m_dispCheckInterval > DISP_CHECK_INTERVAL)
		{
			this.CheckDisplayAtLevelAndTime();
		}
    }

    /// <summary>
    /// Shows or hides each NPC by its distance to the player.
    /// </summary>
    private void CreateDrawNPCList()
    {
        float dispDistance = GetDispDistance();
        Vector3 toPos = player.transform.position;

        for (int i = npcList.Count - 1; i >= 0; i--)
        {
            var judge_target = npcList[i];

            // Unity's == treats destroyed objects as null, so entries for NPCs destroyed elsewhere
            // are removed here.
            if (judge_target == null || judge_target.gameObject == null)
            {
                if (judge_target != null)
                {
                    UnityEngine.Object.Destroy(judge_target.gameObject);
                }
                npcList.RemoveAt(i);
                continue;
            }

            Vector3 fromPos = judge_target.transform.position;
            float x = toPos.x - fromPos.x;
            float z = toPos.z - fromPos.z;
            // Compares squared horizontal distance on X and Z, so height is ignored. For example,
            // with MIDDLE (30), an NPC 18 units away on X and 24 on Z gives 324 + 576 = 900. That
            // is not more than 900, so the NPC is shown.
            if (x*x + z*z <= dispDistance * dispDistance)
            {
                judge_target.SetVisible( true );
            }
            else
            {
                judge_target.SetVisible( false );
            }
        }

    }

	public float GetDispDistance()
	{
		switch (opDisNum)
		{
			case OptionGraphicSettingWindow.DistanceNum.SHORT:
				return (float)DrawDistance.SHORT;
			case OptionGraphicSettingWindow.DistanceNum.MIDDLE:
				return (float)DrawDistance.MIDDLE;
			case OptionGraphicSettingWindow.DistanceNum.LONG:
				return (float)DrawDistance.LONG;
		}
		// Any other setting falls back to the SHORT radius of 20.
		return (float)DrawDistance.SHORT;
	}

	public bool CreateFirstLoginMessage()
	{
		foreach (var npcController in this.npcList)
		{
			// Only the first listed NPC whose npcNo is 1 is asked to create the message. If no
			// such NPC is listed, the result is false.
			if (npcController.NpcElement.npcNo == 1)
			{
				return npcController.CreateFirstLoginMessage();
			}
		}
		return false;
	}

	public IEnumerator AddNPCTask( Action<FieldPlayerController> fldcl, NPCElement npcEle )
	{
		if (npcEle == null)
		{
			fldcl( null );
			yield break;
		}

		// If the NPC has a resident effect id, its effect prefab is loaded before the NPC is
		// created. Yielding AddNewNPCStart makes this coroutine wait until the model has loaded.
		if (npcEle.resident_effect_id != string.Empty)
		{
			EffectElement effect_element = GlobalResources.GLOBAL_RESOURCES.effectData.find( npcEle.resident_effect_id );
			if (effect_element != null)
			{
				yield return EffectManager.inst.LoadResidentEffectPrehabStart( effect_element );
			}
		}

		yield return AddNewNPCStart((fl) => { fldcl( fl ); }, npcEle );
	}

	public IEnumerator AddNPCTaskSiegeObj( Action<FieldPlayerController> fldcl, NPCElement npcEle, int objID)
	{
		if (npcEle == null)
		{
			fldcl( null );
			yield break;
		}

		// If an NPC for this siege object already exists, the coroutine returns without creating a
		// new one and without calling fldcl.
		foreach (var npc_ctrl in this.npcList)
		{
			if (npc_ctrl.siegeObjectID == objID)
			{
				yield break;
			}
		}

		if (npcEle.resident_effect_id != string.Empty)
		{
			EffectElement effect_element = GlobalResources.GLOBAL_RESOURCES.effectData.find( npcEle.resident_effect_id );
			if (effect_element != null)
			{
				yield return EffectManager.inst.LoadResidentEffectPrehabStart( effect_element );
			}
		}

		yield return AddNewNPCStart((fl) => { fldcl( fl ); }, npcEle );
	}

	public IEnumerator AddNPCTaskUserRaidReward( Action<FieldPlayerController> fldcl, NPCElement npcEle, int raid_uid )
	{
		if (npcEle == null)
		{
			fldcl( null );
			yield break;
		}

		// Finds the first NPC with the same raid uid. If one exists, the coroutine returns without
		// creating a new one or calling fldcl.
		NPCController target = this.npcList.Find(
			obj => obj.userRaidUID == raid_uid);
		if (target != null)
		{
			yield break;
		}

		if (npcEle.resident_effect_id != string.Empty)
		{
			EffectElement effect_element = GlobalResources.GLOBAL_RESOURCES.effectData.find( npcEle.resident_effect_id );
			if (effect_element != null)
			{
				yield return EffectManager.inst.LoadResidentEffectPrehabStart( effect_element );
			}
		}

		yield return AddNewNPCStart((fl) => { fldcl( fl ); }, npcEle );
	}

	/// <summary>
	/// Removes the given NPC.
	/// </summary>
	/// <param name="npcCtrl">NPC to remove</param>
	public void DestroyNPC(FieldPlayerController npcCtrl)
	{
		// List.Remove drops only the first matching entry. The GameObject is destroyed even if the
		// controller was not in the list.
		this.npcList.Remove((NPCController)(npcCtrl));
		UnityEngine.Object.Destroy(npcCtrl.gameObject);
	}

	/// <summary>
	/// Removes the NPCs with the given number.
	/// </summary>
	/// <param name="npc_no">NPC number</param>
	public void DestroyNPC(int npc_no)
	{
		// Removes every NPC whose npcNo matches, not only the first one.
		for (int i = this.npcList.Count - 1; i >= 0; i--)
		{
			NPCController nPCController = this.npcList[i];
			if (nPCController != null)
			{
				if (nPCController.NpcElement.npcNo == npc_no)
				{
					UnityEngine.Object.Destroy(nPCController.gameObject);
					this.npcList.RemoveAt(i);
				}
			}
		}
	}

	/// <summary>
	/// Removes the NPC bound to the given siege object.
	/// </summary>
	/// <param name="obj_id">siege object id</param>
	public void DestroyNPCBySiegeObjID(int obj_id)
	{
		FieldPlayerController target = null;
		// Only the first NPC bound to this siege object is removed.
		foreach (var npc_ctrl in this.npcList)
		{
			if (npc_ctrl.siegeObjectID == obj_id)
			{
				target = npc_ctrl;
				break;
			}
		}
		if( target != null )
		{
			this.npcList.Remove((NPCController)(target));
			UnityEngine.Object.Destroy(target.gameObject);
		}
	}

	public IEnumerator CheckDisp(NPCController npcCtrl)
	{
		if (!npcCtrl)
		{
			yield break;
		}
		// Waits until quest data has loaded, then checks this single NPC with the NONE condition
		// type.
		if (!GameSystem.inst.questManager.isLoaded)
		{
			yield return new WaitUntil(() => GameSystem.inst.questManager.isLoaded);
		}
		npcCtrl.CheckDisp(NPCConditionType.NONE);
	}
	/// <summary>
	/// Forwards the condition type to each live NPC. Null entries are skipped but kept in the list,
	/// and the distance check removes them later.
	/// </summary>
	public void CheckDisp(NPCConditionType checkType)
	{
		for (int i = this.npcList.Count - 1; i >= 0; i--)
		{
			NPCController nPCController = this.npcList[i];
			if (nPCController != null)
			{
				nPCController.CheckDisp(checkType);
			}
		}
	}

	public void CheckDisplayAtLevelAndTime()
	{
		for (int i = this.npcList.Count - 1; i >= 0; i--)
		{
			NPCController nPCController = this.npcList[i];
			if (nPCController != null)
			{
				nPCController.CheckDispAtLevelAndTime();
			}
		}
        this.m_dispCheckInterval = 0;
	}

	/// <summary>
	/// Applies the queue value to every live NPC, and ResetRenderQueue undoes it the same way.
	/// </summary>
	public void SetRenderQueue(int queue)
	{
		for (int i = this.npcList.Count - 1; i >= 0; i--)
		{
			NPCController NPCController = this.npcList[i];
			if (NPCController != null)
			{
				NPCController.SetRenderQueue(queue);
			}
		}
	}

	public void ResetRenderQueue()
	{
		for (int i = this.npcList.Count - 1; i >= 0; i--)
		{
			NPCController NPCController = this.npcList[i];
			if (NPCController != null)
			{
				NPCController.ResetRenderQueue();
			}
		}
	}
}
