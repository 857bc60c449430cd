/*
 * Builds avatar GameObjects by loading each equipped part's prefab through AssetBundleManager and
 * merging their skinned meshes onto one base model instance. The static constructor sets names and
 * paths, starts shader loading and loads the base prefab from Resources. PrepareLODObjectTask must
 * run before InstantiateLOD or GetTempAvatarModel with sex 0 or 1, because it fills lodPrefab and
 * the two temp avatar masters. AvatarGenerateStart runs AvatarGenerateTask, which loads parts in a
 * fixed order and decides from item data whether face, hair and left weapon are shown, then hands
 * the prefabs to AvatarMerge. AvatarMerge builds the model in a hidden persistent working space,
 * recolors vertices, attaches weapons and accessories to bones cached in static properties on the
 * first merge, and passes the result to the callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class avatargen {
	/// <summary>
	/// Runs once before the class is first used; basePrefab is loaded here so that
	/// GetNullAvatarModel and the fallbacks in PrepareLODObjectTask can rely on it.
	/// </summary>
	static avatargen() {
		#region Constants
		m_effectBaseObjectName = "Effect_";
		m_boneTreeName = "root";
		m_baseGOTemplate = "Prefabs/AvatarModel";
		#endregion

		#region lod_setting
		// Shader取得
		m_shaders = new TorrelixShaders();
		// The loading continues as a coroutine on CommonUtilBase, so the shaders property can
		// return the object before LoadShader has finished.
		CommonUtilBase.StartCoroutine(m_shaders.LoadShader());

		// マスター削除カウンタ初期化
		m_countGenerated = 0;

		// プリセットのアバターを読込んでおく
		basePrefab = Resources.Load<GameObject>(m_baseGOTemplate);

		// These asset names are passed to AssetBundleManager.LoadResourceStart by
		// PrepareLODObjectTask.
		lodPath = "LOD";

		// 外装未着用からの生成用 temp_avatar female/male 読み込んでおく
		maleTempAvatarPath = "temp_avatarmale";
		femaleTempAvatarPath = "temp_avatarfemale";
		#endregion

		// for iSkinマテリアル切替
		matchiSkinPattern = new Regex("_iskin_");
	}
	#region Constants
	/// <summary>
	/// Prefix handed to the AvatarUtil effect helpers in AvatarMerge for every attachment and
	/// merged part.
	/// </summary>
	private static readonly string m_effectBaseObjectName;
	/// <summary>
	/// Name of the child of the base model whose descendant transforms, itself included, form the
	/// bone array in AvatarMerge.
	/// </summary>
	private static readonly string m_boneTreeName;
	/// <summary>
	/// Resources path of basePrefab.
	/// </summary>
	private static readonly string m_baseGOTemplate;
	#endregion

	// for iSkinマテリアル切替
	private static Regex matchiSkinPattern;

	#region shaders
	private static TorrelixShaders m_shaders;
	public static TorrelixShaders shaders {
		get { return m_shaders; }
	}
	#endregion

	#region m_countGenerated
	/// <summary>
	/// Incremented at the start of every AvatarGenerateTask, before any load, so aborted
	/// generations are counted too; only ResetGeneratedCount sets it back to zero.
	/// </summary>
	private static int m_countGenerated;
	public static int countGenerated {
		get { return m_countGenerated; }
	}
	#endregion

	#region workingSpace
	protected static GameObject _workingSpace;
	protected static GameObject workingSpace {
		get {
			// Unity's overloaded null check also treats a destroyed object as null, so a destroyed
			// workspace is recreated on next access.
			if (_workingSpace == null) {
				_workingSpace = new GameObject("Workingspace");

				// シーンデストラクト対象外に
				UnityEngine.Object.DontDestroyOnLoad(_workingSpace);

				// 不可視オブジェクトに汚いけど必要な処理
				_workingSpace.SetActive(false);
			}

			// The workspace is inactive and survives scene loads, so every object parented under
			// it by InstantiateInWorkspace stays inactive in the hierarchy until it is detached.
			return _workingSpace;
		}
	}
	#endregion

	#region lod_setting.cs

	// 未着用判定サイン | 未着用生成素体モデルのオーナー判定用
	public const int EmptyAvatarSexNo = -1;

	// 登録済みアバターLOD用
	private static readonly string lodPath;

	// 外装未着用からの生成用
	private static readonly string maleTempAvatarPath;
	private static readonly string femaleTempAvatarPath;

	/// <summary>
	/// Inactive persistent master set by PrepareLODObjectTask; it holds null until that task's
	/// callback has run.
	/// </summary>
	private static GameObject maleTempAvatarMaster {
		get;
		set;
	}

	private static GameObject femaleTempAvatarMaster {
		get;
		set;
	}

	//
	private static GameObject lodPrefab = null;

	/// <summary>
	/// Template for the merge base, for GetNullAvatarModel, and the fallback whenever a load in
	/// PrepareLODObjectTask yields no object.
	/// </summary>
	private static GameObject basePrefab {
		get;
		set;
	}

	/// <summary>
	/// カウンタをリセットする
	/// </summary>
	public static void ResetGeneratedCount(){
		m_countGenerated = 0;
	}

	/// <summary>
	/// アバターのマスターを生成した回数を増やす
	/// </summary>
	public static void AddGeneratedCount() {
		m_countGenerated++;
	} // public static void AddGeneratedCount()

	/// <summary>
	/// 外装アイテムを全解除したアバターの素体モデルを返す
	/// </summary>
	/// <returns></returns>
	public static GameObject GetNullAvatarModel() {
		// The copy keeps whatever active state basePrefab has; unlike the LOD and temp models it
		// is not activated here.
		return GameObject.Instantiate(basePrefab);
	}

	/// <summary>
	/// LODオブジェクトをインスタンス化して返す
	/// </summary>
	/// <returns>LODオブジェクト</returns>
	public static GameObject InstantiateLOD() {
		// lodPrefab is kept inactive, so each copy is activated while the master itself stays
		// hidden.
		GameObject res = GameObject.Instantiate(lodPrefab);
		res.SetActive(true);
		return res;
	}

	/// <summary>
	/// LOD用オブジェクト取得
	/// </summary>
	public static IEnumerator PrepareLODObjectTask() {
		// LOD # prepare
		yield return AssetBundleManager.LoadResourceStart(
			(arg1, arg2) => {
				// Unity's bool conversion is false for a null or destroyed object, so either an
				// error text or a missing asset switches to basePrefab and lodPrefab is always
				// assigned.
				if (!string.IsNullOrEmpty(arg1) || !arg2) {
					arg2 = basePrefab;
				}
				lodPrefab = (GameObject)UnityEngine.Object.Instantiate(arg2);
				// Inactive so the master is not shown, and DontDestroyOnLoad keeps it across scene
				// changes for later InstantiateLOD calls.
				lodPrefab.SetActive(false);
				UnityEngine.Object.DontDestroyOnLoad(lodPrefab);
			},
			lodPath, AssetBundleManager.UnloadTiming.FewSecondsLater, AssetBundleManager.LOAD_PRIORITY.NORMAL
		);

		// # temp_avatar 
		yield return AssetBundleManager.LoadResourceStart(
			(arg1, arg2) => {
				// The three loads are started one after another, each after yielding what the
				// previous LoadResourceStart returned; this one follows the same fallback rule.
				if (!string.IsNullOrEmpty(arg1) || !arg2) {
					arg2 = basePrefab;
				}
				// Same pattern as lodPrefab: a copy of the loaded or fallback object becomes the
				// inactive persistent master.
				avatargen.maleTempAvatarMaster = (GameObject)UnityEngine.Object.Instantiate(arg2);
				maleTempAvatarMaster.SetActive(false);
				UnityEngine.Object.DontDestroyOnLoad(maleTempAvatarMaster);
			},
			maleTempAvatarPath, AssetBundleManager.UnloadTiming.FewSecondsLater, AssetBundleManager.LOAD_PRIORITY.NORMAL
		);
		yield return AssetBundleManager.LoadResourceStart(
			(arg1, arg2) => {
				if (!string.IsNullOrEmpty(arg1) || !arg2) {
					arg2 = basePrefab;
				}
				avatargen.femaleTempAvatarMaster = (GameObject)UnityEngine.Object.Instantiate(arg2);
				femaleTempAvatarMaster.SetActive(false);
				UnityEngine.Object.DontDestroyOnLoad(femaleTempAvatarMaster);
			},
			femaleTempAvatarPath, AssetBundleManager.UnloadTiming.FewSecondsLater, AssetBundleManager.LOAD_PRIORITY.NORMAL
		);
	}

	/// <summary>
	/// 未着用判定の素体モデルを取得する
	/// </summary>
	/// <returns>素体モデル GameObject</returns>
	public static GameObject GetTempAvatarModel(int sexNo) {
		// Example: sexNo 0 copies the male master, 1 the female master, and EmptyAvatarSexNo (-1)
		// or any other value returns a basePrefab copy.
		GameObject res = null;
		if (sexNo == 0) {
			res = GameObject.Instantiate(maleTempAvatarMaster);
		} else if (sexNo == 1) {
			res = GameObject.Instantiate(femaleTempAvatarMaster);
		} else {
			res = GetNullAvatarModel();
		}
		// The masters are inactive, so the copy must be activated before it is returned.
		res.SetActive(true);
		return res;
	}
	#endregion

	public static Coroutine AvatarGenerateStart(Action<GameObject, AvatarDisplay> act, AvatarDisplay ava, GameObject ownerPlayer, bool useLowQuality, AssetBundleManager.LOAD_PRIORITY loadPriority = AssetBundleManager.LOAD_PRIORITY.NORMAL) {
		// The coroutine is started on CommonUtilBase, and the AvatarDisplay it works on and later
		// hands to act is the value returned by ava.Clone().
		return CommonUtilBase.StartCoroutine(AvatarGenerateTask(act, (AvatarDisplay)ava.Clone(), ownerPlayer, useLowQuality, loadPriority));
	}

	/// <summary>
	/// アバターを生成します。
	/// </summary>
	/// <returns>アバター生成コルーチン</returns>
	/// <param name="act">生成終了後の処理</param> <docs>生成終了後の処理</docs>
	/// <param name="ava">身につけるアバター</param> <docs>身につけるアバター</docs>
	/// <param name="ownerPlayer">プレイヤー識別用GameObject</param> <docs>プレイヤー識別用GameObject</docs>
	private static System.Collections.IEnumerator AvatarGenerateTask(Action<GameObject, AvatarDisplay> act, AvatarDisplay ava, GameObject ownerPlayer, bool useLowQuality, AssetBundleManager.LOAD_PRIORITY loadPriority) {

		// # error text
		string error_text = null;

		// 読み込んだリソース
		UnityEngine.Object parts_tops = null;
		// Each part stays null when its id is zero, its path is null or its visibility rules skip
		// it; AvatarMerge ignores null parts.
		UnityEngine.Object parts_bottoms = null;
		UnityEngine.Object parts_hair = null;
		UnityEngine.Object parts_head = null;
		UnityEngine.Object parts_face = null;
		UnityEngine.Object parts_r = null;
		UnityEngine.Object parts_l = null;
		UnityEngine.Object parts_ac1 = null;
		UnityEngine.Object parts_ac2 = null;
		UnityEngine.Object parts_ac3 = null;
		UnityEngine.Object parts_ac4 = null;

		// 胴装備の種類
		int topsType = 0;

		// 頭装備の表示設定
		bool isHairWigDisp = true;

		// Counted before any load, so aborted generations are counted too.
		AddGeneratedCount();

		// # tops-clothes
		long tops_id = ava.tops_id;
		// A null path skips the load entirely, leaving parts_tops null without aborting.
		string tops_path = AvatarDisplay.PartIdToPath(tops_id);
		ItemElement tops_model = GlobalResources.GLOBAL_RESOURCES.itemData.find(ava.tops_id_org);
		if (tops_model != null) {
			// topsType drives the face and hair rules below: 1 for hoods, 2 for masks, 3 for
			// headgear; any other subkind or an unknown item leaves it 0.
			switch ((ItemElementBase.NewItemSubKind)tops_model.itemsubKind) {
			case ItemElementBase.NewItemSubKind.OnePieceHood:
			case ItemElementBase.NewItemSubKind.OnePieceHoodEx:
				topsType = 1;
				break;
			case ItemElementBase.NewItemSubKind.OnePieceMask:
				topsType = 2;
				break;
			case ItemElementBase.NewItemSubKind.OnePieceHeadgear:
				topsType = 3;
				break;
			}
		}
		// isHairWigDisp starts true and each found item can only clear it; at the end it decides
		// whether the hair prefab is merged.
		isHairWigDisp &= (tops_model == null || tops_model.isHairWigDisp);
		if (tops_path != null) {
			if (useLowQuality) {
				// When useLowQuality is set, the string returned by Module.gxl is appended to the
				// asset path.
				tops_path += Module.gxl<string>(714174488u);
			}
			UnityEngine.Object prefab = null;
			// The callback stores the error text and loaded object in captured locals, which are
			// read after the yield.
			yield return AssetBundleManager.LoadResourceStart((arg1, arg2) => {
				error_text = arg1;
				prefab = arg2;
			}, tops_path, AssetBundleManager.UnloadTiming.FewSecondsLater, loadPriority
			);
			parts_tops = prefab;
			// An error text or an owner that is null or destroyed aborts the whole generation: act
			// receives a null model and AvatarMerge never runs.
			if (!string.IsNullOrEmpty(error_text) || !ownerPlayer) {
				act(null, ava);
				yield break;
			}
		} // if(tops_path != null)

		// # bottoms-clothes
		long bottoms_id = ava.bottoms_id;
		string bottoms_path = AvatarDisplay.PartIdToPath(bottoms_id);
		// Bottoms follow the tops pattern but do not affect topsType.
		ItemElement bottoms_model = GlobalResources.GLOBAL_RESOURCES.itemData.find(ava.bottoms_id_org);
		isHairWigDisp &= (bottoms_model == null || bottoms_model.isHairWigDisp);
		if (bottoms_path != null) {
			if (useLowQuality) {
				bottoms_path += Module.gxl<string>(714174488u);
			}
			UnityEngine.Object prefab = null;
			yield return AssetBundleManager.LoadResourceStart((arg1, arg2) => {
				error_text = arg1;
				prefab = arg2;
			}, bottoms_path, AssetBundleManager.UnloadTiming.FewSecondsLater, loadPriority
			);
			parts_bottoms = prefab;
			if (!string.IsNullOrEmpty(error_text) || !ownerPlayer) {
				act(null, ava);
				yield break;
			}
		} // if(bottoms_path != null)

		// # face
		bool isFaceDisp = true;
		ItemElement faceCoverModel = null;
		// Example: headgear (3) lets the head item decide face visibility, a hood or mask (1, 2)
		// the tops item; with topsType 0 no item is consulted and the face is always loaded.
		if (topsType == 3) {
			faceCoverModel = GlobalResources.GLOBAL_RESOURCES.itemData.find(ava.head_id_org);
		} else if (topsType != 0) {
			faceCoverModel = GlobalResources.GLOBAL_RESOURCES.itemData.find(ava.tops_id_org);
		}
		// Example: a mask whose isFaceDisp is false leaves parts_face null, so no face mesh is
		// merged.
		isFaceDisp = faceCoverModel == null || faceCoverModel.isFaceDisp;
		isHairWigDisp &= (faceCoverModel == null || faceCoverModel.isHairWigDisp);
		if (isFaceDisp) {
			long face_id = ava.face_id;
			string face_path = AvatarDisplay.PartIdToPath(face_id);
			if (face_path != null) {
				if (useLowQuality) {
					face_path += Module.gxo<string>(1984492621u);
				}
				UnityEngine.Object prefab = null;
				yield return AssetBundleManager.LoadResourceStart((arg1, arg2) => {
					error_text = arg1;
					prefab = arg2;
				}, face_path, AssetBundleManager.UnloadTiming.FewSecondsLater, loadPriority
				);
				parts_face = prefab;
				if (!string.IsNullOrEmpty(error_text) || !ownerPlayer) {
					act(null, ava);
					yield break;
				}
			}
		} // if(isFaceDisp)

		// # head-clothes
		if (ava.head_id != 0) {
			long head_id = ava.head_id;
			string head_path = AvatarDisplay.PartIdToPath(head_id);
			ItemElement head_model = GlobalResources.GLOBAL_RESOURCES.itemData.find(ava.head_id_org);
			if (head_path != null) {
				if (useLowQuality) {
					head_path += Module.gxn<string>(88150295u);
				}
				UnityEngine.Object prefab = null;
				yield return AssetBundleManager.LoadResourceStart((arg1, arg2) => {
					error_text = arg1;
					prefab = arg2;
				}, head_path, AssetBundleManager.UnloadTiming.FewSecondsLater, loadPriority
				);
				parts_head = prefab;
				if (!string.IsNullOrEmpty(error_text) || !ownerPlayer) {
					act(null, ava);
					yield break;
				}
			}
			isHairWigDisp &= (head_model == null || head_model.isHairWigDisp);
		} // if(ava.head_id != 0)

		// # アクセサリで髪を隠すかどうか
		bool isHairHidden = false;
		// Shared across the four accessory checks, so among accessories of the same model group
		// only the first is loaded; an item id not found in item data is also skipped.
		List<int> modelGroupIdList = new List<int>();

		// # accessory1
		if (ava.acce1_id != 0 && !IsDuplicateModelGroupId(ava.acce1_id_org, modelGroupIdList)) {
			long accessory1_id = ava.acce1_id;
			string accessory1_path = AvatarDisplay.PartIdToPath(accessory1_id);
			if (accessory1_path != null) {
				if (useLowQuality) {
					accessory1_path += Module.gxl<string>(714174488u);
				}
				UnityEngine.Object prefab = null;
				yield return AssetBundleManager.LoadResourceStart((arg1, arg2) => {
					error_text = arg1;
					prefab = arg2;
				}, accessory1_path, AssetBundleManager.UnloadTiming.FewSecondsLater, loadPriority
				);
				parts_ac1 = prefab;
				if (!string.IsNullOrEmpty(error_text) || !ownerPlayer) {
					act(null, ava);
					yield break;
				}
			}
			// The hair flags are read only when the accessory prefab actually loaded; any loaded
			// accessory whose isHairDisp is 0 hides the hair.
			if (parts_ac1) {
				ItemElement accessory1_model = GlobalResources.GLOBAL_RESOURCES.itemData.find(ava.acce1_id_org);
				isHairHidden |= accessory1_model.isHairDisp == 0;
				isHairWigDisp &= (accessory1_model == null || accessory1_model.isHairWigDisp);
			}
		} // accessory1

		// # accessory2
		if (ava.acce2_id != 0 && !IsDuplicateModelGroupId(ava.acce2_id_org, modelGroupIdList)) {
			string accessory2_path = AvatarDisplay.PartIdToPath(ava.acce2_id);
			if (accessory2_path != null) {
				if (useLowQuality) {
					accessory2_path += Module.gxl<string>(714174488u);
				}
				UnityEngine.Object prefab = null;
				yield return AssetBundleManager.LoadResourceStart((arg1, arg2) => {
					error_text = arg1;
					prefab = arg2;
				}, accessory2_path, AssetBundleManager.UnloadTiming.FewSecondsLater, loadPriority
				);
				parts_ac2 = prefab;
				if (!string.IsNullOrEmpty(error_text) || !ownerPlayer) {
					act(null, ava);
					yield break;
				}
			}
			if (parts_ac2) {
				ItemElement accessory2_model = GlobalResources.GLOBAL_RESOURCES.itemData.find(ava.acce2_id_org);
				isHairHidden |= accessory2_model.isHairDisp == 0;
				isHairWigDisp &= (accessory2_model == null || accessory2_model.isHairWigDisp);
			}
		} // accessory2

		// # accessory3
		if (ava.acce3_id != 0 && !IsDuplicateModelGroupId(ava.acce3_id_org, modelGroupIdList)) {
			string accessory3_path = AvatarDisplay.PartIdToPath(ava.acce3_id);
			if (accessory3_path != null) {
				if (useLowQuality) {
					accessory3_path += Module.gxo<string>(1984492621u);
				}
				UnityEngine.Object prefab = null;
				yield return AssetBundleManager.LoadResourceStart((arg1, arg2) => {
					error_text = arg1;
					prefab = arg2;
				}, accessory3_path, AssetBundleManager.UnloadTiming.FewSecondsLater, loadPriority
				);
				parts_ac3 = prefab;
				if (!string.IsNullOrEmpty(error_text) || !ownerPlayer) {
					act(null, ava);
					yield break;
				}
			}
			if (parts_ac3) {
				ItemElement accessory3_model = GlobalResources.GLOBAL_RESOURCES.itemData.find(ava.acce3_id_org);
				isHairHidden |= accessory3_model.isHairDisp == 0;
				isHairWigDisp &= (accessory3_model == null || accessory3_model.isHairWigDisp);
			}
		} // accessory3

		// # accessory4
		if (ava.acce4_id != 0 && !IsDuplicateModelGroupId(ava.acce4_id_org, modelGroupIdList)) {
			string accessory4_path = AvatarDisplay.PartIdToPath(ava.acce4_id);
			if (accessory4_path != null) {
				if (useLowQuality) {
					accessory4_path += Module.gxp<string>(734412614u);
				}
				UnityEngine.Object prefab = null;
				yield return AssetBundleManager.LoadResourceStart((arg1, arg2) => {
					error_text = arg1;
					prefab = arg2;
				}, accessory4_path, AssetBundleManager.UnloadTiming.FewSecondsLater, loadPriority
				);
				parts_ac4 = prefab;
				if (!string.IsNullOrEmpty(error_text) || !ownerPlayer) {
					act(null, ava);
					yield break;
				}
			}
			if (parts_ac4) {
				ItemElement accessory4_model = GlobalResources.GLOBAL_RESOURCES.itemData.find(ava.acce4_id_org);
				isHairHidden |= accessory4_model.isHairDisp == 0;
				isHairWigDisp &= (accessory4_model == null || accessory4_model.isHairWigDisp);
			}
		} // accessory4

		// # hair
		ItemElement hairCoverModel = GlobalResources.GLOBAL_RESOURCES.itemData.find((topsType == 0 || topsType == 3) ? ava.head_id_org : ava.tops_id_org);
		byte hairDisp = hairCoverModel != null ? hairCoverModel.isHairDisp : (byte)0;
		isHairWigDisp &= (hairCoverModel == null || hairCoverModel.isHairWigDisp);
		// Without a loaded head part the cover rule is ignored. Example: a hood with isHairDisp 0
		// and a loaded head part skips the hair, but with no head part hairDisp becomes 1 and the
		// hair loads unless an accessory hid it.
		if (parts_head == null) {
			hairDisp = 1;
		}
		if (!isHairHidden && hairDisp == 1) {
			long hair_id = ava.hair_id;
			string hair_path = AvatarDisplay.PartIdToPath(hair_id);
			if (hair_path != null) {
				if (useLowQuality) {
					hair_path += Module.gxm<string>(3152928167u);
				}
				UnityEngine.Object prefab = null;
				yield return AssetBundleManager.LoadResourceStart((arg1, arg2) => {
					error_text = arg1;
					prefab = arg2;
				}, hair_path, AssetBundleManager.UnloadTiming.FewSecondsLater, loadPriority
				);
				parts_hair = prefab;
				if (!string.IsNullOrEmpty(error_text) || !ownerPlayer) {
					act(null, ava);
					yield break;
				}
			}
		} // hair

		// # rightweapon
		if (ava.rightweapon_id != 0) {
			long rightweapon_id = ava.rightweapon_id;
			string rightweapon_path = AvatarDisplay.PartIdToPath(rightweapon_id);
			if (rightweapon_path != null) {
				if (useLowQuality) {
					rightweapon_path += Module.gxm<string>(3152928167u);
				}
				UnityEngine.Object prefab = null;
				yield return AssetBundleManager.LoadResourceStart((arg1, arg2) => {
					error_text = arg1;
					prefab = arg2;
				}, rightweapon_path, AssetBundleManager.UnloadTiming.FewSecondsLater, loadPriority
				);
				parts_r = prefab;
				if (!string.IsNullOrEmpty(error_text) || !ownerPlayer) {
					act(null, ava);
					yield break;
				}
			}
		} // if(ava.rightweapon_id != 0)

		// # leftweapon
		if (ava.leftweapon_id != 0) {
			// The left weapon loads only when both weapon items are found and either both allow
			// dual equip or the left is a shield and the right allows dual equip. Example: right
			// dualEquip true, left isShield true with dualEquip false loads it; otherwise parts_l
			// stays null.
			bool isDualEquip = false;
			ItemElement leftweapon_model = GlobalResources.GLOBAL_RESOURCES.itemData.find(ava.leftweapon_id_org);
			ItemElement rightweapon_model = GlobalResources.GLOBAL_RESOURCES.itemData.find(ava.rightweapon_id_org);
			if (leftweapon_model != null && rightweapon_model != null) {
				isDualEquip = rightweapon_model.dualEquip && leftweapon_model.dualEquip;
				isDualEquip |= leftweapon_model.isShield && rightweapon_model.dualEquip;
			}
			if (isDualEquip) {
				long leftweapon_id = ava.leftweapon_id;
				string leftweapon_path = AvatarDisplay.PartIdToPath(leftweapon_id);
				if (leftweapon_path != null) {
					if (useLowQuality) {
						leftweapon_path += Module.gxo<string>(1984492621u);
					}
					UnityEngine.Object prefab = null;
					yield return AssetBundleManager.LoadResourceStart((arg1, arg2) => {
						error_text = arg1;
						prefab = arg2;
					}, leftweapon_path, AssetBundleManager.UnloadTiming.FewSecondsLater, loadPriority
					);
					parts_l = prefab;
					if (!string.IsNullOrEmpty(error_text) || !ownerPlayer) {
						act(null, ava);
						yield break;
					}
				}
			}
		} // if(ava.leftweapon_id != 0)

		// # generate charactor
		yield return CommonUtilBase.StartCoroutine(AvatarMerge(act, ava,
			(GameObject)parts_bottoms, (GameObject)parts_tops, (GameObject)parts_head, (GameObject)parts_hair, (GameObject)parts_face,
			(GameObject)parts_r, (GameObject)parts_l,
			(GameObject)parts_ac1, (GameObject)parts_ac2, (GameObject)parts_ac3, (GameObject)parts_ac4,
			isHairWigDisp));
	}

	/// <summary>
	/// Maps bone names to indices in the base's bone array; built once and reused by later merges,
	/// which relies on every basePrefab instance listing its bones in the same order.
	/// </summary>
	protected static CompactDictionary<string, int> boneNameDic {
		get;
		set;
	}

	protected static int rightWeaponBoneIndex {
		get;
		set;
	}

	protected static int leftWeaponBoneIndex {
		get;
		set;
	}

	protected static int leftForeArmBoneIndex {
		get;
		set;
	}

	protected static int HipsBoneIndex {
		get;
		set;
	}

	protected static int HeadBoneIndex {
		get;
		set;
	}

	/// <summary>
	/// Called only while boneNameDic is null; the five named bones must exist in the base
	/// hierarchy, since their indices are read right after filling the dictionary.
	/// </summary>
	protected static void SetupBoneCache(Transform[] baseGOBones) {
		boneNameDic = new CompactDictionary<string, int>();

		for (int i = 0; i < baseGOBones.Length; ++i) {
			boneNameDic.Add(baseGOBones[i].name, i);
		}
		rightWeaponBoneIndex = boneNameDic["RightHand"];
		leftWeaponBoneIndex = boneNameDic["LeftHandAttachGrip"];
		leftForeArmBoneIndex = boneNameDic["LeftForeArm"];
		HipsBoneIndex = boneNameDic["Hips"];
		HeadBoneIndex = boneNameDic["Head"];
	}

	/// <summary>
	/// アバター合成処理を行ないます。
	/// </summary>
	/// <returns>合成処理のコルーチン</returns>
	/// <param name="dest">完成後のモデルデータを受け取る処理</param> <docs>完成後のモデルデータを受け取る処理</docs>
	/// <param name="ava">合成に使用するアバター</param> <docs>合成に使用するアバター</docs>
	/// <param name="isHairWigDisp">髪を表示する</param> <docs>髪を表示する</docs>
	public static IEnumerator AvatarMerge(Action<GameObject, AvatarDisplay> dest, AvatarDisplay ava, GameObject parts_a, GameObject parts_b, GameObject parts_c, GameObject parts_d, GameObject parts_e, GameObject parts_r, GameObject parts_l, GameObject parts_ac1, GameObject parts_ac2, GameObject parts_ac3, GameObject parts_ac4, bool isHairWigDisp) {

		// From AvatarGenerateTask, parts_a to parts_e are bottoms, tops, head, hair and face; only
		// parts_d is gated by isHairWigDisp.
		GameObject f_base = null;
		List<GameObject> parts = new List<GameObject>();
		GameObject rightWeapon = null;
		GameObject leftWeapon = null;
		GameObject acce1 = null;
		GameObject acce2 = null;
		GameObject acce3 = null;
		GameObject acce4 = null;

		// The base is built under the inactive workspace and detached only just before dest is
		// called.
		f_base = InstantiateInWorkspace(basePrefab);

		// Each yield return null pauses until the next frame, spreading the merge over several
		// frames.
		yield return null; // ここまでで一旦分割

		if (parts_a) {
			parts.Add(parts_a);
		}
		if (parts_b) {
			parts.Add(parts_b);
		}
		if (parts_c) {
			parts.Add(parts_c);
		}
		if (parts_d && isHairWigDisp) {
			parts.Add(parts_d);
		}
		if (parts_e) {
			parts.Add(parts_e);
		}

		yield return null; // ここまでで一旦分割

		// iSkinのアクセサリはメッシュに統合し、それ以外はボーンに取り付ける
		if (parts_ac1) {
			// Accessories whose name matches the regex are merged into the body mesh like
			// clothing; all others are instantiated separately and attached to bones later.
			if (matchiSkinPattern.IsMatch(parts_ac1.name)) {
				parts.Add(parts_ac1);
			} else {
				acce1 = InstantiateInWorkspace(parts_ac1);
			}
		}
		if (parts_ac2) {
			if (matchiSkinPattern.IsMatch(parts_ac2.name)) {
				parts.Add(parts_ac2);
			} else {
				acce2 = InstantiateInWorkspace(parts_ac2);
			}
		}
		if (parts_ac3) {
			if (matchiSkinPattern.IsMatch(parts_ac3.name)) {
				parts.Add(parts_ac3);
			} else {
				acce3 = InstantiateInWorkspace(parts_ac3);
			}
		}
		if (parts_ac4) {
			if (matchiSkinPattern.IsMatch(parts_ac4.name)) {
				parts.Add(parts_ac4);
			} else {
				acce4 = InstantiateInWorkspace(parts_ac4);
			}
		}
		if (parts_r) {
			rightWeapon = InstantiateInWorkspace(parts_r);
		}
		if (parts_l) {
			leftWeapon = InstantiateInWorkspace(parts_l);
		}

		yield return null; // ここまでで一旦分割

		List<SkinnedMeshRenderer> rs = new List<SkinnedMeshRenderer>();
		for (int i = 0; i < parts.Count; ++i) {
			GameObject part = parts[i];
			if (part == null) {
				continue;
			}
			// Inactive children are included; renderers without a mesh or named with the string
			// from Module.gxp are left out of the merge.
			SkinnedMeshRenderer[] renderers = part.GetComponentsInChildren<SkinnedMeshRenderer>(true);
			for (int j = 0; j < renderers.Length; ++j) {
				SkinnedMeshRenderer renderer = renderers[j];
				if (renderer.sharedMesh == null) {
					continue;
				}
				if (renderer.name == Module.gxp<string>(4224501300u)) {
					continue;
				}
				rs.Add(renderer);
			}
		}

		// With nothing to merge the plain base is returned at once, and the bone cache is not
		// built on this path.
		if (rs.Count == 0) {
			// # return result
			f_base.transform.parent = null;
			dest(f_base, ava);
			yield break;
		}

		// GetComponentsInChildren includes the root transform itself, so index 0 is that root.
		Transform[] baseGOBones = f_base.transform.Find(m_boneTreeName).GetComponentsInChildren<Transform>(true);

		// ボーンキャッシュ設定
		if (boneNameDic == null) {
			SetupBoneCache(baseGOBones);
			yield return null; // ここまでで一旦分割
		}

		List<CombineInstance> combine_instances = new List<CombineInstance>(rs.Count);
		List<Material> materials = new List<Material>(rs.Count);
		List<Transform> boneTransformList = new List<Transform>();

		for (int i = 0; i < rs.Count; ++i) {
			SkinnedMeshRenderer renderer = rs[i];
			// For every submesh the part's bones are appended once per bindpose. Example: a
			// renderer with 2 submeshes and 30 bindposes adds 60 transforms.
			for (int s = 0; s < renderer.sharedMesh.subMeshCount; s++) {
				for (int k = 0, j = renderer.sharedMesh.bindposes.Length; k < j; k++) {
					// Bindposes beyond the renderer's bone array are looked up by the name
					// returned from Module.gxn instead.
					string boneName = k < renderer.bones.Length ? renderer.bones[k].name : Module.gxn<string>(4024947004u);
					int boneIndex = 0;
					boneNameDic.TryGetValue(boneName, out boneIndex);
					boneTransformList.Add(baseGOBones[boneIndex]);
				}

				CombineInstance combine = new CombineInstance();
				combine.mesh = renderer.sharedMesh;
				// Every submesh of each part is combined, matching the materials taken below for
				// every submesh.
				combine.subMeshIndex = s;
				combine_instances.Add(combine);
			}
		}

		//------------------------------------
		// 時間がかかる処理なので分割する
		//------------------------------------
		SkinnedMeshRenderer r = f_base.GetComponentInChildren<SkinnedMeshRenderer>(true);

		// A fresh mesh is assigned so CombineMeshes fills a new mesh instead of the mesh the base
		// prefab shares.
		r.sharedMesh = new Mesh();

		yield return null; // ここまでで一旦分割

		//--------------------------------------------------------------------
		// 頂点カラーの無いメッシュは白で塗りつぶしておく
		//--------------------------------------------------------------------
		Color32 cWhite = new Color32(255, 255, 255, 255);
		Color32[] color32Vertics;
		Mesh mesh;

		for (int i = 0; i < combine_instances.Count; ++i) {
			mesh = combine_instances[i].mesh;
			// These are the loaded parts' shared meshes, so meshes without vertex colors get white
			// colors written onto them.
			if (mesh.colors32.Length == 0) {
				color32Vertics = new Color32[mesh.vertexCount];
				for (int x = 0; x < color32Vertics.Length; x++) {
					color32Vertics[x] = cWhite;
				}
				mesh.colors32 = color32Vertics;
			}
		}

		yield return null; // ここまでで一旦分割

		//--------------------------------------------------------------------
		// メッシュの統合
		//--------------------------------------------------------------------
		r.sharedMesh.CombineMeshes(combine_instances.ToArray(), false, false);
		yield return null; // ここまでで一旦分割

		//--------------------------------------------------------------------
		// ユーザーデータを頂点カラーに書き込む
		//--------------------------------------------------------------------
		Mesh mesh_ = r.sharedMesh;
		Color32[] btlVertics = mesh_.colors32;
		Color32 cBlue = (Color32)ava.body_color;
		Color32 cRed = (Color32)ava.hair_color;
		for (int i = 0; i < btlVertics.Length; i++) {
			Color32 c = btlVertics[i];
			// Channels are promoted to int, so differences can be negative. Example: (200,30,20)
			// gives 200-20-30=150, so it takes hair_color; (100,60,50) passes neither test and
			// becomes white.
			if (c.r - c.b - c.g >= 128) {
				btlVertics[i] = cRed;
			} else if (c.b - c.r - c.g >= 128) {
				btlVertics[i] = cBlue;
			} else {
				btlVertics[i] = cWhite;
			}
		}

		mesh_.colors32 = btlVertics;

		yield return null; // ここまでで一旦分割

		//--------------------------------------------------------------------
		// マテリアルの生成
		//--------------------------------------------------------------------
		for (int i = 0; i < rs.Count; ++i) {
			SkinnedMeshRenderer renderer = rs[i];
			for (int j = 0; j < renderer.sharedMesh.subMeshCount; j++) {
				// One material per submesh in the same renderer and submesh order as
				// combine_instances, so material j lines up with submesh j.
				materials.Add(AvatarUtil.CreateNewMaterial(renderer.sharedMaterials[j], ava.isPrevModel));
			}
		}

		yield return null; // ここまでで一旦分割

		r.materials = materials.ToArray();
		// The bone array built alongside the combine instances is applied here.
		r.bones = boneTransformList.ToArray();
		r.gameObject.layer = TorrelixLayerMask.inst.RECEIVE_LIGHT;
		r.useLightProbes = true;

		// # create effects
		GameObject[] attachments = new GameObject[] { rightWeapon, leftWeapon, acce1, acce2, acce3, acce4 };
		for (int i = 0; i < attachments.Length; i++) {
			AvatarUtil.SetAcceEffectToBone(baseGOBones, boneNameDic, attachments[i], m_effectBaseObjectName);
		}

		yield return null; // ここまでで一旦分割

		// 武器の取り付け
		AvatarUtil.SetWeapon(baseGOBones, rightWeapon, rightWeaponBoneIndex, false);
		AvatarUtil.SetLeftWeapon(baseGOBones, leftWeapon, leftWeaponBoneIndex, leftForeArmBoneIndex, ava.leftweapon_id_org);

		yield return null; // ここまでで一旦分割

		// アクセサリの取り付け
		AvatarUtil.SetAcce(baseGOBones, boneNameDic, acce1, HipsBoneIndex);
		AvatarUtil.SetAcce(baseGOBones, boneNameDic, acce2, HeadBoneIndex);
		AvatarUtil.SetAcce(baseGOBones, boneNameDic, acce3, HipsBoneIndex);
		AvatarUtil.SetAcce(baseGOBones, boneNameDic, acce4, HeadBoneIndex);

		yield return null; // ここまでで一旦分割

		if (ava.isPrevModel) {
			AvatarUtil.SetPreviewShader(attachments);
		} else {
			AvatarUtil.SetNewShader(attachments);
		}

		for (int i = 0; i < parts.Count; ++i) {
			// パーツのエフェクトをボーンに連結する
			AvatarUtil.SetModelEffectToBone(baseGOBones, boneNameDic, parts[i], m_effectBaseObjectName);
			// Only the list entry is cleared; the prefab objects themselves are not destroyed.
			parts[i] = null;
		}

		yield return null; // ここまでで一旦分割

		// # return result
		f_base.transform.parent = null;

		// The base has just been detached from the inactive workspace, so the caller receives a
		// root object.
		dest(f_base, ava);
	}

	/// <summary>
	/// 指定のGameObjectがworkingSpace以下に配置されるようにしてインスタンス化する。
	/// </summary>
	protected static GameObject InstantiateInWorkspace(GameObject prefab) {
		// worldPositionStays false keeps the prefab's local position, rotation and scale under the
		// workspace.
		GameObject result = UnityEngine.Object.Instantiate(prefab);
		result.transform.SetParent(workingSpace.transform, false);
		return result;
	}

	/// <summary>
	/// Records the item's model group and reports a duplicate when the item is unknown or its
	/// group was already recorded.
	/// </summary>
	private static bool IsDuplicateModelGroupId(int itemId, List<int> modelGroupIdList) {
		// Example: if acce1's item has model group 5 it is recorded and loaded; an acce2 item with
		// group 5 then returns true and is skipped.
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemId);
		if (itemElement == null) {
			return true;
		}
		if (modelGroupIdList.Contains(itemElement.modelGroupID)) {
			return true;
		}
		modelGroupIdList.Add (itemElement.modelGroupID);
		return false;
	}
}
