/*
 * Manages visual effects in a Unity scene. It loads effect prefabs from asset bundles, keeps them
 * as inactive template objects, clones them on request and times each live clone until it is shown
 * and destroyed. Effect ids are resolved through the global effect table into resource paths
 * chosen by graphics quality: high uses the normal path, middle appends a fixed suffix to it, and
 * low uses its own path. Templates live in three caches: an ordered table that drops its oldest
 * entry at 100 entries, a resident table that is never evicted, and a static table of system
 * effects loaded with retries. The static helpers reach the caches through the instance set in
 * Awake, so that object must have awakened before any of them runs.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

/// <summary>
/// エフェクト管理
/// </summary>
public class EffectManager : MonoBehaviour
{
	#region 定数(レベルアップエフェクト)
	/// <summary>レベルエフェクトID</summary>
	private static readonly string m_LevelupID = "?#?#gjjiaab";

	/// <summary>レベルエフェクトパス</summary>
	private static readonly string levelupPath = GameConstants.RESOURCE_PATH_EFFECT + "?#?#gjjiaad" + GameConstants.RESOURCE_PATH_SLASH + "?#?#gjjiaae";

	/// <summary>レベルエフェクト(ジョブ)ID</summary>
	private static readonly string m_LevelupJobID = "?#?#gjjiaaf";

	/// <summary>レベルエフェクト(ジョブ)パス</summary>
	private static readonly string levelupJobPath = GameConstants.RESOURCE_PATH_EFFECT + "?#?#gjjiaak" + GameConstants.RESOURCE_PATH_SLASH + "?#?#gjjiaaj";

	/// <summary>レベルアップエフェクトの表示位置Z座標</summary>
	private const float LEVEL_UP_DISTANCE = 1.5f;


	#endregion

	/// <summary>達成エフェクトID</summary>
	private static readonly string m_AchieveID = "?#?#gjjiaal";

	/// <summary>達成エフェクトパス</summary>
	private static readonly string achieveEffPath = GameConstants.RESOURCE_PATH_EFFECT + "?#?#gjjiaan" + GameConstants.RESOURCE_PATH_SLASH + "?#?#gjjiaam";
	/// <summary>影ID</summary>
	private static readonly string m_ShadowID = "?#?#gjjiaai";

	/// <summary>影エフェクトパス</summary>
	private static readonly string shadowDirPath = "?#?#gjjiaao";

	/// <summary>影P2Pパス</summary>
	private static readonly string shadowResPath = GameConstants.RESOURCE_PATH_EFFECT + "?#?#gjjiaao" + GameConstants.RESOURCE_PATH_SLASH + "?#?#gjjiaap";

	/// <summary>影水面波紋ID</summary>
	private static readonly string m_ShadowWaterRippleID = "?#?#gjjiaaq";

	/// <summary>影水面波紋エフェクトパス</summary>
	private static readonly string waterRippleResPath = GameConstants.RESOURCE_PATH_EFFECT + shadowDirPath + GameConstants.RESOURCE_PATH_SLASH + "?#?#gjjiaar";

	/// <summary>影水面飛沫ID</summary>
	private static readonly string m_ShadowWaterSplashID = "?#?#gjjiaas";

	/// <summary>影水面飛沫エフェクトパス</summary>
	private static readonly string waterSplashResPath = GameConstants.RESOURCE_PATH_EFFECT + shadowDirPath + GameConstants.RESOURCE_PATH_SLASH + "?#?#gjjiaat";

	#region ポータルエエフェクト
	/// <summary> 入場エフェクトid </summary>
	private static readonly string m_PortalEntranceID = "?#?#gjjiaau";
	/// <summary>フィールド出口エフェクトid </summary>
	private static readonly string m_PortalFieldID = "?#?#gjjiaav";
	/// <summary> ポータルエフェクトのディレクトリ名 </summary>
	private static string portalDirName = "?#?#gjjiaaw";
	/// <summary> ポータルエフェクトのファイル名 </summary>
	private static string[] portalName = { "?#?#gjjiaax", "?#?#gjjiaay" };
	/// <summary> ポータルエフェクトのパス </summary>
	private static string[] portalResPath = { GameConstants.RESOURCE_PATH_EFFECT + portalDirName + GameConstants.RESOURCE_PATH_SLASH + portalName[0],
											  GameConstants.RESOURCE_PATH_EFFECT + portalDirName + GameConstants.RESOURCE_PATH_SLASH + portalName[1] };
	#endregion

	#region チャージエフェクト
	/// <summary> チャージエフェクトレベル１ＩＤ </summary>
	private static readonly string m_ChargeLv1ID = "?#?#gjjiaaz";
	/// <summary> チャージエフェクトレベル２ＩＤ </summary>
	private static readonly string m_ChargeLv2ID = "?#?#gjjiaba";
	/// <summary> チャージエフェクトレベル３ＩＤ </summary>
	private static readonly string m_ChargeLv3ID = "?#?#gjjiabb";

	/// <summary> チャージエフェクトファイル名 </summary>
	private static string chargeName = "?#?#gjjiabc";
	/// <summary> チャージエフェクトパス </summary>
	private static string[] chargeResPath = { GameConstants.RESOURCE_PATH_EFFECT + chargeName + GameConstants.RESOURCE_PATH_SLASH + "?#?#gjjiabd",
											  GameConstants.RESOURCE_PATH_EFFECT + chargeName + GameConstants.RESOURCE_PATH_SLASH + "?#?#gjjiabe",
											  GameConstants.RESOURCE_PATH_EFFECT + chargeName + GameConstants.RESOURCE_PATH_SLASH + "?#?#gjjiabf" };
	#endregion

	#region スキル発動光エフェクト
	/// <summary>スキル発動光エフェクトID</summary>
	private static readonly string m_SkillBurstID = "?#?#gjjiabg";

	/// <summary>スキル発動光エフェクトパス</summary>
	private static string burstLightEffPath = GameConstants.RESOURCE_PATH_EFFECT + "?#?#gjjiabi" + GameConstants.RESOURCE_PATH_SLASH + "?#?#gjjiabh";

	/// <summary>スキル発動光エフェクト開始サイズ = 0.33</summary>
	private static readonly float BurstEffectStartSize = 0.33f;

	/// <summary>スキル発動光エフェクトテクスチャ基準値 = 100</summary>
	private static readonly float BurstTextureBaseSize = 100;
	#endregion

	#region 再誕エフェクト
	/// <summary>再誕エフェクトID</summary>
	private static readonly string m_RivivalID = "?#?#gjjiabj";
	#endregion

	#region レアドロップエフェクト
	/// <summary>レアドロップエフェクトID</summary>
	private static readonly string m_RareDropID = "?#?#gjjiabk";

	/// <summary>コイン(エフェクト)ID</summary>
	private static readonly string m_DigialCurrencyID = "?#?#gjjiabl";

	#endregion

	//////////////////////////////////////////////////////////////////////////////////////////
	///////					ログインボーナスエフェクト									//////
	//////////////////////////////////////////////////////////////////////////////////////////
	/// <summary>ログインボーナススタンプエフェクトID</summary>
	private static readonly string m_LoginBonusStampID = "?#?#gjjiabm";

	/// <summary>成功エフェクトID</summary>
	private static readonly string m_SuccessID = "?#?#gjjiabn";
	/// <summary>抜群の成功エフェクトID</summary>
	private static readonly string m_ExcellentSuccessID = "?#?#gjjiabo";
	/// <summary>失敗エフェクトID</summary>
	private static readonly string m_FailedID = "?#?#gjjiabp";
	/// <summary>転職のエフェクトID</summary>
	private static readonly string m_ClassChangeID = "?#?#gjjiabq";
	/// <summary>1番くじのエフェクトID</summary>
	private static readonly string m_Job1ID = "?#?#gjjiabr";
	/// <summary>2番くじのエフェクトID</summary>
	private static readonly string m_Job2ID = "?#?#gjjiabs";
	/// <summary>3番くじのエフェクトID</summary>
	private static readonly string m_Job3ID = "?#?#gjjiabt";
	/// <summary>完了のエフェクトID</summary>
	private static readonly string m_CompleteID = "?#?#gjjiabu";
	/// <summary>進化のエフェクトID</summary>
	private static readonly string m_EvolvedID = "?#?#gjjiabv";
	/// <summary>レアゲットエフェクトID</summary>
	private static readonly string m_RareGetID = "?#?#gjjiabw";
	/// <summary>ガチャレア1のエフェクトID</summary>
	private static readonly string m_GachaRare1ID = "?#?#gjjiabx";
	/// <summary>ガチャレア2のエフェクトID</summary>
	private static readonly string m_GachaRare2ID = "?#?#gjjiaby";

	/// <summary>エフェクト画質の変更が必要か</summary>
	public static bool needChangeEffectQuality;

	/// <summary>エフェクトキャッシュMax</summary>
	private int effectPrehabCacheMax = 100;

	/// <summary>属性ごとのスキル発動光の色テーブル</summary>
	public static Color32[] ElementBurstColors = {new Color32(110, 255, 237, 255),
													new Color32(255, 0, 0, 255),
													new Color32(0, 0, 255, 255),
													new Color32(0, 255, 0, 255),
													new Color32(255, 110, 0, 255),
													new Color32(255, 255, 255, 255),
													new Color32(170, 0, 255, 255),
													new Color32(255, 50, 100, 255)};

	/// <summary>エフェクトの種類</summary>
	private enum SystemEffect
	{
		/// <summary>
		/// Each value indexes DirectAccessIndex, which caches the effect table position looked up
		/// for the matching system effect id.
		/// </summary>
		Shadow				= 0,
		ShadowWaterRipple	= 1,	// 影水面波紋
		ShadowWaterSplash	= 2,	// 影水面飛沫
		ChargeLv1			= 3,
		ChargeLv2			= 4,
		ChargeLv3			= 5,
		/// <summary>
		/// Max is the count of the values above (6) and sizes DirectAccessIndex. SetChargeObject
		/// also uses it as its start value before it picks a level.
		/// </summary>
		Max,
	}

	/// <summary>各システムエフェクトの配置されている添字番号</summary>
	private static int[] DirectAccessIndex = new int[(int)SystemEffect.Max];

	/// <summary>エフェクトオブジェクトキャッシュ</summary>
	private OrderedDictionary effectPrehabTable = new OrderedDictionary();

	/// <summary>常駐エフェクトオブジェクトキャッシュ</summary>
	private CompactDictionary<string,Object> residentEffectPrehabTable = new CompactDictionary<string,Object>();

	/// <summary>起動時ローカルバンドルからロード済みのエフェクトキャッシュ</summary>
	private static CompactDictionary<string,Object> sysEffectPrehabTable = new CompactDictionary<string,Object>();

	/// <summary>
	/// Set in Awake. Every static method that loads, caches or registers effects goes through this
	/// instance, so they need it set first.
	/// </summary>
	public static EffectManager inst;

	/// <summary>
	/// Inactive-holder parent under this manager for every cached template clone, so the templates
	/// stay out of the scene root.
	/// </summary>
	private GameObject effect_cache;

	/// <summary>
	/// Live effect clones that Update times. Entries may be null or destroyed; Update drops those
	/// on its next pass.
	/// </summary>
	private List<EffectController> effList;

	/// <summary>
	/// The list and the cache holder must exist before any load callback or AddEffect runs. The
	/// direct access slots start at -1 so each table lookup happens lazily on first use.
	/// </summary>
	private void Awake()
	{
		inst = this;
		effList = new List<EffectController>();
		effect_cache = new GameObject("EffectCache");
		effect_cache.transform.parent = transform;
		ResetDirectAccessIndex();
	}

	/// <summary>
	/// Stamps the clone with the current time as the origin of its start delay and stay time. A
	/// null is still added to the list and is removed by the next Update.
	/// </summary>
	public void AddEffect( EffectController effObj )
	{
		if( effObj != null )
		{
			effObj.stayStartTime = Time.time;
		}
		effList.Add(effObj);
	}

	/// <summary>
	/// Looks the effect up by id and creates it with a 10 second stay, no delay, speed 1, no bound
	/// target and high quality.
	/// </summary>
	public GameObject MakeEffect(string hitEffName, Vector3 pos, Quaternion rotation)
	{
		EffectElement effEle = GlobalResources.GLOBAL_RESOURCES.effectData.find(hitEffName);
		return MakeEffect(effEle, pos, rotation, 10, 0, 1.0f, null, AvatarUtilBase.GraphicsQualityType.high );
	}

	/// <summary>
	/// An unknown id gives a null element, which makes GetEffectObject return null, so this returns
	/// null too.
	/// </summary>
	public GameObject MakeEffect( string hitEffName, Vector3 pos, Quaternion rotation, float stayTime, float startTime, float speed, GameObject target, AvatarUtilBase.GraphicsQualityType quality )
	{
		EffectElement effEle = GlobalResources.GLOBAL_RESOURCES.effectData.find(hitEffName);
		return MakeEffect(effEle, pos, rotation, stayTime, startTime, speed, target, quality );
	}

	/// <summary>
	/// Creates a placed clone and registers it for timing. It returns null when the element is
	/// missing or has no path for the quality, and also when the template is not cached yet,
	/// because the first request only starts the load.
	/// </summary>
	public GameObject MakeEffect(EffectElement hitEff, Vector3 pos, Quaternion rotation, float stayTime, float startTime, float speed, GameObject target, AvatarUtilBase.GraphicsQualityType quality)
	{
		EffectController effectController = GetEffectObject(hitEff, ref pos, ref rotation, stayTime, startTime, speed, target, quality);

		if (effectController != null)
		{
			AddEffect(effectController);
			return effectController.gameObject;
		}
		return null;
	}

	/// <summary>
	/// Same as the quality overload, except that the clone is made at high quality and is tied to a
	/// player controller.
	/// </summary>
	public GameObject MakeEffect( string hitEffName, Vector3 pos, Quaternion rotation, float stayTime, float startTime, float speed, GameObject target, FieldPlayerController targetController )
	{
		EffectElement effEle = GlobalResources.GLOBAL_RESOURCES.effectData.find(hitEffName);
		return MakeEffect(effEle, pos, rotation, stayTime, startTime, speed, target, targetController );
	}

	/// <summary>
	/// The controller is handed to the clone after it is created. The clone starts inactive, and
	/// Update shows it once its start delay has passed.
	/// </summary>
	public GameObject MakeEffect( EffectElement hitEff, Vector3 pos, Quaternion rotation, float stayTime, float startTime, float speed, GameObject target, FieldPlayerController targetController)
	{
		EffectController effectController = GetEffectObject(hitEff, pos,rotation,stayTime,startTime,speed, target);

		if (effectController != null)
		{
			effectController.SetTargetController(targetController);
			AddEffect(effectController);
			return effectController.gameObject;
		}
		return null;
	}

	/// <summary>
	/// Builds a condition effect whose quality follows the target player's effect setting. With no
	/// target controller it uses low quality.
	/// </summary>
	public EffectController MakeConditionEffect( string hitEffName, Vector3 pos, Quaternion rotation, float stayTime, float startTime, float speed, GameObject target,FieldPlayerController targetController )
	{
		EffectController effectController = null;
		EffectElement effEle = GlobalResources.GLOBAL_RESOURCES.effectData.find( hitEffName );
		AvatarUtilBase.GraphicsQualityType quality = AvatarUtilBase.GraphicsQualityType.low;

		if ( targetController != null )
		{
			// Quality is looked up by player number, so effects on other players can use a quality
			// different from the local player's.
			quality = SceneManager.inst.GetEffectQualityType( targetController.fieldPlayer.playerNo );
		}

		effectController = GetEffectObject( effEle, ref pos, ref rotation, stayTime, startTime, speed, target, quality );

		if ( effectController != null )
		{
			// The extra argument is passed as true here, whereas MakeEffect uses the one-argument
			// form.
			effectController.SetTargetController( targetController, true );
			AddEffect( effectController );
		}

		return effectController;
	}

	/// <summary>
	/// Walks the list backwards so RemoveAt and Remove do not shift items not yet visited. Example:
	/// a clone added at time 5.0 with startTime 0.5 and stayTime 10 is shown from 5.5 on, and, with
	/// autoDestroy set, destroyed on the first frame after 15.5.
	/// </summary>
	private void Update()
	{

		for( int i = effList.Count - 1; i >= 0; i-- )
		{
			EffectController item = effList[i];
			// Unity's overloaded equality also makes destroyed controllers compare equal to null,
			// so those are pruned here as well.
			if( item == null )
			{
				effList.RemoveAt(i);
				continue;
			}
			if( Time.time >= item.stayStartTime + item.startTime )
			{
				// Show is called on every frame once the delay has passed, not only on the first
				// such frame.
				item.Show();
			}
			if( item.autoDestroy && Time.time > item.stayStartTime + item.startTime + item.stayTime )
			{
				effList.Remove(item);
				// A child named exactly TrailRenderer is detached before the effect is destroyed,
				// so the Destroy below does not take the trail with it.
				Transform tr = item.gameObject.transform.Find("TrailRenderer");
				if (tr != null)
				{
					tr.parent = null;
				}
				Destroy(item.gameObject);
			}
		}
	}

	/// <summary>
	/// Ends an effect before its stay time runs out. Unlike Update, it does not test for null, so
	/// the controller must still be alive when this is called.
	/// </summary>
	public void RemoveEffect( EffectController effect_controller )
	{
		effList.Remove( effect_controller );

		Transform tr = effect_controller.gameObject.transform.Find( "TrailRenderer" );
		if ( tr != null )
		{
			tr.parent = null;
		}

		Destroy( effect_controller.gameObject );
	}

	/// <summary>
	/// Destroys every live clone and every resident template and empties both collections. The
	/// ordered cache and the static system table are left as they are.
	/// </summary>
	public void Reset()
	{
		for(int i= effList.Count - 1; i >= 0; i-- )
		{
			EffectController item = effList[i];

			if ( item != null )
			{
				Destroy( item.gameObject );
			}
			effList.RemoveAt(i);
		}

		foreach ( var elem in residentEffectPrehabTable.GetEnumerable() )
		{
			if ( elem.Value != null)
			{
				Destroy( elem.Value );
			}
		}

		residentEffectPrehabTable.Clear();
	}

	/// <summary>
	/// Asynchronous lookup. The callback receives the template from the resident table first, then
	/// from the ordered cache, and otherwise from the asset bundle once it has loaded.
	/// </summary>
	private void GetEffectPrehab(System.Action<Object> dst, string path)
	{
		// 常駐エフェクト
		Object prefab;
		residentEffectPrehabTable.TryGetValue( path, out prefab );
		// A resident key whose load has not finished holds null. The lookup then falls through to
		// the ordered cache and the loader.
		if ( prefab != null )
		{
			CommonUtilBase.SetAnimationActive( (GameObject)prefab, true );
			dst( prefab );
			return;
		}

		if( effectPrehabTable.Contains(path) )
		{
			prefab = (Object)effectPrehabTable[path];
			// Removing and re-adding moves the key to the end of the ordered table. Index 0
			// therefore always holds the entry used least recently, and that is the entry evicted
			// when the cache is full.
			effectPrehabTable.Remove(path);//先頭に持っていくために、いったんOrderedDictionaryから削除する

			CommonUtilBase.SetAnimationActive( (GameObject)prefab, false );
			effectPrehabTable.Add( path, prefab );//先頭に持っていくために再度追加する
			CommonUtilBase.SetAnimationActive( (GameObject)prefab, true );
			dst( prefab );
			return;
		}

		// On a miss, the raw loaded asset is stored and returned, not a clone. Unlike
		// LoadEffectPrehabStart, this path adds no EffectController to the template.
		AssetBundleManager.LoadResourceStart( delegate(string arg1, Object arg2)
		{
			Object loaded = arg2;

			// If the path was added while this load ran, the old entry is removed without being
			// destroyed and then replaced. Otherwise a full cache drops its oldest entry. Example:
			// at 100 entries, index 0 is destroyed and removed before the new one is added, so the
			// count stays at 100.
			if ( effectPrehabTable.Contains(path) )
			{
				effectPrehabTable.Remove(path);
			}
			else
			if ( effectPrehabTable.Count >= effectPrehabCacheMax )
			{
				Object prev = effectPrehabTable[0] as Object;

				if ( prev != null )
				{
					Destroy(prev);
				}

				effectPrehabTable.RemoveAt(0);
			}

			effectPrehabTable.Add(path, loaded);
			dst( loaded );
		}, path, AssetBundleManager.UnloadTiming.FewSecondsLater, AssetBundleManager.LOAD_PRIORITY.NORMAL );
	}

	/// <summary>
	/// Synchronous lookup that never waits. It returns a cached template, or returns null after
	/// starting a load, so a caller gets the effect only on a later call.
	/// </summary>
	private Object LoadEffectPrehabTry(string path)
	{
		// 常駐エフェクト
		Object prefab;
		// Unlike GetEffectPrehab, this tests for key presence. A resident entry that is still
		// loading therefore returns its null value instead of falling through to the ordered
		// cache.
		if ( residentEffectPrehabTable.TryGetValue( path, out prefab ) )
		{
			CommonUtilBase.SetAnimationActive( (GameObject)prefab, true );

			return prefab;
		}

		if( effectPrehabTable.Contains(path) )
		{
			Object o = (Object)effectPrehabTable[path];
			effectPrehabTable.Remove(path);//先頭に持っていくために、いったんOrderedDictionaryから削除する

			CommonUtilBase.SetAnimationActive( (GameObject)o, false );
			effectPrehabTable.Add( path, o );//先頭に持っていくために再度追加する
			CommonUtilBase.SetAnimationActive( (GameObject)o, true );
			return o;
		}

		//キャッシュ上限に達している場合はOrderedDictionaryの先頭要素を削除する
		if( effectPrehabTable.Count >= effectPrehabCacheMax )
		{
			// Eviction works as in GetEffectPrehab: the oldest entry, at index 0, is destroyed and
			// removed so the count stays within effectPrehabCacheMax (100).
			Object prev = effectPrehabTable[0] as Object;
			if ( prev != null )
			{
				Destroy( prev );
			}
			effectPrehabTable.RemoveAt(0);
		}
		// The null placeholder marks the load as in flight. Further calls before it completes find
		// the key and start no second load, and the load callback stores its clone only if the key
		// is still present.
		effectPrehabTable.Add( path, null );//OrderedDictionaryにキーを登録する

		// The returned coroutine is not kept. The result arrives through the callback, which fills
		// in the placeholder.
		LoadEffectPrehabStart(path, false);
		return null;
	}

	/// <summary>
	/// Loads an asset and keeps an inactive clone of it as a template, in the resident table or the
	/// ordered table as isResidentScene selects.
	/// </summary>
	private Coroutine LoadEffectPrehabStart(string path, bool isResidentScene)
	{
		//LoadResourceStartで読み込まれたobjectを複製してキャッシュに登録する
		return AssetBundleManager.LoadResourceStart( delegate(string arg1, Object arg2)
		{
			if ( arg2 != null )
			{
				// The key may have been evicted or cleared while the load ran. In that case no
				// clone is made and the loaded asset is only discarded.
				bool isRegistered = false;

				if ( isResidentScene )
				{
					if ( residentEffectPrehabTable.ContainsKey( path ) )
					{
						isRegistered = true;
					}
				}
				else
				{
					if ( effectPrehabTable.Contains( path ) )
					{
						isRegistered = true;
					}
				}

				if ( isRegistered )
				{
					EffectController effectController;
					TrailRenderer targetTrailRenderer;

					// The clone, not the loaded asset, becomes the template. It is inactive,
					// survives scene loads, sits under the cache holder and carries a disabled
					// EffectController that the copies made from it enable.
					GameObject obj = Instantiate(arg2) as GameObject;
					obj.SetActive(false);
					DontDestroyOnLoad( obj );
					obj.transform.parent = effect_cache.transform;
					CommonUtilBase.SetAnimationActive( obj, false );

					effectController = obj.AddComponent<EffectController>();
					effectController.enabled = false;

					if ( isResidentScene )
					{
						residentEffectPrehabTable[path] = obj;
					}
					else
					{
						effectPrehabTable[path] = obj;
					}

					// The true argument includes inactive children, so every trail in the template
					// gets a FixedTrailIssue pointing at its own renderer.
					TrailRenderer[] ary = obj.GetComponentsInChildren<TrailRenderer>(true);
					for ( var i = 0; i < ary.Length ; ++i )
					{
						targetTrailRenderer = ary[i];

						targetTrailRenderer.gameObject.AddComponent<FixedTrailIssue>().targetTrailRenderer = targetTrailRenderer;
					}
				}

				// The loaded asset is destroyed outright, with asset destruction allowed, whether
				// or not a clone was kept. From here on only the clone, if any, is used.
				DestroyImmediate( arg2, true );
			}
		}, path, AssetBundleManager.UnloadTiming.FewSecondsLater, AssetBundleManager.LOAD_PRIORITY.NORMAL );
	}

	/// <summary>
	/// 事前に該当エフェクトをロードさせておく
	/// </summary>
	public Coroutine LoadResidentEffectPrehabStart( EffectElement effEle )
	{
		string path = GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath( effEle );

		// A path made resident is taken out of the ordered cache and its template destroyed, so
		// the same path is never held in both tables.
		if ( effectPrehabTable.Contains( path ) )
		{
			Object o = (Object)effectPrehabTable[path];
			if ( o != null )
			{
				Destroy( o );
			}
			effectPrehabTable.Remove( path );
		}

		// An existing resident key, whether loaded or still loading, returns null instead of a
		// coroutine, so callers must accept a null Coroutine.
		if ( !residentEffectPrehabTable.ContainsKey( path ) )
		{
			residentEffectPrehabTable.Add( path, null );
			return LoadEffectPrehabStart( path, true );
		}

		return null;
	}

	/// <summary>
	/// 事前に該当エフェクトをロードさせておく
	/// </summary>
	public Coroutine LoadEffectPrehabStart( EffectElement effEle, AvatarUtilBase.GraphicsQualityType quality )
	{
		string path = null;

		// Preloads into the ordered cache. It returns null and starts nothing when low quality has
		// no low path, when the quality is not one of the three handled, or when the path is
		// already cached or loading.
		if ( quality == AvatarUtilBase.GraphicsQualityType.low && effEle.low_effect_path == string.Empty )
		{
			return null;
		}

		if ( quality == AvatarUtilBase.GraphicsQualityType.high )
		{
			path = effEle.effect_path;
		}
		else
		if ( quality == AvatarUtilBase.GraphicsQualityType.middle )
		{
			// Middle quality reuses the high-quality path with a fixed suffix appended, so it
			// needs no separate field in the element.
			path = effEle.effect_path + "?#?#gjjiacc";
		}
		else
		if ( quality == AvatarUtilBase.GraphicsQualityType.low )
		{
			path = effEle.low_effect_path;
		}
		else
		{
			return null;
		}

		path = GameConstants.RESOURCE_PATH_EFFECT + path;

		if ( effectPrehabTable.Contains(path) )
		{
			return null;
		}

		// The oldest entry is destroyed and removed before the placeholder is added, as in the
		// other loaders.
		if ( effectPrehabTable.Count >= effectPrehabCacheMax )
		{
			Object prev = effectPrehabTable[0] as Object;
			if ( prev != null )
			{
				Destroy( prev );
			}
			effectPrehabTable.RemoveAt(0);
		}

		effectPrehabTable.Add( path, null );//OrderedDictionaryにキーを登録する

		return LoadEffectPrehabStart( path, false );
	}

	/// <summary>
	/// Resolves an id to an unplaced clone. Null or empty ids, and ids missing from the table, give
	/// null.
	/// </summary>
	public static EffectController GetEffectObject(string effId, float stayTime, float startTime, AvatarUtilBase.GraphicsQualityType quality)
	{
		EffectController effectController = null;
		if (effId != null && effId != string.Empty)
		{
			EffectElement effEle = GlobalResources.GLOBAL_RESOURCES.effectData.find(effId);
			if (effEle != null)
			{
				effectController = GetEffectObject(effEle, stayTime, startTime, quality);
			}
		}
		return effectController;
	}

	/// <summary>
	/// Returns an inactive clone with its timing set but no position. It is not added to the live
	/// list, so the caller must register it or destroy it.
	/// </summary>
	public static EffectController GetEffectObject(EffectElement effEle, float stayTime, float startTime, AvatarUtilBase.GraphicsQualityType quality)
	{
		EffectController effectController = null;

		if (effEle != null )
		{
			GameObject effObj;

			string path = null;
			// Low quality with an empty low path gives null here, rather than falling back to the
			// normal path.
			if (quality == AvatarUtilBase.GraphicsQualityType.low && effEle.low_effect_path == string.Empty)
			{
				return null;
			}

			if (quality == AvatarUtilBase.GraphicsQualityType.high)
			{
				path = effEle.effect_path;
			}
			else
			if (quality == AvatarUtilBase.GraphicsQualityType.low)
			{
				path = effEle.low_effect_path;
			}
			else
			if (quality == AvatarUtilBase.GraphicsQualityType.middle)
			{
				path = effEle.effect_path + "?#?#gjjiacb";
			}
			else
			{
				return null;
			}

			// Needs inst. A cache miss starts the load and returns null for this call.
			Object prefab = inst.LoadEffectPrehabTry(GameConstants.RESOURCE_PATH_EFFECT + path);

			if (prefab != null)
			{
				effObj = Instantiate(prefab) as GameObject;
				effectController = effObj.GetComponent<EffectController>();

				if (effectController != null)
				{
					effectController.enabled = true;
					effectController.stayTime = stayTime;
					effectController.startTime = startTime;

					effObj.SetActive(false);
				}
			}
		}
		return effectController;
	}

	/// <summary>
	/// Placed overload that always uses high quality.
	/// </summary>
	public static EffectController GetEffectObject(EffectElement effEle, Vector3 pos, Quaternion rotation, float stayTime, float startTime, float speed, GameObject target)
	{
		return GetEffectObject( effEle, ref pos, ref rotation, stayTime, startTime, speed, target, AvatarUtilBase.GraphicsQualityType.high );
	}

	/// <summary>
	/// This method never assigns to pos or rotation, so the caller's values are left as they were.
	/// </summary>
	public static EffectController GetEffectObject(EffectElement effEle, ref Vector3 pos, ref Quaternion rotation, float stayTime, float startTime, float speed, GameObject target, AvatarUtilBase.GraphicsQualityType quality)
	{
		if (effEle != null)
		{
			GameObject effObj;

			string path = null;
			// Low quality needs a non-empty low path, and every other quality needs a non-empty
			// normal path. This is checked before a quality branch is chosen.
			if (quality == AvatarUtilBase.GraphicsQualityType.low)
			{
				if (effEle.low_effect_path == string.Empty)
				{
					return null;
				}
			}
			else
			if (string.IsNullOrEmpty(effEle.effect_path))
			{
				return null;
			}

			if (quality == AvatarUtilBase.GraphicsQualityType.high)
			{
				path = effEle.effect_path;
			}
			else
			if (quality == AvatarUtilBase.GraphicsQualityType.low)
			{
				path = effEle.low_effect_path;
			}
			else
			if (quality == AvatarUtilBase.GraphicsQualityType.middle)
			{
				path = effEle.effect_path + "?#?#gjjiaca";
			}
			else
			{
				return null;
			}

			Object prefab = inst.LoadEffectPrehabTry(GameConstants.RESOURCE_PATH_EFFECT + path);

			if (prefab != null)
			{
				EffectController effectController;

				effObj = Instantiate(prefab) as GameObject;
				effectController = effObj.GetComponent<EffectController>();

				if (effectController != null)
				{
					effectController.enabled = true;
					effectController.stayTime = stayTime;
					effectController.startTime = startTime;
					// The given rotation is applied on top of the template's own rotation, so a
					// template tilted in its prefab keeps that tilt relative to the given
					// rotation.
					effObj.transform.SetPositionAndRotation(pos, rotation * effObj.transform.rotation);
					// bind_offset and bind_rotation store the final world placement. bind_target
					// is set only when the target is non-null.
					effectController.bind_offset = pos;
					effectController.bind_rotation = effObj.transform.rotation;
					if (target != null)
					{
						effectController.bind_target = target;
					}

					// A speed other than 1 scales every animation state and multiplies each
					// particle system's playback speed, inactive children included. Example: speed
					// 2 turns a playback speed of 1.5 into 3.
					if (speed != 1f)
					{
						Animation[] animations = effObj.GetComponentsInChildren<Animation>(true);

						for (int i = 0; i < animations.Length; i++)
						{
							Animation animation = animations[i];

							foreach (AnimationState animState in animation)
							{
								AnimationState state = animState;
								state.speed = speed;
							}
						}
						ParticleSystem[] psarray = effObj.GetComponentsInChildren<ParticleSystem>(true);
						for (int i = 0; i < psarray.Length; i++)
						{
							var ps = psarray[i];
							ps.playbackSpeed = ps.playbackSpeed * speed;
						}
					}

					// The clone is left inactive. Update shows it after the start delay once the
					// caller registers it with AddEffect.
					effObj.SetActive(false);

					return effectController;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// dst always runs. For an empty id, or an id not in the table, it receives null before this
	/// method returns.
	/// </summary>
	public static void StartEffect( System.Action<EffectController> dst, string effect_id, float stay_time, float start_time )
	{
		EffectElement effect_element;

		if ( string.IsNullOrEmpty( effect_id ) )
		{
			dst(null);
			return;
		}

		effect_element = GlobalResources.GLOBAL_RESOURCES.effectData.find(effect_id);
		if ( effect_element != null )
		{
			StartEffect( dst, effect_element, stay_time, start_time );
		}
		else
		{
			dst(null);
		}
	}

	/// <summary>
	/// Creates a clone asynchronously at the local player's effect quality, registers it, and
	/// passes it to dst when the template is ready.
	/// </summary>
	public static void StartEffect( System.Action<EffectController> dst, EffectElement effect_element, float stay_time, float start_time )
	{
		if( effect_element == null )
		{
			dst(null);
			return;
		}
		//	最初にグラフィック画質を判定する
		AvatarUtilBase.GraphicsQualityType quality = SceneManager.inst.GetEffectQualityType( PlayerController.inst.fieldPlayer.playerNo );
		string effect_path = null;

		switch( quality )
		{
			case AvatarUtilBase.GraphicsQualityType.low:
				// Low quality falls back to the normal path when the low path is null or empty.
				// The GetEffectObject overloads return null in that case instead.
				if( !string.IsNullOrEmpty( effect_element.low_effect_path ) )
				{
					effect_path = effect_element.low_effect_path;
				}
				else
				{
					//	低画質エフェクトが未セットなら通常のエフェクトを使う
					effect_path = effect_element.effect_path;
				}
				break;
			case AvatarUtilBase.GraphicsQualityType.high:
				effect_path = effect_element.effect_path;
				break;
			case AvatarUtilBase.GraphicsQualityType.middle:
				effect_path = effect_element.effect_path + "?#?#gjjiacd";
				break;
		}

		string path = GameConstants.RESOURCE_PATH_EFFECT + effect_path;
		inst.GetEffectPrehab
		(
			delegate(Object prefab)
			{
				if (prefab != null)
				{
					GameObject effObj = Instantiate(prefab) as GameObject;
					EffectController effectController;

					// Every clone gets a new EffectController here, since GetEffectPrehab may hand
					// over a raw loaded asset that has none.
					effectController = effObj.AddComponent<EffectController>();

					effectController.stayTime = stay_time;
					effectController.startTime = start_time;

					effObj.SetActive(false);

					// The clone is registered before dst runs, so its timing starts when the
					// template arrives, not when StartEffect was called.
					inst.AddEffect(effectController);

					dst(effectController);
					return;
				}
				dst(null);
			}, path );
	}

	/// <summary>
	/// キャッシュしているエフェクトをすべて破棄します
	/// </summary>
	public void ClearEffectPrefabChache()
	{
		// Destroys every template in the ordered and resident caches and empties both. Live clones
		// and the static system table are untouched.
		foreach( System.Collections.DictionaryEntry item in effectPrehabTable )
		{
			if ( item.Value != null )
			{
				Destroy( (Object)item.Value );
			}
		}
		effectPrehabTable.Clear();
		
		foreach ( var elem in residentEffectPrehabTable.GetEnumerable() )
		{
			if ( elem.Value != null)
			{
				Destroy( elem.Value );
			}
		}
		
		residentEffectPrehabTable.Clear();
	}

	/// <summary>
	/// Uses 0 for both the right and the left weapon type.
	/// </summary>
	public void LoadEffectsBySkillItem( SkillItemElement skillItem )
	{
		LoadEffectsBySkillItem( skillItem, 0, 0 );
	}

	/// <summary>
	/// Preloads the effects of all skills in the item, including skills derived for the given right
	/// and left weapon types, at the local player's quality. Each path goes through
	/// LoadEffectPrehabTry, so uncached effects load in the background and fill the cache as they
	/// finish.
	/// </summary>
	public void LoadEffectsBySkillItem( SkillItemElement skillItem, int right_weapon_type, int left_weapon_type )
	{
		List<EffectElement> ef_list;

		List<string> skillIds = skillItem.GetSkillIds();
		List<SkillElement> new_skill_list = SkillElement.GetSkillElementsAddDeriveSkills( skillIds, right_weapon_type, left_weapon_type );
		ef_list = SkillElement.GetEffectsBySkills( new_skill_list );
		AvatarUtilBase.GraphicsQualityType quality = SceneManager.inst.GetEffectQualityType( PlayerController.inst.fieldPlayer.playerNo );
		for( int i=0; i < ef_list.Count; ++i )
		{
			EffectElement item = ef_list[i];
			string effect_path = null;

			switch( quality )
			{
				case AvatarUtilBase.GraphicsQualityType.low:
					effect_path = item.low_effect_path;
					break;
				case AvatarUtilBase.GraphicsQualityType.high:
					effect_path = item.effect_path;
					break;
				case AvatarUtilBase.GraphicsQualityType.middle:
					effect_path = item.effect_path + "?#?#gjjiace";
					break;
			}

			//	低画質エフェクトが未セットなら通常のエフェクトを使う
			if ( effect_path == string.Empty )
			{
				// Only an exactly empty path triggers this fallback to the normal path; a null
				// path stays null.
				effect_path = item.effect_path;
			}

			string path = GameConstants.RESOURCE_PATH_EFFECT + effect_path;
			LoadEffectPrehabTry(path);
		}
	}

	/// <summary>
	/// Preloads the effects that an additional link names (effect ids shown on a player beside its
	/// skills' own, as the skill boost's burst), at the owner's effect quality. Like
	/// LoadEffectsBySkillItem, the cache fills as each load finishes; an id the effect table lacks
	/// is passed over.
	/// </summary>
	public void LoadEffectsByAddtionalLink( FieldPlayerController owner, string[] effectIds )
	{
		for( int i=0; i < effectIds.Length; ++i )
		{
			EffectElement item = GlobalResources.GLOBAL_RESOURCES.effectData.find( effectIds[i] );
			if( item == null )
			{
				continue;
			}

			string effect_path = item.effect_path;
			// Quality is read for each id from the owner's player number. High, and any value not
			// listed, keep the normal path.
			switch( SceneManager.inst.GetEffectQualityType( owner.fieldPlayer.playerNo ) )
			{
				case AvatarUtilBase.GraphicsQualityType.low:
					//	低画質エフェクトが未セットなら通常のエフェクトを使う
					if ( item.low_effect_path != string.Empty )
					{
						effect_path = item.low_effect_path;
					}
					break;
				case AvatarUtilBase.GraphicsQualityType.middle:
					effect_path = item.effect_path + "?#?#gjjiace";
					break;
			}

			LoadEffectPrehabTry( GameConstants.RESOURCE_PATH_EFFECT + effect_path );
		}
	}

	/// <summary>
	/// Preloads the default skill item of a weapon category and dual type. The category number is
	/// passed on as the right weapon type used when deriving skills.
	/// </summary>
	public void LoadEffectsByWepCateDefSkill( int wepCateNo, int dualType, int left_weapon_type )
	{
		int skillItemId = GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.find(wepCateNo, dualType).defaultSkillItemNo;

		SkillItemElement skillItem = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(skillItemId);
		LoadEffectsBySkillItem( skillItem, wepCateNo, left_weapon_type );
	}

	//////////////////////////////////////////////////////////////////////////////////////////
	///////					一時待避エフェクト												//////
	//////////////////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// 直接アクセスするためEffectIDをまとめます（GC対策）
	/// ※配列に入れたEffectIdについてはMAX数のCacheに対して優先度が最も高い扱いになります
	/// </summary>
	public static void ResetDirectAccessIndex()
	{
		// Sets each slot to -1, which marks the effect table index for that system effect as not
		// yet looked up. It runs in Awake and would have to run again if the table's entry
		// positions changed, because stored indices would then point at other entries.
		for ( var i = 0 ; i < (int)SystemEffect.Max; ++i )
		{
			DirectAccessIndex[i] = -1;
		}
	}
	////////////////////////////////////////////////////
	/// <summary>
	/// エフェクトデータ読み込み直後に呼び出してエフェクトデータを更新する
	/// </summary>
	/// <returns></returns>
	public static Coroutine LoadSystemEffectStart( System.Action<string> dst )
	{
		// Runs on the instance. This step loads only the shadow effect.
		return inst.StartCoroutine( inst.LoadSystemEffectTask( dst ) );
	}

	/// <summary>
	/// ★システムエフェクト(影)をlocal-bundleからロード
	/// </summary>
	private IEnumerator LoadSystemEffectTask( System.Action<string> dst )
	{
		// With an effect table entry, the quality path is used. Otherwise the fixed legacy shadow
		// path is loaded.
		EffectElement effEle = GlobalResources.GLOBAL_RESOURCES.effectData.find( m_ShadowID );

		if ( effEle != null )
		{
			yield return _PrepareSystemEffectObject( dst, effEle );
		}
		else
		{
			yield return PrepareSystemEffectObject( dst, shadowResPath );
		}
	}

	/// <summary>
	/// バックグラウンドでシステムエフェクトをロードする
	/// </summary>
	public static Coroutine BackgroundLoadSystemEffectStart( System.Action<string> dst, System.Action<int,int> progress = null )
	{
		// The three background entry points differ only in the list of elements they load: system
		// effects, first-load elements or after-load elements.
		return EffectManager.inst.StartCoroutine( EffectManager.inst.BackgroundLoadSystemEffectTask( dst, GlobalResources.GLOBAL_RESOURCES.effectData.GetSystemEffects(), progress ) );
	}

	public static Coroutine BackgroundLoadFirstLoadEffectStart( System.Action<string> dst, System.Action<int,int> progress = null )
	{
		return EffectManager.inst.StartCoroutine( EffectManager.inst.BackgroundLoadSystemEffectTask( dst, GlobalResources.GLOBAL_RESOURCES.effectData.GetFirstLoadElements(), progress ) );
	}

	public static Coroutine BackgroundLoadAfterLoadEffectStart( System.Action<string> dst, System.Action<int,int> progress = null )
	{
		return EffectManager.inst.StartCoroutine( EffectManager.inst.BackgroundLoadSystemEffectTask( dst, GlobalResources.GLOBAL_RESOURCES.effectData.GetAfterLoadElements(), progress ) );
	}

	private IEnumerator BackgroundLoadSystemEffectTask( System.Action<string> dst, List<EffectElement> system_effect_elements, System.Action<int,int> progress )
	{
		// A no-op callback lets the loop below report progress without testing for null.
		if( progress == null )
		{
			progress = delegate(int max, int num){};
		}

		if( system_effect_elements.Count > 0 )
		{
			int max = system_effect_elements.Count;
			// dst is a parameter, so adding the counter changes only the delegate passed to the
			// loads started here, not the caller's. Each finished load, successful or not, calls
			// it once and raises the count.
			int doneDownloadCount = 0;
			//	ダウンロード終了数をカウントする
			dst += delegate( string result )
			{
				doneDownloadCount++;
			};
			for ( var i = 0 ; i < max ; ++i )
			{
				// All listed elements load in parallel as separate coroutines. A path already in
				// the system table reports at once, so duplicates finish immediately.
				StartCoroutine( _PrepareSystemEffectObject( dst, system_effect_elements[i] ) );
			}

			// Polls once per frame and reports (total, finished) before each wait. Example: with 4
			// elements and 3 done, the callback gets (4, 3); the loop ends on the frame the count
			// reaches 4, with no report for 4 of 4.
			while( doneDownloadCount < max )
			{
				progress(max, doneDownloadCount);

				yield return null;
			}
		}

		// The legacy fixed paths then load one after another, each with the low-effect suffix
		// appended.
		yield return PrepareSystemEffectObject( dst, levelupPath + SceneManager.inst.LowEffectSuffix );
		yield return PrepareSystemEffectObject( dst, levelupJobPath + SceneManager.inst.LowEffectSuffix );
		yield return PrepareSystemEffectObject( dst, achieveEffPath + SceneManager.inst.LowEffectSuffix );
		yield return PrepareSystemEffectObject( dst, waterRippleResPath + SceneManager.inst.LowEffectSuffix );
		yield return PrepareSystemEffectObject( dst, waterSplashResPath + SceneManager.inst.LowEffectSuffix );
		yield return PrepareSystemEffectObject( dst, portalResPath[0] + SceneManager.inst.LowEffectSuffix );
		yield return PrepareSystemEffectObject( dst, portalResPath[1] + SceneManager.inst.LowEffectSuffix );
		yield return PrepareSystemEffectObject( dst, chargeResPath[0] + SceneManager.inst.LowEffectSuffix );
		yield return PrepareSystemEffectObject( dst, chargeResPath[1] + SceneManager.inst.LowEffectSuffix );
		yield return PrepareSystemEffectObject( dst, chargeResPath[2] + SceneManager.inst.LowEffectSuffix );
		yield return PrepareSystemEffectObject( dst, burstLightEffPath + SceneManager.inst.LowEffectSuffix );

		//スキル系
		EffectElement effEle = GlobalResources.GLOBAL_RESOURCES.effectData.find( "EFF_S_HEAL001" );
		// The heal skill effect is preloaded into the system table under its literal id, when the
		// effect table has that id.
		if( effEle != null )
		{
			yield return PrepareSystemEffectObject( dst, GameConstants.RESOURCE_PATH_EFFECT + effEle.effect_path + SceneManager.inst.LowEffectSuffix );
		}

		//攻略拠点情報からエフェクト名を配列化する
		string[] prefabPath = GlobalResources.GLOBAL_RESOURCES.fieldPortalData.GetEffectNameArray();
		// Portal effect names come from the field portal data. Each path is built with
		// SetPortalEffectPass, the same builder GetPortalObject uses, so later lookups match these
		// keys.
		if( prefabPath.Length > 0 )
		{
			for( int j = 0; j < prefabPath.Length; j++ )
			{
				string portalPath = SetPortalEffectPass( prefabPath[j] );
				yield return PrepareSystemEffectObject( dst, portalPath );
			}
		}
	}

	/// <summary>
	/// Loads one path into the static system table, retrying failed loads. It reports to dst
	/// exactly once: null on success or when the path is already known, otherwise an error string.
	/// </summary>
	private static IEnumerator PrepareSystemEffectObject(System.Action<string> dst, string path)
	{
		string errStr = null;
		int retryCnt = 0;
		bool finish = false;

		if( sysEffectPrehabTable.ContainsKey( path ) )
		{
			dst( null );
			yield break;
		}

		// The null placeholder is added before loading, so a second request for the same path,
		// even mid-load, reports success at once. GetSystemEffectObject treats the placeholder as
		// absent.
		sysEffectPrehabTable.Add( path, null );
		// Example: two failures and then a success leave retryCnt at 2 and finish true. Three
		// failures bring retryCnt to 3, which ends the loop and sends the error from the last
		// attempt.
		int retryMax = 3;

		do
		{
			finish = false;

			yield return AssetBundleManager.LoadResourceStart( delegate(string arg1, Object arg2)
			{
				// A non-null error or a null asset counts as one failed attempt, and the message
				// is kept together with the path for the final report.
				if ( arg1 != null || arg2 == null )
				{
					retryCnt ++;
					errStr = arg1 + "?#?#gjjiacg" + path;
					return;
				}
				finish = true;
				// On success, an inactive clone that survives scene loads is stored under the
				// cache holder. The loaded asset itself is then destroyed.
				GameObject go = Instantiate(arg2) as GameObject;
				go.SetActive(false);
				DontDestroyOnLoad(go);
				go.transform.parent = EffectManager.inst.effect_cache.transform;

				CommonUtilBase.SetAnimationActive(go, false);
				sysEffectPrehabTable[path] = go;

				TrailRenderer[] ary = go.GetComponentsInChildren<TrailRenderer>(true);
				for ( var i = 0; i < ary.Length ; ++i )
				{
					TrailRenderer targetTrailRenderer = ary[i];

					targetTrailRenderer.gameObject.AddComponent<FixedTrailIssue>().targetTrailRenderer = targetTrailRenderer;
				}

				DestroyImmediate( arg2, true );
			}, path, AssetBundleManager.UnloadTiming.FewSecondsLater, AssetBundleManager.LOAD_PRIORITY.NORMAL );
			//	ロードが完了したらbreakします
			if( finish )
			{
				break;
			}
		}
		while( retryCnt < retryMax );

		if( finish )
		{
			dst( null );
		}
		else
		{
			//	ロードに失敗した
			dst( "?#?#gjjiach" + errStr );
		}
	}

	/// <summary>
	/// Builds the quality path for the element and runs the loader on the instance. A null element
	/// does nothing and never calls dst.
	/// </summary>
	private static IEnumerator _PrepareSystemEffectObject(System.Action<string> dst, EffectElement eff)
	{
		if ( eff != null )
		{
			yield return inst.StartCoroutine( PrepareSystemEffectObject( dst, GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath( eff ) ) );
		}
	}

	/// <summary>
	/// エフェクトIDを指定して常駐エフェクトを取得します
	/// </summary>
	public static GameObject GetSystemEffectObjectByID( string effectId )
	{
		// An id not in the effect table gives null.
		EffectElement effEle = GlobalResources.GLOBAL_RESOURCES.effectData.find( effectId );
		if( effEle == null )
		{
			return null;
		}
		return GetSystemEffectObject( GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath( effEle ) );
	}

	/// <summary>
	/// ファイルパスを指定して常駐エフェクトを取得します
	/// </summary>
	private static GameObject GetSystemEffectObject( string path )
	{
		// Returns an active clone with its animations on. It returns null when the path was never
		// requested, is still loading, or its template was destroyed. The manager does not track
		// the clone, so the caller owns it.
		Object o;
		if( sysEffectPrehabTable.TryGetValue(path, out o ) )
		{
			// Unity's bool conversion is false for both null and destroyed objects.
			if( o )
			{
				GameObject effObj = Instantiate(o) as GameObject;
				effObj.SetActive(true);
				CommonUtilBase.SetAnimationActive( effObj, true );
				return effObj;
			}
		}

		return null;
	}

	/// <summary>
	/// Uses the level-up element's quality path when the table has the id, and otherwise the legacy
	/// path with the low-effect suffix.
	/// </summary>
	public static GameObject GetLevelupObject()
	{
		GameObject go = null;
		
		//==========================================================
		//　新選択した画質エフェクトがある場合
		//==========================================================
		EffectElement effEle = GlobalResources.GLOBAL_RESOURCES.effectData.find( m_LevelupID );
		if( effEle != null )
		{
			// ローカルバンドルからロード
			go = GetSystemEffectObject( GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath( effEle ) );
		}
		else
		{
			//==========================================================
			//　旧レベルアップエフェクト
			//==========================================================
			// ローカルバンドルからロード
			go = GetSystemEffectObject( levelupPath + SceneManager.inst.LowEffectSuffix );
		}

		if ( !go )
		{
			return null;
		}

		// 親オブジェクトを作成して表示位置をずらす
		GameObject parent = new GameObject( "?#?#gjjiacf" );
		// The effect is placed under a new empty parent at local Z = LEVEL_UP_DISTANCE (1.5).
		// Positioning or rotating the returned parent puts the effect 1.5 units ahead along the
		// parent's forward axis.
		go.transform.parent = parent.transform;
		go.transform.SetLocalPosZ( LEVEL_UP_DISTANCE );

		return parent;
	}
	
	/// <summary>
	/// Unlike GetLevelupObject, the clone is returned as it is, with no wrapping parent or offset.
	/// </summary>
	public static GameObject GetLevelupJobObject()
	{
		//==========================================================
		//　新選択した画質エフェクトがある場合
		//==========================================================
		EffectElement effEle = GlobalResources.GLOBAL_RESOURCES.effectData.find( m_LevelupJobID );
		if( effEle != null )
		{
			// ローカルバンドルからロード
			return GetSystemEffectObject( GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath( effEle ) );
		}

		//==========================================================
		//　旧レベルアップ(ジョブ)エフェクトが存在した場合　
		// (もともとあったエフェクトなのでNULLチェック省略)
		//==========================================================
		// ローカルバンドルからロード
		return GetSystemEffectObject( levelupJobPath + SceneManager.inst.LowEffectSuffix );
	}

	/// <summary>
	/// Uses the element's quality path when the achieve id exists, and otherwise the legacy path
	/// with the low-effect suffix.
	/// </summary>
	public static GameObject GetAchieveEffect()
	{
		//==========================================================
		//　新選択した画質エフェクトがある場合
		//==========================================================
		EffectElement effEle = GlobalResources.GLOBAL_RESOURCES.effectData.find( m_AchieveID );
		if( effEle != null )
		{
			// ローカルバンドルからロード
			return GetSystemEffectObject( GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath( effEle ) );
		}
		
		//==========================================================
		//　旧達成エフェクトが存在した場合　
		// (もともとあったエフェクトなのでNULLチェック省略)
		//==========================================================
		// ローカルバンドルからロード
		return GetSystemEffectObject( achieveEffPath + SceneManager.inst.LowEffectSuffix );
	}

	/// <summary> 入場・フィールド出口で使うポータルエフェクトを読み込みます </summary>
	public static GameObject GetPortalObject( PortalLooksType type)
	{
		// The Entrance type uses the entrance id, and every other type uses the field exit id. The
		// legacy fallback indexes the two-entry portalResPath by the type's integer value.
		string effectId = (type == PortalLooksType.Entrance) ? m_PortalEntranceID : m_PortalFieldID;
		EffectElement effEle = GlobalResources.GLOBAL_RESOURCES.effectData.find( effectId );
		if( effEle != null )
		{
			// システムバンドルからロード
			return GetSystemEffectObject( GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath( effEle ) );
		}

		// システムバンドルからロード
		return GetSystemEffectObject( portalResPath[(int)type] + SceneManager.inst.LowEffectSuffix );
	}

	/// <summary>
	/// ファイル名を指定して、ポータルエフェクトを返す
	/// </summary>
	public static GameObject GetPortalObject( string effectFileName )
	{
		// Uses the same path builder as the background loader, so it finds only portal files that
		// were preloaded under that key.
		return GetSystemEffectObject( SetPortalEffectPass( effectFileName ) );
	}

	/// <summary>パスを指定して、ポータルエフェクトを返す</summary>
	public static GameObject GetPortalObjectToPath( string effect_path )
	{
		// No suffix is added here, so the path must match exactly the key the system table was
		// loaded under.
		return GetSystemEffectObject( GameConstants.RESOURCE_PATH_EFFECT + effect_path );
	}
	/// <summary>
	/// Looks up the effect table position once and keeps it in DirectAccessIndex. Later calls read
	/// the element by index instead of searching by id.
	/// </summary>
	public static GameObject GetWaterRippleObject()
	{
		EffectElement effEle = null;

		//==========================================================
		//　常駐エフェクトのときは事前に値を調べてある物を使う（高速化対策）
		//==========================================================
		if( DirectAccessIndex[(int)SystemEffect.ShadowWaterRipple] == -1 )
		{
			// Only a slot holding -1 triggers a search. Whatever index is stored afterwards is
			// reused on every later call.
			DirectAccessIndex[(int)SystemEffect.ShadowWaterRipple] = GlobalResources.GLOBAL_RESOURCES.effectData.findIndex( m_ShadowWaterRippleID );
		}

		effEle = GlobalResources.GLOBAL_RESOURCES.effectData.findElement( DirectAccessIndex[(int)SystemEffect.ShadowWaterRipple] );

		//==========================================================
		//　新選択した画質エフェクトがある場合
		//==========================================================
		if( effEle != null )
		{
			// ローカルバンドルからロード
			return GetSystemEffectObject( GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath( effEle ) );
		}

		//==========================================================
		//　旧影エフェクトが存在した場合　
		// (もともとあったエフェクトなのでNULLチェック省略)
		//==========================================================
		// ローカルバンドルからロード
		return GetSystemEffectObject( waterRippleResPath + SceneManager.inst.LowEffectSuffix );
	}

	/// <summary>
	/// 影水面飛沫オブジェクトを取得
	/// </summary>
	/// <returns>The water splash object.</returns>
	public static GameObject GetWaterSplashObject()
	{
		EffectElement effEle = null;

		//==========================================================
		//　常駐エフェクトのときは事前に値を調べてある物を使う（高速化対策）
		//==========================================================
		if( DirectAccessIndex[(int)SystemEffect.ShadowWaterSplash] == -1 )
		{
			// Uses the same lazy index caching as the water ripple, in its own slot.
			DirectAccessIndex[(int)SystemEffect.ShadowWaterSplash] = GlobalResources.GLOBAL_RESOURCES.effectData.findIndex( m_ShadowWaterSplashID );
		}

		effEle = GlobalResources.GLOBAL_RESOURCES.effectData.findElement( DirectAccessIndex[(int)SystemEffect.ShadowWaterSplash] );

		//==========================================================
		//　新選択した画質エフェクトがある場合
		//==========================================================
		if( effEle != null )
		{
			// ローカルバンドルからロード
			return GetSystemEffectObject( GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath( effEle ) );
		}

		//==========================================================
		//　旧影エフェクトが存在した場合　
		// (もともとあったエフェクトなのでNULLチェック省略)
		//==========================================================
		// ローカルバンドルからロード
		return GetSystemEffectObject( waterSplashResPath + SceneManager.inst.LowEffectSuffix );
	}

	/// <summary>
	/// 影エフェクト
	/// </summary>
	/// <param name="parentObj"></param>
	public static GameObject SetShadowObject(GameObject parentObj)
	{
		GameObject go = null;
		EffectElement effEle = null;

		//==========================================================
		//　常駐エフェクトのときは事前に値を調べてある物を使う（高速化対策）
		//==========================================================
		if( DirectAccessIndex[(int)SystemEffect.Shadow] == -1 )
		{
			// Uses the same lazy index caching, in the shadow slot.
			DirectAccessIndex[(int)SystemEffect.Shadow] = GlobalResources.GLOBAL_RESOURCES.effectData.findIndex( m_ShadowID );
		}

		effEle = GlobalResources.GLOBAL_RESOURCES.effectData.findElement( DirectAccessIndex[(int)SystemEffect.Shadow] );

		//==========================================================
		//　新選択した画質エフェクトがある場合
		//==========================================================
		if( effEle != null )
		{
			// ローカルバンドルからロード
			go = GetSystemEffectObject( GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath( effEle ) );
		}
		else
		{
			//==========================================================
			//　旧影エフェクトをローカルバンドルから取得
			// 	(存在しなければnullのため、後ほどNULLチェック)
			//==========================================================
			go = GetSystemEffectObject( shadowResPath + SceneManager.inst.LowEffectSuffix );
		}

		//==========================================================
		//　影の親を登録
		//==========================================================
		if(go != null)
		{
			// Passing false keeps the template's local position, rotation and scale, so the shadow
			// sits at that offset under the parent.
			go.transform.SetParent(parentObj.transform, false);
		}

		return go;
	}

	/// <summary> チャージエフェクトを取得します </summary>
	public static GameObject SetChargeObject( Transform parentObj, int chargeIndex )
	{
		// chargeIndex 0 selects level 1 and 1 selects level 2; any other value selects level 3.
		// The legacy fallback indexes chargeResPath directly by chargeIndex.
		GameObject go = null;
		SystemEffect chargeEff = SystemEffect.Max;
		string effectId = null;
		EffectElement effEle = null;

		//==========================================================
		//　常駐エフェクトのときは事前に値を調べてある物を使う（高速化対策）
		//==========================================================
		if( chargeIndex == 0 )
		{
			effectId = m_ChargeLv1ID;
			chargeEff = SystemEffect.ChargeLv1;
		}
		else
		if( chargeIndex == 1 )
		{
			effectId = m_ChargeLv2ID;
			chargeEff = SystemEffect.ChargeLv2;
		}
		else
		{
			effectId = m_ChargeLv3ID;
			chargeEff = SystemEffect.ChargeLv3;
		}

		if( DirectAccessIndex[(int)chargeEff] == -1 )
		{
			DirectAccessIndex[(int)chargeEff] = GlobalResources.GLOBAL_RESOURCES.effectData.findIndex( effectId );
		}

		effEle = GlobalResources.GLOBAL_RESOURCES.effectData.findElement( DirectAccessIndex[(int)chargeEff] );

		//==========================================================
		//　新選択した画質エフェクトが存在する場合
		//==========================================================
		if( effEle != null )
		{
			// ローカルバンドルからロード
			go = GetSystemEffectObject( GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath( effEle ) );
		}
		else
		{
			//==========================================================
			//　旧チャージエフェクトをローカルバンドルからロード
			//==========================================================
			go = GetSystemEffectObject( chargeResPath[chargeIndex] + SceneManager.inst.LowEffectSuffix );
		}

		//==========================================================
		//　チャージエフェクトの親を登録
		//==========================================================
		if( go != null )
		{
			// The default SetParent keeps the clone's current world position. The shadow, by
			// contrast, keeps its local offset.
			go.transform.SetParent( parentObj );
		}

		return go;
	}

	/// <summary> ポータルエフェクトのパスを取得 </summary>
	public static string SetPortalEffectPass( string fileName )
	{
		// Joins the effect root, the portal directory, the file name and the low-effect suffix, in
		// that order.
		return GameConstants.RESOURCE_PATH_EFFECT + portalDirName + GameConstants.RESOURCE_PATH_SLASH + fileName + SceneManager.inst.LowEffectSuffix;
	}

	/// <summary> エフェクトのパスを設定します </summary>
	public static string SetEffectPass( string path )
	{
		// Same pattern without a directory: the effect root, the path and the low-effect suffix.
		return GameConstants.RESOURCE_PATH_EFFECT + path + SceneManager.inst.LowEffectSuffix;
	}

	/// <summary>
	/// The clone gets no timing and is not registered. The first call for an uncached path starts a
	/// load and returns null.
	/// </summary>
	public GameObject GetEffectObject( string path )
	{
		Object prefab = LoadEffectPrehabTry( GameConstants.RESOURCE_PATH_EFFECT + path );
		if( prefab != null )
		{
			GameObject effObj = Instantiate( prefab ) as GameObject;
			return effObj;
		}
		return null;
	}

	/// <summary>
	/// There is no legacy fallback, so this returns null when the effect table lacks the id.
	/// </summary>
	public static GameObject GetRevivalEffectObject()
	{
		//==========================================================
		//　新選択した画質エフェクトがある場合
		//==========================================================
		EffectElement effEle = GlobalResources.GLOBAL_RESOURCES.effectData.find( m_RivivalID );
		if( effEle != null )
		{
			// ローカルバンドルからロード
			return GetSystemEffectObject( GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath( effEle ) );
		}
		return null;
	}

	public static GameObject GetBurstLightObject()
	{
		EffectElement effEle = GlobalResources.GLOBAL_RESOURCES.effectData.find( m_SkillBurstID );
		if( effEle != null )
		{
			return GetSystemEffectObject( GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath( effEle ) );
		}
		return GetSystemEffectObject( burstLightEffPath + SceneManager.inst.LowEffectSuffix );
	}

	/// <summary>
	/// Likewise has no legacy fallback; a missing id gives null.
	/// </summary>
	public static GameObject GetRareDrop()
	{
		//==========================================================
		//　新選択した画質エフェクトがある場合
		//==========================================================
		EffectElement effEle = GlobalResources.GLOBAL_RESOURCES.effectData.find( m_RareDropID );
		if( effEle != null )
		{
			// ローカルバンドルからロード
			return GetSystemEffectObject( GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath( effEle ) );
		}
		return null;
	}

	/// <summary>
	/// Likewise has no legacy fallback; a missing id gives null.
	/// </summary>
	public static GameObject GetDigialCurrencyCoinDrop()
	{
		EffectElement effEle = GlobalResources.GLOBAL_RESOURCES.effectData.find( m_DigialCurrencyID );

		if( effEle != null )
		{
			return GetSystemEffectObject( GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath( effEle ) );
		}
		return null;
	}

	//////////////////////////////////////////////////////////////////////////////////////////
	///////					ログインボーナスエフェクト									//////
	//////////////////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// ログインボーナススタンプオブジェクトを取得
	/// </summary>
	public static GameObject GetLoginBonusStampEffectObject()
	{
		//==========================================================
		//　新選択した画質エフェクトがある場合
		//==========================================================
		EffectElement effEle = GlobalResources.GLOBAL_RESOURCES.effectData.find( m_LoginBonusStampID );
		// Has no legacy path; a missing id or an unloaded template gives null.
		if( effEle != null )
		{
			// ローカルバンドルからロード
			return GetSystemEffectObject( GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath( effEle ) );
		}
		return null;
	}

	/// <summary>
	/// Shared by the UI effect starters below. It has no legacy fallback.
	/// </summary>
	private static GameObject GetUIEffectObject( string id )
	{
		//==========================================================
		//　新選択した画質エフェクトがある場合
		//==========================================================
		EffectElement effEle = GlobalResources.GLOBAL_RESOURCES.effectData.find( id );
		if( effEle != null )
		{
			// ローカルバンドルからロード
			return GetSystemEffectObject( GameConstants.RESOURCE_PATH_EFFECT + SceneManager.inst.GetSystemEffectQualityPath( effEle ) );
		}
		return null;
	}

	/// <summary>
	/// Parents the clone under the UI centre anchor and schedules its destruction after the given
	/// number of seconds. It returns false when no clone was available.
	/// </summary>
	private bool StartUIEffect( GameObject effectObject, float durationTime_s )
	{
		if( effectObject == null )
		{
			return false;
		}
		
		effectObject.transform.SetParent( UIManager.AnchorCenter.transform );
		
		Destroy( effectObject, durationTime_s );
		
		return true;
	}
	
	/// <summary>
	/// レア演出１を開始します
	/// </summary>
	public void StartGachaRare1Effect()
	{
		// The generic rare-get effect and the first rare effect play together, and each is
		// destroyed after 2 seconds.
		StartUIEffect( GetUIEffectObject( m_RareGetID ), 2.0f );
		StartUIEffect( GetUIEffectObject( m_GachaRare1ID ), 2.0f );
	}

	/// <summary>
	/// レア演出２を開始します
	/// </summary>
	public void StartGachaRare2Effect()
	{
		StartUIEffect( GetUIEffectObject( m_RareGetID ), 2.0f );
		StartUIEffect( GetUIEffectObject( m_GachaRare2ID ), 2.0f );
	}

	/// <summary>
	/// クラスチェンジ演出を開始します
	/// </summary>
	public void StartJobChangeEffect()
	{
		// Each starter from here on uses a 2 second lifetime. A missing or unloaded effect is
		// skipped without error.
		StartUIEffect( GetUIEffectObject( m_ClassChangeID ), 2.0f );
	}

	/// <summary>
	/// くじ判定演出：成功を開始します
	/// </summary>
	public void StartSuccessEffect()
	{
		StartUIEffect( GetUIEffectObject( m_SuccessID ), 2.0f );
	}

	/// <summary>
	/// くじ判定演出：抜群の成功を開始します
	/// </summary>
	public void StartExcellentSuccessEffect()
	{
		StartUIEffect( GetUIEffectObject( m_ExcellentSuccessID ), 2.0f );
	}

	/// <summary>
	/// くじ判定演出：失敗を開始します
	/// </summary>
	public void StartFailedEffect()
	{
		StartUIEffect( GetUIEffectObject( m_FailedID ), 2.0f );
	}

	/// <summary>
	/// くじSTEP１を開始します
	/// </summary>
	public void StartJob1Effect()
	{
		StartUIEffect( GetUIEffectObject( m_Job1ID ), 2.0f );
	}

	/// <summary>
	/// くじSTEP２を開始します
	/// </summary>
	public void StartJob2Effect()
	{
		StartUIEffect( GetUIEffectObject( m_Job2ID ), 2.0f );
	}

	/// <summary>
	/// くじSTEP３を開始します
	/// </summary>
	public void StartJob3Effect()
	{
		StartUIEffect( GetUIEffectObject( m_Job3ID ), 2.0f );
	}

	/// <summary>
	/// 完了演出を開始します
	/// </summary>
	public void StartCompleteEffect()
	{
		StartUIEffect( GetUIEffectObject( m_CompleteID ), 2.0f );
	}

	/// <summary>
	/// 進化演出を開始します
	/// </summary>
	public void StartEvolvedEffect()
	{
		StartUIEffect( GetUIEffectObject( m_EvolvedID ), 2.0f );
	}

	/// <summary>
	/// Tints the burst light by element and sizes it by texture size. Each direct child gets colour
	/// ElementBurstColors[element_type], which has eight entries (0 to 7), and start size 0.33 ×
	/// tex_size / 100. Example: tex_size 200 gives 2 × 0.33 = 0.66, and the default 100 gives 0.33.
	/// </summary>
	public static GameObject GetBurstLightObject( byte element_type, float tex_size = 100f)
	{
		GameObject go = GetBurstLightObject();
		if (go == null) return null;

		// Only direct children are visited, not deeper descendants, and each is expected to carry
		// a ParticleSystem.
		IEnumerator ie = go.transform.GetEnumerator();
		try
		{
			while (ie.MoveNext())
			{
				Transform tr = (Transform)ie.Current;
				ParticleSystem ps = tr.gameObject.GetComponent<ParticleSystem>();

				float   size    = tex_size / EffectManager.BurstTextureBaseSize;
				float   burst_size = EffectManager.BurstEffectStartSize * size;

				ps.startColor = EffectManager.ElementBurstColors[element_type];
				ps.startSize = burst_size;

				// Simulating 0.2 seconds with restart before Play makes each system start as if it
				// were already 0.2 seconds in.
				ps.Simulate(0.2f, true, true);
				ps.Play();
			}
		}
		finally
		{
			// The enumerator is disposed if it implements IDisposable, as a foreach loop would do.
			System.IDisposable disposable = ie as System.IDisposable;
			if (disposable != null) disposable.Dispose();
		}
		return go;
	}

	/// <summary>
	/// システムエフェクトを破棄して、現在の画質で読み込み直します
	/// </summary>
	public static IEnumerator ChangeSystemEffectQualityTask()
	{
		string err_text = null;

		// Every system template is destroyed and the table emptied first. The loads below then
		// fetch the effects again at the current quality instead of reporting them as already
		// loaded.
		foreach ( var elem in sysEffectPrehabTable.GetEnumerable() )
		{
			Destroy( elem.Value );
		}
		sysEffectPrehabTable.Clear();

		// The flag is cleared before reloading, and nothing below sets it again, even on failure.
		needChangeEffectQuality = false;

		// The shadow loads first. The background system effects load only if that load reported no
		// error.
		yield return LoadSystemEffectStart( delegate( string obj )
		{
			err_text = obj;
		});

		if ( err_text == null )
		{
			yield return BackgroundLoadSystemEffectStart( delegate( string obj )
			{
				// Keeps the first error. Later successes pass null, and later errors are ignored.
				err_text = err_text ?? obj;
			}, null );
		}

		if ( err_text != null )
		{
			// Any error ends in a message box whose callback quits the application. The error
			// detail is added to the message only when debug logging is enabled.
			string msg = StringTable.SystemUI4 + "?#?#gjjiaci" + StringTable.SystemUI1;

			if ( GameSystemBase.EnableDebugLog )
			{
				err_text = "?#?#gjjiacj" + err_text;
				msg = msg + err_text;
			}
			else
			{
				msg = msg + "?#?#gjjiack" + StringTable.SystemUI5;
			}

			yield return inst.StartCoroutine( CommonApiBase.MessageBoxTask( delegate
			{
				Application.Quit();
			}, string.Empty, msg, true ) );
		}
	}

}
