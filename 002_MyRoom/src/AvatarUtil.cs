/*
 * Builds avatar models for field players as coroutines and places weapons, accessories and effects
 * on a skeleton's bones. The SetAvatarTask overloads take equipment packets, player info or a
 * display and all lead to the five-argument overload. That overload picks a model by graphics
 * quality, drops it if the player became inactive, writes weapon categories onto the controller
 * and calls SetAvatar. SetFixedAvatarTask and SetMonsterAvatarTask keep a clone of the own
 * player's display in tempAvatarDisplay before swapping the model, then tag fixedAvatarType.
 * SetVariousTask builds a job-based display from global tables, and UnloadAvatar frees the meshes
 * and instanced materials of a generated model.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class AvatarUtil : AvatarUtilBase
{
	/// <summary>
	/// Name suffix that marks a material as an instanced copy; DestroyInstancedMaterials destroys
	/// only materials whose name ends with it.
	/// </summary>
	static readonly string instanceMatFooter = Module.gxl<string>(3912254348u);

	/// <summary>
	/// Child object names that RotateChildEffectObject turns 180 degrees when a weapon is mirrored
	/// for the left hand.
	/// </summary>
	private const string rotateEffectName = "efc_180";
	private const string rotateEffectName_Y = "efc_180_y";
	private const string rotateEffectName_Z = "efc_180_z";

	/// <summary>
	/// For each slot, the appearance entry in avatarItemList wins when it is non-zero, else the
	/// real equipped entry is used; index pairs are avatar 3/equip 0 right weapon, 4/1 left, 2/2
	/// head, 0/3 tops, 1/4 bottoms. Accessories 5 to 8 have no fallback. Unique numbers become item
	/// numbers through the bag.
	/// </summary>
	public static System.Collections.IEnumerator SetAvatarTask(FieldPlayerController targetPlayer,EquipListResponsePacket eqInfo,InventoryListResponsePacket.Bag[] Bag)
	{
		long num = 0;

		if (eqInfo.avatarItemList[3] != 0)
		{
			num = eqInfo.avatarItemList[3];
		}
		else
		{
			num = eqInfo.inEquipItemList[0];
		}

		// The right and left ids used for weapon categories always come from the real equipment.
		// Example: avatarItemList[3]=700 and inEquipItemList[0]=500 shows item 700's model while
		// category and dual type come from 500.
		int equipRightId = GetItemNo(eqInfo.inEquipItemList[0], Bag);
		int equipWeaponR = GetItemNo(num, Bag);

		if (eqInfo.avatarItemList[4] != 0)
		{
			num = eqInfo.avatarItemList[4];
		}
		else
		{
			num = eqInfo.inEquipItemList[1];
		}

		int equipLeftId = GetItemNo(eqInfo.inEquipItemList[1], Bag);
		int equipWeaponL = GetItemNo(num, Bag);

		if (eqInfo.avatarItemList[2] != 0)
		{
			num = eqInfo.avatarItemList[2];
		}
		else
		{
			num = eqInfo.inEquipItemList[2];
		}

		int equipHead = GetItemNo(num, Bag);

		if (eqInfo.avatarItemList[0] != 0)
		{
			num = eqInfo.avatarItemList[0];
		}
		else
		{
			num = eqInfo.inEquipItemList[3];
		}

		int equipTops = GetItemNo(num, Bag);

		if (eqInfo.avatarItemList[1] != 0)
		{
			num = eqInfo.avatarItemList[1];
		}
		else
		{
			num = eqInfo.inEquipItemList[4];
		}

		int equipBottoms = GetItemNo(num, Bag);

		int equipAcce1 = GetItemNo(eqInfo.avatarItemList[5], Bag);
		int equipAcce2 = GetItemNo(eqInfo.avatarItemList[6], Bag);
		int equipAcce3 = GetItemNo(eqInfo.avatarItemList[7], Bag);
		int equipAcce4 = GetItemNo(eqInfo.avatarItemList[8], Bag);

		return SetAvatarTask(targetPlayer, equipHead, equipTops, equipBottoms, equipWeaponR, equipWeaponL, equipAcce1, equipAcce2, equipAcce3, equipAcce4, equipRightId, equipLeftId, targetPlayer.UsingGraphicsQuality);
	}

	/// <summary>
	/// Linear scan returning the first bag entry with a matching unique number; a zero uid and a
	/// uid not in the bag both give 0, so either reads as an empty slot.
	/// </summary>
	static int GetItemNo(long itemUID,InventoryListResponsePacket.Bag [] bag)
	{
		if(itemUID == 0)
			return 0;

		for (int i=0; i< bag.Length; i++)
		{
			InventoryListResponsePacket.Bag bagItem = bag[i];
			if (bagItem.itemUniqueNo == itemUID)
				return bagItem.itemNo;
		}
		return 0;
	}

	/// <summary>
	/// Writes the nine item numbers into the controller's current AvatarDisplay in place rather
	/// than a new display. It then derives the weapon category and dual type from the real right
	/// and left equipment ids, not from the displayed weapons.
	/// </summary>
	public static System.Collections.IEnumerator SetAvatarTask(FieldPlayerController targetPlayer
		, int equipHead
		, int equipTops
		, int equipBottoms
		, int equipWeaponR
		, int equipWeaponL
		, int equipAcce1
		, int equipAcce2
		, int equipAcce3
		, int equipAcce4
		, int equipRightId
		, int equipLeftId
		, AvatarUtilBase.GraphicsQualityType gQuality
		, bool isPrevModel = false
	)
	{
		AvatarDisplay ava = targetPlayer.GetAvatar;
		ava.SetEquipItemIds(
			  equipHead
			, equipTops
			, equipBottoms
			, equipWeaponR
			, equipWeaponL
			, equipAcce1
			, equipAcce2
			, equipAcce3
			, equipAcce4
		);

		ava.isPrevModel = isPrevModel;

		if (targetPlayer != null)
		{
			// left_weapon_type is set here before the core overload runs, because the own player's
			// SetDefaultSkill reads it there.
			targetPlayer.left_weapon_type = ItemUtil.GetLeftWeaponCategory(equipLeftId);
		}

		byte equip_weapon_category = ItemUtil.GetWeaponCategory(equipRightId);
		byte dual_weapon_type = ItemUtil.GetDualType(equipRightId, equipLeftId);

		return SetAvatarTask(targetPlayer, ava, equip_weapon_category, dual_weapon_type, gQuality);
	}

	public static System.Collections.IEnumerator SetAvatarTask(FieldPlayerController targetPlayer,PlayerInfo info,AvatarUtilBase.GraphicsQualityType gQuality)
	{
		// The left weapon type prefers the appearance left weapon when non-zero, but the dual type
		// below still uses EquipWeapon1 and EquipWeapon2 directly.
		int equipLeftId = info.avatarLeftweapon_no == 0 ? info.EquipWeapon2 : info.avatarLeftweapon_no;
		if (targetPlayer != null)
		{
			targetPlayer.left_weapon_type = ItemUtil.GetLeftWeaponCategory(equipLeftId);
		}

		AvatarDisplay ava = new AvatarDisplay(info);

		byte equip_weapon_category = ItemUtil.GetWeaponCategory(info.EquipWeapon1);
		byte dual_weapon_type = ItemUtil.GetDualType(info.EquipWeapon1, info.EquipWeapon2);

		return SetAvatarTask(targetPlayer, ava, equip_weapon_category, dual_weapon_type, gQuality);
	}

	/// <summary>
	/// All three weapon values come from the display's own right and left weapon ids.
	/// </summary>
	public static System.Collections.IEnumerator SetAvatarTask(FieldPlayerController targetPlayer, AvatarDisplay avaDisp, AvatarUtilBase.GraphicsQualityType gQuality)
	{
		if (targetPlayer != null)
		{
			targetPlayer.left_weapon_type = ItemUtil.GetLeftWeaponCategory(avaDisp.leftweapon_id_org);
		}

		byte rightWeaponType = ItemUtil.GetWeaponCategory(avaDisp.rightweapon_id_org);
		byte dualWeaponType = ItemUtil.GetDualType(avaDisp.rightweapon_id_org, avaDisp.leftweapon_id_org);
		return SetAvatarTask(targetPlayer, avaDisp, rightWeaponType, dualWeaponType, gQuality);
	}
	

	/// <summary>
	/// Core overload: obtains a model, checks the player is still active after the asynchronous
	/// wait, then writes weapon state before SetAvatar so skills and the model see consistent
	/// values.
	/// </summary>
	public static System.Collections.IEnumerator SetAvatarTask(FieldPlayerController targetPlayer,AvatarDisplay ava, byte equip_weapon_category, byte dual_weapon_type, AvatarUtilBase.GraphicsQualityType gQuality)
	{
		GameObject obj = null;
		// Event-staff players skip the low and MIDLOW shortcuts below and always get a fully
		// generated model.
		bool isOPCAssist = targetPlayer.EventstaffType != EventStaffType.NONE;
		AssetBundleManager.LOAD_PRIORITY priority = AssetBundleManager.LOAD_PRIORITY.NORMAL;
		// OPC players that are not event staff load at high priority.
		if (targetPlayer.isOPC && !isOPCAssist)
		{
			/**
			 * 【SheetNo:241】イベントスタッフのアバターがないので表示が薄くなる問題を修正
			 * 【変更概要】プレイアブルスタッフとして認識されるアバターが薄く(ハイロード以外)表示される
			 */
			priority = (AssetBundleManager.LOAD_PRIORITY.HIGH);
		}

		// Low quality uses an LOD instance with no bundle load, so this branch never yields.
		if( gQuality == GraphicsQualityType.low && !isOPCAssist )
		{
			obj = avatargen.InstantiateLOD();
		}
		else if( gQuality == GraphicsQualityType.MIDLOW && !isOPCAssist )
		{
			// MIDLOW uses a temporary model chosen by sex, passing -1 when there is no display.
			int type = (ava != null) ? ava.sex_no : -1;
			obj = avatargen.GetTempAvatarModel(type);
		}
		else
		{
			// The callback stores the generated model. The flag passed is true only for middle
			// quality.
			yield return avatargen.AvatarGenerateStart(
				(GameObject arg1,AvatarDisplay arg2) => 
				{
					obj = arg1;
				}
				,ava, targetPlayer.gameObject, gQuality == GraphicsQualityType.middle  , priority);
		}

		// The player may have been destroyed or deactivated during the wait, so the model is
		// discarded. Only generator-built models go through UnloadAvatar, because low and MIDLOW
		// models come from the LOD and temporary paths.
		if (targetPlayer == null || !targetPlayer.gameObject.activeInHierarchy)
		{
			if (gQuality != GraphicsQualityType.low && gQuality != GraphicsQualityType.MIDLOW)
			{
				AvatarUtil.UnloadAvatar(obj);
			}
			UnityEngine.Object.Destroy(obj);
			yield break;
		}

		// If generation produced nothing, a temporary model by sex is used so the player still
		// gets a model.
		if (obj == null)
		{
			int type = (ava != null) ? ava.sex_no : -1;
			obj = avatargen.GetTempAvatarModel(type);
		}

		targetPlayer.equip_weapon_category = equip_weapon_category;

		// A value of 255 means the passed dual type is not applied. Other players then recompute
		// dual and left types from the display, and the own player keeps its current values.
		if (dual_weapon_type != 255)
		{
			targetPlayer.dual_weapon_type = dual_weapon_type;
		}
		else if (!targetPlayer.isOwnPC)
		{
			targetPlayer.dual_weapon_type = ItemUtil.GetDualType(ava.rightweapon_id_org, ava.leftweapon_id_org);
			targetPlayer.left_weapon_type = ItemUtil.GetLeftWeaponCategory(ava.leftweapon_id_org);
		}

		// The avatar weapon types always follow the display's weapon ids and are kept apart from
		// equip_weapon_category. In the packet overload, equip_weapon_category comes from the real
		// equipment.
		targetPlayer.rightAvatarWeaponType = ItemUtil.GetWeaponCategory(ava.rightweapon_id_org);
		targetPlayer.leftAvatarWeaponType = ItemUtil.GetLeftWeaponCategory(ava.leftweapon_id_org);
		targetPlayer.dualAvatarWeaponType = ItemUtil.GetDualType(ava.rightweapon_id_org, ava.leftweapon_id_org);

		// Reads the controller's dual and left types, so the assignments above must run first.
		if (targetPlayer.isOwnPC)
		{
			((PlayerController)targetPlayer).SetDefaultSkill(equip_weapon_category,targetPlayer.dual_weapon_type,targetPlayer.left_weapon_type);
		}

		targetPlayer.SetAvatar(obj, ava, gQuality);
		// Clears the fixed flag; SetFixedAvatarTask sets it back to Player after this task
		// returns.
		targetPlayer.fixedAvatarType = FieldPlayerController.FixedAvatarType.None;
	}

	/// <summary>
	/// Passes a clone of the element's display instead of the element's own display. The own
	/// player's current display is cloned into tempAvatarDisplay before the swap.
	/// </summary>
	public static System.Collections.IEnumerator SetFixedAvatarTask(AvatarsElement element,FieldPlayerController targetPlayer)
	{
		if(targetPlayer.isOwnPC)
		{
			((PlayerController)targetPlayer).tempAvatarDisplay = (AvatarDisplay)targetPlayer.GetAvatar.Clone();
		}

		yield return SetAvatarTask(targetPlayer,(AvatarDisplay)element.avatarDisplay.Clone(), targetPlayer.UsingGraphicsQuality);

		// Runs after the inner task finishes, overriding the None it set. This happens even when
		// the inner task left early, as long as the player reference is not null.
		if(null != targetPlayer)
		{
			targetPlayer.fixedAvatarType = FieldPlayerController.FixedAvatarType.Player;
		}
	}

	/// <summary>
	/// Loads a monster prefab from an asset bundle and sets it as the player's model with no
	/// AvatarDisplay.
	/// </summary>
	public static System.Collections.IEnumerator SetMonsterAvatarTask(FieldPlayerController targetPlayer, Monster monsterElement)
	{
		if (targetPlayer.isOwnPC)
		{
			((PlayerController)targetPlayer).tempAvatarDisplay = (AvatarDisplay)targetPlayer.GetAvatar.Clone();
		}

		GameObject prefab = null;
		string err = null;

		// モデルはPrefabから
		GameObject obj = null;

		bool isOPCAssist = targetPlayer.EventstaffType != EventStaffType.NONE;
		AssetBundleManager.LOAD_PRIORITY priority = AssetBundleManager.LOAD_PRIORITY.NORMAL;
		if (targetPlayer.isOPC && !isOPCAssist)
		{
			/**
			 * 【SheetNo:241】イベントスタッフのアバターがないので表示が薄くなる問題を修正
			 * 【変更概要】プレイアブルスタッフとして認識されるアバターが薄く(ハイロード以外)表示される
			 */
			priority = (AssetBundleManager.LOAD_PRIORITY.HIGH);
		}

		// Any quality other than high appends the low mob suffix. The path is mob root + msh_name
		// + slash + msh_name + optional suffix.
		bool isLow = (targetPlayer.UsingGraphicsQuality != GraphicsQualityType.high);
		string path = GameConstants.RESOURCE_PATH_MOB+monsterElement.msh_name+GameConstants.RESOURCE_PATH_SLASH+monsterElement.msh_name+(isLow ? SceneManager.inst.LowSuffix_Mob : string.Empty);
		// The loaded prefab is tied to the SceneLoad unload timing. The callback receives an error
		// string and the loaded object.
		yield return AssetBundleManager.LoadResourceStart(
			delegate(string arg1,UnityEngine.Object arg2) {
				err = arg1;
				prefab = (GameObject)arg2;
			}
			, path, AssetBundleManager.UnloadTiming.SceneLoad, priority);

		if (prefab != null)
		{
			obj = UnityEngine.Object.Instantiate(prefab);
		}

		// The player may have been deactivated during the load, so the instance is destroyed.
		if (targetPlayer == null || !targetPlayer.gameObject.activeInHierarchy)
		{
			UnityEngine.Object.Destroy(obj);
			yield break;
		}

		// A failed load removes the player through OPCManager instead of falling back to a
		// temporary model.
		if (obj == null)
		{
			OPCManager.inst.Remove(targetPlayer);
			yield break;
		}

		// パーツに武器設定
		targetPlayer.equip_weapon_category = 1;// ダガー
		// Monster models get a fixed weapon category and a dual type of 0.
		targetPlayer.dual_weapon_type = 0;

		targetPlayer.SetAvatar(obj, null);
		targetPlayer.fixedAvatarType = FieldPlayerController.FixedAvatarType.Monster;
	}

	/// <summary>
	/// Includes inactive children. Each skinned mesh is destroyed as an asset and then cleared from
	/// the renderer, and then that renderer's instanced materials are freed.
	/// </summary>
	public static void UnloadAvatar(UnityEngine.GameObject target)
	{
		if (target == null)
			return;

		var renders = target.GetComponentsInChildren<Renderer>(true);
		for (int i = 0; i < renders.Length; i++)
		{
			Renderer r = renders[i];
			var skin = r as SkinnedMeshRenderer;
			if (skin != null)
			{
				DestroyAsset(skin.sharedMesh);
				skin.sharedMesh = null;
			}
			DestroyInstancedMaterials(r);
		}
	}

	/// <summary>
	/// Materials without the instance suffix are left alone. Matching ones lose their main texture
	/// and shader before being destroyed.
	/// </summary>
	public static void DestroyInstancedMaterials(Renderer render)
	{
		Material[] instancedMaterials = render.sharedMaterials;
		if (instancedMaterials == null)
			return;

		for (int j = 0; j < instancedMaterials.Length; j++)
		{
			Material instancedMat = instancedMaterials[j];
			if (instancedMat == null)
				continue;

			if (instancedMat.name.EndsWith(instanceMatFooter))
			{
				instancedMat.mainTexture = null;
				instancedMat.shader = null;
				DestroyAsset(instancedMat);
				instancedMaterials[j] = null;
			}
		}
	}

	/// <summary>
	/// DestroyImmediate with allowDestroyingAssets set frees meshes and materials at once, not at
	/// the end of the frame.
	/// </summary>
	static void DestroyAsset(UnityEngine.Object obj)
	{
		UnityEngine.Object.DestroyImmediate(obj, true);
	}

	/// <summary>
	/// Uses the default face and hair for the sex, and colour id 0 for both body and hair.
	/// </summary>
	public static System.Collections.IEnumerator SetVariousTask(FieldPlayerController targetPlayer, int jobNo, int sexNo)
	{
		int face_id = AvatarUtilBase.GetDefaultFaceId(sexNo);
		int hair_id = AvatarUtilBase.GetDefaultHairId(sexNo);
		int bodyColor_id = 0;
		int hairColor_id = 0;

		return SetVariousTask(targetPlayer, jobNo, sexNo, face_id, hair_id, bodyColor_id, hairColor_id);
	}

	/// <summary>
	/// Each lookup falls back to list index 0 when the id is absent, so an unknown id yields the
	/// first entry; this needs all four lists to be non-empty. Face and hair resource ids become
	/// names here and are turned back into ids by the next overload.
	/// </summary>
	private static System.Collections.IEnumerator SetVariousTask(FieldPlayerController targetPlayer, int jobNo, int sexNo, int face_id, int hair_id, int bodyColor_id, int hairColor_id)
	{
		GlobalResources glb = GlobalResources.GLOBAL_RESOURCES;

		int idx = glb.charaFaceTypeList.FindIndex(delegate (CharactorPartsInfo obj) { return obj.id == face_id; });
		CharactorPartsInfo face = glb.charaFaceTypeList[idx >= 0 ? idx : 0];
		string face_name = AvatarDisplay.PartIdToName(face.resourceId);

		int ihair = glb.charaHairTypeList.FindIndex(delegate (CharactorPartsInfo obj) { return obj.id == hair_id; });
		CharactorPartsInfo hair = glb.charaHairTypeList[ihair >= 0 ? ihair : 0];
		string hair_name = AvatarDisplay.PartIdToName(hair.resourceId);

		int iskin = glb.charaSkinColorList.FindIndex(delegate (CharactorColorInfo obj) { return obj.id == bodyColor_id; });
		CharactorColorInfo skin = glb.charaSkinColorList[iskin >= 0 ? iskin : 0];
		Color color_body = skin.color;

		// 髪色が異常値の場合は、修復
		int ihairColor = glb.charaHairColorList.FindIndex(delegate (CharactorColorInfo obj) { return obj.id == hairColor_id; });
		CharactorColorInfo hairColor = glb.charaHairColorList[ihairColor >= 0 ? ihairColor : 0];
		Color color_hair = hairColor.color;

		return SetVariousTask(targetPlayer, jobNo, sexNo, face_name, hair_name, color_body, color_hair);
	}

	/// <summary>顔・髪の衣装がパーツNo.で指定できるアバターのデータを設定する</summary>
	private static System.Collections.IEnumerator SetVariousTask(FieldPlayerController targetPlayer, int jobNo, int sexNo, string face_id, string hair_id, Color bodyColor, Color hairColor)
	{
		// Sex 0 takes the job's male template and any other value the female one. The template is
		// cloned so the shared job data is not changed.
		JobElement curJobElement = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(jobNo);

		AvatarDisplay avaDisp = (sexNo == 0) ? curJobElement.basicAvatarDisplayMan : curJobElement.basicAvatarDisplayWoman;
		avaDisp = (AvatarDisplay)avaDisp.Clone();
		avaDisp.face_id = AvatarDisplay.PartIdFromName(face_id);
		avaDisp.hair_id = AvatarDisplay.PartIdFromName(hair_id);
		avaDisp.body_color = bodyColor;
		avaDisp.hair_color = hairColor;

		// The skill button list holds the skill item number of every skill tree node for this job,
		// in list order.
		int[] equipSkillButtonNums
			= GlobalResources.GLOBAL_RESOURCES.skillTreeNodeList.FindAll(delegate(SkillTreeNodeElement item){
				return item.jobNo == jobNo;})
			.ConvertAll<int>(delegate (SkillTreeNodeElement item) { return item.skillItem.skill_item_no; })
			.ToArray();

		return SetVariousTask(targetPlayer, curJobElement.defAttackSkillNo, equipSkillButtonNums, (byte)curJobElement.weaponCategory, avaDisp);
	}

	/// <summary>
	/// Generates the display at normal detail, sets the weapon category and model, and gives the
	/// own player its default attack and skill buttons.
	/// </summary>
	private static System.Collections.IEnumerator SetVariousTask(FieldPlayerController targetPlayer, int defAttackSkillNo, int[] skillButtonNums, byte equip_weapon_category, AvatarDisplay ava)
	{
		AssetBundleManager.LOAD_PRIORITY priority = AssetBundleManager.LOAD_PRIORITY.NORMAL;
		// Here every OPC loads at high priority, with no event-staff check.
		if (targetPlayer.isOPC)
		{
			priority = (AssetBundleManager.LOAD_PRIORITY.HIGH);
		}

		GameObject obj = null;
		// グラフィック用のモデルパーツ生成
		yield return avatargen.AvatarGenerateStart((GameObject addFieldPlayer, AvatarDisplay arg2) =>
		{
			obj = addFieldPlayer;
		}, ava, targetPlayer.gameObject, false, priority);

		// パーツに武器設定
		targetPlayer.equip_weapon_category = equip_weapon_category;

		// グラフィック
		targetPlayer.SetAvatar(obj, ava);

		if (targetPlayer.isOwnPC)
		{
			// スキル（仮）
			((PlayerController)targetPlayer).SetSkillItem(defAttackSkillNo, skillButtonNums);
		}
	}

	/// <summary>
	/// Parents the weapon to the bone and resets its local transform. This requires parentBoneIdx
	/// to be a valid index into all_bones.
	/// </summary>
	public static void SetWeapon(Transform [] all_bones, GameObject weaponObj, int parentBoneIdx, bool isReversal = false)
	{
		if (weaponObj == null)
			return;

		Transform weaponRoot = weaponObj.transform;
		weaponRoot.parent = all_bones[parentBoneIdx];
		weaponRoot.localPosition = Vector3.zero;
		weaponRoot.localRotation = Quaternion.identity;
		weaponRoot.localScale = Vector3.one;

		// Mirroring flips local X to -1, then turns the named effect children so they still face
		// correctly.
		if (isReversal)
		{
			weaponRoot.localScale = new Vector3(-1, 1, 1);
			RotateChildEffectObject(weaponObj);
		}

		// Registers direct children whose names match the two fixed patterns with ZeroScaleAction.
		var add = weaponObj.AddComponent<ZeroScaleAction>();

		for (int i = 0; i < weaponRoot.childCount; ++i)
		{
			Transform parts = weaponRoot.GetChild(i);
			if (parts.name.StartsWith(Module.gxo<string>(3097725507u))
				|| parts.name == Module.gxp<string>(3714638694u))
			{
				add.AddTargetObject(parts.gameObject);
			}
		}
	}

	/// <summary>
	/// A shield goes to shieldBoneIdx and anything else to weaponBoneIdx, including an item number
	/// missing from itemData. Left-hand items are always mirrored.
	/// </summary>
	public static void SetLeftWeapon(Transform [] all_bones
		, GameObject weaponObj
		, int weaponBoneIdx
		, int shieldBoneIdx
		, int leftWepNo)
	{
		if (weaponObj == null)
			return;

		int parentBoneIdx = weaponBoneIdx;
		ItemElement itemE = GlobalResources.GLOBAL_RESOURCES.itemData.find(leftWepNo);
		if (itemE != null && itemE.itemsubKind == (byte)ItemElement.NewItemSubKind.SHIELD ) // 盾
		{
			parentBoneIdx = shieldBoneIdx;
		}

		SetWeapon(all_bones, weaponObj, parentBoneIdx, true);
	}

	/// <summary>
	/// Only direct children are checked, and names must match exactly.
	/// </summary>
	static void RotateChildEffectObject(GameObject obj)
	{
		for (int i = 0; i < obj.transform.childCount; ++i)
		{
			Transform tr = obj.transform.GetChild(i);
			if (tr.name == rotateEffectName)
				tr.transform.Rotate(Vector3.forward, 180f);
			else if (tr.name == rotateEffectName_Y)
				tr.transform.Rotate(Vector3.up, 180f);
			else if (tr.name == rotateEffectName_Z)
				tr.transform.Rotate(Vector3.forward, 180f);
		}
	}

	/// <summary>
	/// The first direct child whose name is a key in boneNameDic picks the bone; otherwise
	/// defaultBoneIdx is used. Position and rotation are reset, but scale is kept.
	/// </summary>
	public static void SetAcce(Transform [] all_bones, CompactDictionary<string, int> boneNameDic, GameObject acceObj, int defaultBoneIdx)
	{
		if (acceObj == null)
			return;

		Transform acceRoot = acceObj.transform;

		bool isAttached = false;
		int boneIdx = 0;

		for (int i = 0; i < acceRoot.childCount; ++i)
		{
			Transform childTr = acceRoot.GetChild(i);

			if (boneNameDic.TryGetValue(childTr.name, out boneIdx))
			{
				isAttached = true;
				break;
			}
		}

		if (!isAttached)
		{
			boneIdx = defaultBoneIdx;
		}

		acceRoot.parent = all_bones[boneIdx];
		// Add the offset value from the bone to fit the bone position
		acceRoot.localPosition = Vector3.zero; // (0f, 0f, 0f)
		acceRoot.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// Works on a copy of the effect base: its grandchildren move to bones, and the copy is
	/// destroyed with anything left under it. The parts object keeps its own effects.
	/// </summary>
	public static void SetModelEffectToBone(Transform [] all_bones, CompactDictionary<string, int> allBonesIndexDic, GameObject partsObject, string effectBaseObjectName)
	{
		if (partsObject == null)
			return;

		Transform modelTr = partsObject.transform;
		Transform effectsTr = modelTr.Find(effectBaseObjectName);

		if (effectsTr == null)
			return;

		GameObject addObj = UnityEngine.Object.Instantiate(effectsTr.gameObject);

		SetEffectToBone(all_bones, allBonesIndexDic, addObj);

		UnityEngine.Object.Destroy(addObj);
	}

	/// <summary>
	/// Unlike the model version, this moves the accessory's original effect objects out of the
	/// parts object, with no copy.
	/// </summary>
	public static void SetAcceEffectToBone(Transform [] all_bones, CompactDictionary<string, int> allBonesIndexDic, GameObject partsObject, string effectBaseObjectName)
	{
		if (partsObject == null)
			return;

		Transform acceTr = partsObject.transform;
		Transform effectsTr = acceTr.Find(effectBaseObjectName);

		if (!effectsTr)
			return;

		SetEffectToBone(all_bones, allBonesIndexDic, effectsTr.gameObject);
	}

	/// <summary>
	/// Each direct child named after a bone hands all of its children to that bone, and children
	/// with other names are skipped.
	/// </summary>
	protected static void SetEffectToBone(Transform [] all_bones, CompactDictionary<string, int> allBonesIndexDic, GameObject effectObj )
	{
		Transform effectsTr = effectObj.transform;

		for (int i = 0; i < effectsTr.childCount; ++i)
		{
			Transform child = effectsTr.GetChild(i);
			int boneIndex = 0;

			if (!allBonesIndexDic.TryGetValue(child.name, out boneIndex))
				continue;

			// Runs backwards because SetParent removes each object from the child list, so a
			// forward index would skip entries. Passing false keeps the local values relative to
			// the new bone.
			for (int j = child.childCount - 1; j >= 0; j--)
			{
				Transform effectObjects = child.GetChild(j);
				Transform bone = all_bones[boneIndex];

				effectObjects.SetParent(bone, false);
			}
		}
	}

	/// <summary>
	/// Copies the source material and swaps in the preview or normal shader found by the source
	/// shader's name.
	/// </summary>
	public static Material CreateNewMaterial(Material sourceMat, bool isPreview)
	{
		Material matTemp = new Material(sourceMat);

		if(isPreview)
		{
			matTemp.shader = avatargen.shaders.GetPreviewShaderFromDic(sourceMat.shader.name);
		}
		else
		{
			matTemp.shader = avatargen.shaders.GetShaderFromDic(sourceMat.shader.name);
		}

		return matTemp;
	}

	/// <summary>
	/// Only each object's own MeshRenderer is changed; reading materials gives that renderer its
	/// own material instances.
	/// </summary>
	public static void SetNewShader(GameObject[] objects)
	{
		foreach( var ele in objects )
		{
			if( ele == null )
				continue;

			MeshRenderer mr = ele.GetComponent<MeshRenderer>();
			if(mr == null)continue;

			Material[] matTemp = mr.materials;

			for(int i = 0 ; i < matTemp.Length ; i++)
			{
				Material tMat = matTemp[i];

				tMat.shader = avatargen.shaders.GetShaderFromDic(tMat.shader.name);
			}
		}
	}

	/// <summary>
	/// Swaps in preview shaders on the object's own MeshRenderer and on every MeshRenderer under
	/// it.
	/// </summary>
	public static void SetPreviewShader(GameObject[] objects)
	{

		foreach( var ele in objects )
		{
			if(ele==null)continue;

			MeshRenderer mr = ele.GetComponent<MeshRenderer>();
			if(mr != null)
			{
				Material[] matTemp = mr.materials;

				for(int i = 0 ; i < matTemp.Length ; i++)
				{
					Material tMat = matTemp[i];

					tMat.shader = avatargen.shaders.GetPreviewShaderFromDic(tMat.shader.name);
				}
			}

			MeshRenderer[] mrders = ele.GetComponentsInChildren<MeshRenderer>();
			for(int j = 0 ; j < mrders.Length ; j++)
			{
				Material[] matTemp = mrders[j].materials;
				for(int i = 0 ; i < matTemp.Length ; i++)
				{
					Material tMat = matTemp[i];

					tMat.shader = avatargen.shaders.GetPreviewShaderFromDic(tMat.shader.name);
				}
			}

		}
	}

	/// <summary>
	/// Builds a display from sex-based defaults and the default right weapon. Head, left weapon,
	/// shield, sublooks and shoes are 0, with body colour id 0 and hair colour id 1.
	/// </summary>
	public static AvatarDisplay CreateDefaultAvatar(int sexNo)
	{
		int face_id = AvatarUtilBase.GetDefaultFaceId(sexNo);
		int hair_id = AvatarUtilBase.GetDefaultHairId(sexNo);

		int head_id = 0;

		int tops_id = AvatarUtilBase.GetDefaultTopsId_org(sexNo);
		int bottoms_id = AvatarUtilBase.GetDefaultBottomsId_org(sexNo);
		int rightweapon_id = GetDefaultRightWeaponId_org();
		int leftweapon_id = 0;

		int body_color_id = 0; // 色なし
		int hair_color_id = 1; // デフォルト

		int sheild_id = 0;
		int sublooks_id = 0;
		int shoes_id = 0;
		AvatarDisplay ava = new AvatarDisplay(
		  sexNo
		  , face_id
		  , hair_id
		  , head_id
		  , tops_id
		  , bottoms_id
		  , body_color_id
		  , hair_color_id
		  , rightweapon_id
		  , leftweapon_id
		  , sheild_id
		  , sublooks_id
		  , shoes_id
		  , 0
		);

		return ava;
	}

	/// <summary>
	/// Tops, bottoms and head use fixed item numbers, weapons are mapped by GetDefaultWeaponItemNo,
	/// and hair and face are 1 for sex 0 or 64 otherwise. SetFromIds then fills the rest of the
	/// display from these ids.
	/// </summary>
	static AvatarDisplay GetDefaultAvatar(AvatarDisplay ava)
	{
		AvatarDisplay newAva = new AvatarDisplay();

		newAva.sex_no = ava.sex_no;
		newAva.tops_id_org = 3020011;
		newAva.bottoms_id_org = 3030011;
		newAva.head_id_org = 0;// デフォルト
		newAva.hair_color_id_org = 1;
		newAva.rightweapon_id_org = GetDefaultWeaponItemNo(ava.rightweapon_id_org);
		newAva.leftweapon_id_org = GetDefaultWeaponItemNo(ava.leftweapon_id_org);

		if (newAva.sex_no == 0)
		{
			newAva.hair_id_org = 1;
			newAva.face_id_org = 1;
		}
		else
		{
			newAva.hair_id_org = 64;
			newAva.face_id_org = 64;
		}

		newAva.SetFromIds();

		return newAva;
	}



	/// <summary>
	/// Maps a weapon to the fixed default of its sub-kind and any armor item to one fixed number.
	/// An item missing from itemData, of another category, or with an unlisted weapon sub-kind
	/// gives 0.
	/// </summary>
	private static int GetDefaultWeaponItemNo(int itemNo)
	{
		// 無しのデフォルト値
		int result_itemid = 0;

		ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
		if (item != null)
		{
			//上記アイテムが武器の場合はデフォルト武器に変更する
			if ( item.isWeaponCategory )
			{
				// アイテムのサブ種別から装備変更する
				switch ((ItemElement.NewItemSubKind)item.itemsubKind)
				{
					case ItemElement.NewItemSubKind.DAGGAR:
						result_itemid = 2140051;
						break;
					case ItemElement.NewItemSubKind.KATANA:
						result_itemid = 2030051;
						break;
					case ItemElement.NewItemSubKind.LANCE:
						result_itemid = 2050051;
						break;
					case ItemElement.NewItemSubKind.HAMMER:
						result_itemid = 2080051;
						break;
					case ItemElement.NewItemSubKind.NINJA:
						result_itemid = 2090051;
						break;
					case ItemElement.NewItemSubKind.FANTASIA:
						result_itemid = 2130011;
						break;
					case ItemElement.NewItemSubKind.BIG_WEAPON:
						result_itemid = 2060051;
						break;
					case ItemElement.NewItemSubKind.BOW:
						result_itemid = 2040051;
						break;
					case ItemElement.NewItemSubKind.WAND:
						result_itemid = 2020051;
						break;
					case ItemElement.NewItemSubKind.LAUNCHER:
						result_itemid = 2010011;
						break;
					case ItemElement.NewItemSubKind.VIOLIN:
						result_itemid = 2100011;
						break;
					case ItemElement.NewItemSubKind.MONK:
						result_itemid = 2120051;
						break;
					case ItemElement.NewItemSubKind.ORB:
						result_itemid = 2070501;
						break;
				}
			}else if ( item.isArmorCategory ){
				result_itemid = 3050001;
			}else{
				result_itemid = 0;
			}
		}

		// なにもない
		return result_itemid;
	}
}
