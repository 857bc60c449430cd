/*
 * Keeps the list of mob characters spawned around the local player and manages their lifetime,
 * visibility and the assets they load. AddNewMob and AddNewWvWMob build a controller, either by
 * cloning a lazily built inactive prototype or by assembling an installation object, and append it
 * to mobList. Each frame, Update drops mobs outside the player's receive radius, purges dead or
 * destroyed ones about once a second, and then recomputes who is rendered from the graphics option
 * distance. Mob assets are cached in mobResMap by name, where a null entry marks a load in
 * progress. A one-shot pair of callbacks, createCheckMatch and dstModInfo, reports created or
 * cancelled mobs until the check returns true.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// モブ管理
/// </summary>
public class MobManager : MonoBehaviour, IEnumerable, IEnumerable<FieldPlayerController>
{
	/// <summary>
	/// モブ更新イベントクラス
	/// </summary>
	public class UpdateEvent : UnityEvent<FieldPlayerController>
	{
	}

	/// <summary>
	/// 召喚モンスターの生成確認処理
	/// </summary>
	/// <param name="controller">召喚モンスターのフィールドプレイヤーコントローラ</param>
	/// <param name="seatno">召喚者の座席番号</param>
	/// <returns>逆召喚アイドルに遷移していいかどうか</returns>
	public delegate bool CreateMobCheck(FieldPlayerController controller, SeatNo seatno );

	/// <summary>
	/// モブリスト
	/// </summary>
	List<FieldPlayerController>	mobList;

	/// <summary>
	/// モブのリソースマップ
	/// </summary>
	CompactDictionary<string, UnityEngine.Object> mobResMap;

	/// <summary>
	/// プレイヤー
	/// </summary>
	GameObject		player;

	/// <summary>
	/// Graphics-option draw distance tier; GetDrawDist maps it to a radius and CreateDrawMobList
	/// widens that radius for big monsters.
	/// </summary>
	public OptionGraphicSettingWindow.DistanceNum		opDisNum;

	const float		LIFEBAR_DISP_DISTANCE			= 10.0f;
	/// <summary>
	/// Squared so CreateDrawMobList can compare against the squared horizontal distance without a
	/// square root: 10 × 10 = 100.
	/// </summary>
	const float		LIFEBAR_DISP_DISTANCE_SQR		= LIFEBAR_DISP_DISTANCE * LIFEBAR_DISP_DISTANCE;
	/// <summary>
	/// 大型モンスターのみ描画距離を拡大
	/// </summary>
	const float		BIG_MONSTER_DISTANCE_ADJUST		= 20.0f;
	/// <summary>
	/// Replaces, rather than extends, the limit for big monsters when the option is LONG; at other
	/// tiers BIG_MONSTER_DISTANCE_ADJUST is added to the tier distance.
	/// </summary>
	const float		BIG_MONSTER_DISTANCE_ADJUST_LONG	= 100.0f;
	/// <summary>
	/// 描画距離
	/// </summary>
	enum DrawDistance : int
	{
		/// <summary>
		/// Values are draw radii in world units, read back by casting the enum to float in
		/// GetDrawDist.
		/// </summary>
		SHORT		= 20,
		MIDDLE		= 30,
		LONG		= 40
	}

	/// <summary>
	/// Update calls UpdateExistMobIdList once Time.time passes mobExistUpdateWaitStartTime plus
	/// this interval, so the purge runs about once per second rather than every frame.
	/// </summary>
	float mobExistUpdateWaitTime = 1.0f;          // モブ出現更新処理を呼び出す間隔（秒）
	float mobExistUpdateWaitStartTime = 0.0f;     // 出現更新処理を開始した時間
	/// <summary>
	/// Set once in Awake from the constant table and exposed read-only through IsMobHideOnOff.
	/// </summary>
	bool isMobHideOnOff = false;

	/// <summary>
	/// モブ召喚設定の変更を受けた際に呼ばれるイベントのハンドラ
	/// </summary>
	UpdateEvent _onAdd = new UpdateEvent();
	/// <summary>
	/// Exposed for subscribers.
	/// </summary>
	public virtual UpdateEvent onAdd { get { return _onAdd; } }

	/// <summary>
	/// プロトタイプのプレイヤー
	/// </summary>
	GameObject					originFieldPlayer;
	/// <summary>
	/// One-shot check run by CheckCreateSeatIDMob and CancelCreateMobID; when it returns true it is
	/// cleared along with dstModInfo, and while it is null those calls do nothing.
	/// </summary>
	public CreateMobCheck		createCheckMatch;
	/// <summary>
	/// Starts as a no-op so it can be invoked without a null check; it receives the created
	/// controller, or null when creation is cancelled or the check is reset.
	/// </summary>
	public System.Action<FieldPlayerController>	dstModInfo = (FieldPlayerController info) => { };

	public bool IsMobHideOnOff { get { return isMobHideOnOff; } }

	/// <summary>
	/// SummonEventNoをキーにした召喚エフェクトのキャッシュ
	/// </summary>
	CompactDictionary<int, EffectElement> summonSpawnEffectCache = new CompactDictionary<int, EffectElement>();

	/// <summary>
	/// Awake
	/// </summary>
	void Awake()
	{
		mobList		= new List<FieldPlayerController>();
		mobResMap	= new CompactDictionary<string, Object>();
		// The player object is found by a name returned from Module.gxl; CreateDrawMobList reads
		// this object's position every frame.
		player		= GameObject.Find( Module.gxl<string>(1603565623u) );

		var table = GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.MOB_HIDE_ON_OFF_FLAG );
		if (table != null)
		{
			// The flag is on only when the first table value parses to 1; any other number leaves
			// it off, and a non-numeric value makes int.Parse throw.
			isMobHideOnOff = int.Parse(table.value[ 0 ]) == 1;
		}

		// PlayerPrefs.GetInt returns 0 when the key was never saved, which the next line turns
		// into SHORT.
		opDisNum  = (OptionGraphicSettingWindow.DistanceNum)PlayerPrefs.GetInt( OptionGraphicSettingWindow.DISTANCE );

		if (this.opDisNum == 0) this.opDisNum = OptionGraphicSettingWindow.DistanceNum.SHORT;
	}

	/// <summary>
	/// モブ追加
	/// MonoBehaviourのインスタンス化はAddComponentするしかないから気をつけよう
	/// なんかもっといい方法無いかな？無かったんだよ…
	/// </summary>
	/// <param name="seatId">座ID</param>
	public FieldPlayerController AddNewMob( SeatNo seatId, SeatNo summonerSeatNo, Vector3 pos )
	{
		// Creation and registration are split so AddNewWvWMob can reuse CreateMob and still append
		// through AddMob.
		FieldPlayerController mobController = CreateMob( seatId, summonerSeatNo, pos );
		AddMob( mobController );

		return mobController;
	}

	FieldPlayerController CreateMob( SeatNo seatId, SeatNo summonerSeatNo, Vector3 pos )
	{
		// The prototype is built on the first call and kept, so later mobs are clones of the same
		// configured object.
		if ( originFieldPlayer == null )
		{
			originFieldPlayer = CreatePrototype();
		}

		// The prototype is inactive with its components disabled; the clone is activated here, and
		// its components are enabled only after seatId and summoner are set.
		GameObject newMob = Object.Instantiate( originFieldPlayer );
		newMob.name = "Mob_" + seatId;
		newMob.SetActive( true );
		// The spawn position is adjusted by AdjustHeight with GROUND_ADJUST_Y before it is
		// applied.
		CommonUtilBase.AdjustHeight( ref pos, GameConstants.GROUND_ADJUST_Y );
		newMob.transform.position	= pos;

		FieldPlayerController ctrl	= newMob.GetComponent<FieldPlayerController>();
		ctrl.seatId					= seatId;
		ctrl.PlayerSummonerSeatNo	= summonerSeatNo;

		if ( summonerSeatNo != SeatNo.None )
		{
			// For a summoned mob, the blacklist flag is set inside the callback given to
			// NearCharacterListStart. The callback scans the nearby character list for the
			// summoner's seat and stops at the first match; if no entry matches, IsBlackList is
			// left as it was.
			CommonApi.NearCharacterListStart(
				(info) =>
				{
					for ( int i = 0; i < info.Length; ++i )
					{
						NearCharacterInfoResponse.NearCharacterInfo	data = info[ i ];
						if ( data.seat_no == summonerSeatNo )
						{

							// CreateDrawMobList keeps a mob hidden while IsBlackList is true.
							ctrl.IsBlackList = BlackListManager.Contains( data.player_no );
							break;
						}
					}
				}
			);
		}

		ctrl.enabled				= true;
		ctrl.charCtrl.enabled		= true;
		ctrl.fieldPlayer.enabled	= true;

		return ctrl;
	}

	/// <summary>
	/// モブオブジェクトをメモリに構築する
	/// </summary>
	GameObject CreatePrototype()
	{
		// Built once and cached in originFieldPlayer. Every component is added disabled and the
		// object is made inactive, so the template itself never updates or collides.
		GameObject newMob			= new GameObject( "FieldPlayer" );
		FieldPlayerController ctrl	= newMob.AddComponent<FieldPlayerController>();
		ctrl.enabled				= false;
		ctrl.fieldPlayer			= newMob.AddComponent<FieldPlayer>();
		ctrl.fieldPlayer.enabled	= false;
		CharacterController charCtrl = newMob.AddComponent<CharacterController>();
		charCtrl.enabled			= false;
		// Capsule 1.8 high centred at 0.9 puts its base at the object's origin; radius 0.5 and
		// step offset 0.3 fit within those bounds.
		charCtrl.height				= 1.8f;
		charCtrl.center				= new Vector3( 0f, 0.9f, 0f );
		charCtrl.radius				= 0.5f;
		charCtrl.slopeLimit			= 89f;
		charCtrl.stepOffset			= 0.3f;
		ctrl.charCtrl				= charCtrl;

		newMob.layer	= TorrelixLayerMask.inst.ENEMY;
		newMob.SetActive( false );
		return newMob;
	}

	/// <summary>
	/// WvWのオブジェクト作成
	/// </summary>
	public FieldPlayerController AddNewWvWMob( SeatNo seatId, Vector3 pos, WvWObjectElement wvwObj )
	{
		FieldPlayerController controller = null;
		// Installation weapons are assembled from scratch; other WvW objects are cloned like
		// ordinary mobs with no summoner.
		if ( wvwObj.isInstallationWeapon )
		{
			controller = CreateInstallationWeapon( seatId, pos );
		}
		else
		{
			controller = CreateMob( seatId, SeatNo.None, pos );
		}
		// WvWObjectInfo is set before AddMob, so the controller already carries it when it enters
		// mobList.
		controller.WvWObjectInfo = wvwObj; 
		AddMob( controller );

		return controller;
	}

	/// <summary>
	/// 設置砲
	/// </summary>
	/// <returns> The installation weapon.</returns>
	/// <param name="seatId">Seat identifier.</param>
	/// <param name="pos">Position.</param>
	FieldPlayerController CreateInstallationWeapon( SeatNo seatId, Vector3 pos )
	{
		// Unlike CreateMob, this uses no prototype: the object stays active, and the added
		// components are not disabled, so they start with their default enabled state.
		GameObject newObject									  = new GameObject( "Installation_" + seatId );
		CommonUtilBase.AdjustHeight( ref pos, GameConstants.GROUND_ADJUST_Y );
		newObject.transform.position							= pos;
		InstallationWeapon.InstallationWeaponController ctrl	= newObject.AddComponent<InstallationWeapon.InstallationWeaponController>();
		ctrl.seatId												= seatId;
		ctrl.charCtrl											= newObject.AddComponent<CharacterController>();
		// Same capsule dimensions as CreatePrototype.
		ctrl.charCtrl.height									= 1.8f;
		ctrl.charCtrl.center									= new Vector3( 0f, 0.9f, 0f );
		ctrl.charCtrl.radius									= 0.5f;
		ctrl.charCtrl.slopeLimit								= 89f;
		ctrl.charCtrl.stepOffset								= 0.3f;
		ctrl.fieldPlayer										= newObject.AddComponent<FieldPlayer>();
		newObject.layer											= TorrelixLayerMask.inst.ENEMY;

		return ctrl;
	}

	/// <summary>
	/// Entries are only appended here, so mobList keeps creation order until SortByDistance
	/// reorders it.
	/// </summary>
	void AddMob( FieldPlayerController mobObject ) 
	{
		mobList.Add( mobObject );
	}

	/// <summary>
	/// モブ取得
	/// </summary>
	public GameObject GetMob( int idx ) { return mobList[ idx ].gameObject; }

	/// <summary>
	/// モブ取得
	/// </summary>
	/// <returns>モブ取得</returns>
	/// <param name="idx">Index.</param>
	public FieldPlayerController GetMobCtrl( int idx ) { return mobList[ idx ];}

    /// <summary>
    /// Returns a new list of the mobs whose monster data is set and whose monster_no matches;
    /// entries without monster data are skipped.
    /// </summary>
    public List<FieldPlayerController> GetMonsterNoMob(int monsterNo)
    {
        return mobList.FindAll(check => { return check.monster != null && check.monster.monster_no == monsterNo ? true : false; });
    }

    /// <summary>
    /// モブの数取得
    /// </summary>
    /// <returns>モブカウント数</returns>
    public int GetMobCount() { return mobList.Count; }

    /// <returns>The mob by seat identifier.</returns>
    /// <param name="seatId">Seat identifier.</param>座IDに対応したモブインスタンス取得
    public FieldPlayerController GetMobBySeatId( SeatNo seatId )
	{
		// Linear scan that returns the first match, skipping destroyed entries, or null if no mob
		// has that seat.
		for( int i = 0; i < mobList.Count; i++ )
		{
			if( mobList[ i ] != null && mobList[ i ].seatId == seatId )
			{
				return mobList[ i ];
			}
		}
		
		return null;
	}

	/// <returns>The enumerator.</returns>列挙子取得
	public IEnumerator<FieldPlayerController> GetEnumerator()
	{ 
		// Destroyed entries are skipped here, so enumeration can yield fewer items than
		// GetMobCount reports.
		foreach( FieldPlayerController mob in mobList )
		{
			if( mob != null ) yield return mob;
		}
	}

	/// <returns>The enumerator.</returns>列挙子取得
	IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

	void Update()
	{
		if ( PlayerController.inst == null ) return;

		// Culling by receive radius runs only when the player has a receive radius set.
		if ( PlayerController.inst.xxxx_recieve_radius != null )
		{
			// Walks backwards so Remove can shrink the list without shifting entries that are
			// still to be visited.
			int lastIndex = mobList.Count - 1;
			while( lastIndex >= 0 )
			{
				FieldPlayerController checkCtrl = mobList[lastIndex];
				// 自分のSeatが一致する召喚モンスターは常に表示
				if (checkCtrl != null
				&& checkCtrl.PlayerSummonerSeatNo != PlayerController.inst.seatId
				&& !checkCtrl.IgnoreRangeDisp
				&& (Vector3.SqrMagnitude(checkCtrl.transform.position - PlayerController.inst.transform.position) > PlayerController.inst.sqr_xxxx_recieve_radius))
				{
					// A mob is culled only when all of these hold: the entry exists, the local
					// player did not summon it, it does not ignore range display, and its squared
					// distance exceeds the squared receive radius.
					Remove( checkCtrl );
				}

				lastIndex--;
			}
		}

		if ( Time.time > mobExistUpdateWaitStartTime + mobExistUpdateWaitTime )
		{
			UpdateExistMobIdList();
		}

		// Runs every frame after culling and purging, so render states reflect the current list.
		CreateDrawMobList();
	}

	/// <summary>
	/// Mobデータのアクティブ状態を更新します
	/// </summary>
	public void UpdateExistMobIdList()
	{
		// Restarts the interval timer first, so an external call also postpones Update's next
		// purge.
		mobExistUpdateWaitStartTime = Time.time;

		int lastIndex = mobList.Count - 1;
		// Iterates from the end so removals do not shift unvisited indices.
		while( lastIndex >= 0 )
		{
			FieldPlayerController checkCtrl = mobList[lastIndex];

			if ( checkCtrl == null )
			{
				// Entries whose object was already destroyed are removed from the list.
				mobList.RemoveAt(lastIndex);
			}
			else if ( !checkCtrl.IsAlive() )
			{
				// Dead mobs are removed from the list and then their GameObject is destroyed.
				mobList.Remove(checkCtrl);
				Object.Destroy( checkCtrl.gameObject );
			}

			lastIndex--;
		}

	}

	/// <summary>
	/// モブ削除
	/// </summary>
	public void Remove( FieldPlayerController mobObj )
	{
		// Destroy takes effect at the end of the frame, while list removal happens immediately.
		mobList.Remove( mobObj );
		Object.Destroy( mobObj.gameObject );
	}

	/// <summary>
	/// シーン解放時に移譲データ削除
	/// </summary>
	public void Reset()
	{
		// Clears the list from the end, destroying each object that still exists.
		int lastIndex = mobList.Count - 1;
		while( lastIndex >= 0 )
		{
			FieldPlayerController checkCtrl = mobList[ lastIndex ];
			mobList.RemoveAt( lastIndex );
			if ( checkCtrl != null )
			{
				Object.Destroy( checkCtrl.gameObject );
			}
			lastIndex--;
		}

		// Cached mob assets are dropped along with the mobs, so later requests reload them.
		mobResMap.Clear();

		// Clears the pending creation check and reports null to dstModInfo.
		InitCheckCreateSeatIDMob();

		summonSpawnEffectCache.Clear();
	}
	
	//============//============//============//============//============//============//============//============//============//============//============//
	// モブ読み込み
	//============//============//============//============//============//============//============//============//============//============//============//
	/// <summary>
	/// AssetBundleのモブ使用リソース読み込みループ
	/// </summary>
	/// <returns>The resource task.</returns>
	/// <param name="msh_nameS">Mob name s.</param>
	public IEnumerator readyResourceTask( params string[] msh_nameS )
	{
		foreach( string msh_name in msh_nameS )
		{
			UnityEngine.Object loadObj;
			// A key already present, even with a null value for a load still running, skips
			// loading. This prevents duplicate requests for the same name.
			if ( !mobResMap.TryGetValue( msh_name, out loadObj ) )
			{
				string err					= null;
				string resourcePath			= GameConstants.RESOURCE_PATH_MOB + msh_name + GameConstants.RESOURCE_PATH_SLASH + msh_name + SceneManager.inst.LowSuffix_Mob;
				// A null placeholder is stored before yielding, so loadResouceExtra and later runs
				// of this loop see the name as pending and do not start another load.
				mobResMap.Add( msh_name, null );
				// The callback writes the loaded object into the captured loadObj, which is read
				// after the yield resumes; the error string is stored in err.
				yield return AssetBundleManager.LoadResourceStart( ( string loadErr, Object obj ) => { err = loadErr; loadObj = obj; }, resourcePath );
				if ( GameSystemBase.EnableDebugLog ) UnityEngine.Debug.Log( "MobManager loadStart:" + msh_name );
			}

			// Only a non-null result replaces the placeholder; a failed load leaves the null entry
			// in place.
			if ( loadObj != null )
			{
				mobResMap[ msh_name ]	= loadObj;
			}
		}
	}
		
	/// <summary>
	/// オブジェクトを登録
	/// </summary>
	/// <param name="msh_name">Msh name.</param>
	/// <param name="loadObj">Load object.</param>
	public void readyResource( string msh_name, UnityEngine.Object loadObj )
	{
		// A null object for an existing key is skipped, so it never replaces what is stored. A
		// non-null object is stored under the key, replacing any existing entry.
		if(mobResMap.ContainsKey( msh_name ) == true && loadObj == null) //キーが存在しているが登録する情報が無い場合は登録しない
		{
			if ( GameSystemBase.EnableDebugLog ) Debug.Log( "MobManager exists:" + msh_name );
			return;
		}
		mobResMap[ msh_name ] = loadObj;
	}
	
	/// <summary>
	/// リソース取得
	/// </summary>
	/// <returns> リソース</returns>
	/// <param name="msh_name">Msh name.</param>
	public UnityEngine.Object loadResouce( string msh_name )
	{
		UnityEngine.Object loadObj;
		// Returns null both for an unknown name and for a name whose load is pending or failed.
		if ( mobResMap.TryGetValue( msh_name, out loadObj ) ) return loadObj;
		return null;
	}
	/// <summary>
	/// リソース取得
	/// リソースの取得試行回数の処理
	/// MobManagerにresouceが無い場合にassetBundleからmobResMapにのせてその上でnullを返却する
	/// 次回リクエスト時にはMobManagerに登録されている状態で返る可能性
	/// </summary>
	/// <returns> リソース</returns>
	/// <param name="msh_name">Msh name.</param>
	public UnityEngine.Object loadResouceExtra( string msh_name )
	{
		UnityEngine.Object loadObj;
		if ( mobResMap.TryGetValue( msh_name, out loadObj ) ) return loadObj;
		//リクエストタイミング( リクエストがくるまえに読み込んでいる処理あるかも。 )
		this.StartCoroutine( readyResourceTask( msh_name ) );
		return null;
	}

    //============//============//============//============//============//============//============//============//============//============//============//

    /// <summary>
    /// 描画距離を取得する
    /// オプション設定の描画距離からMob描画距離を取得
    /// </summary>
    public float GetDrawDist()
	{
		// Remains 0 for any option value other than the three tiers, which makes the draw limit 0
		// for normal mobs.
		float			userDist = 0.0f;
		
		// オプションメニューの設定で描画距離を変える
		if ( opDisNum == OptionGraphicSettingWindow.DistanceNum.SHORT )
		{
			userDist = ( float )DrawDistance.SHORT;
		}
		else if ( opDisNum == OptionGraphicSettingWindow.DistanceNum.MIDDLE )
		{
			userDist = ( float )DrawDistance.MIDDLE;
		}
		else if ( opDisNum == OptionGraphicSettingWindow.DistanceNum.LONG )
		{
			userDist = ( float )DrawDistance.LONG;
		}

		return userDist;
	}

	/// <summary>
	/// 描画可能なモブをレンダリングさせる距離にリストを作る
	/// </summary>
	void CreateDrawMobList()
	{
        Vector3 playerPos = player.transform.position;
		Vector3 mobPos;
		int	 count;
		float disX, disZ;
		float settingDist = GetDrawDist();
		float limit;
		float dist;

		// Iterates forwards without removing anything, so indices stay stable.
		for( count = 0; count < mobList.Count; ++count )
		{
			if ( mobList[ count ] == null ) continue;
			mobPos = mobList[ count ].transform.position;
			disX = playerPos.x - mobPos.x;
			disZ = playerPos.z - mobPos.z;

			// Squared distance on the XZ plane only, so height difference does not count: dx 3, dz
			// 4 gives 25.
			dist = disX * disX + disZ * disZ;

			//モンスター大サイズ視野拡張
			limit = settingDist;
			// Example: with MIDDLE, a big monster's limit is 30 + 20 = 50, so it renders within a
			// squared distance of 2500; with LONG it is 100, a squared distance of 10000.
			if ( mobList[ count ].monster.scale == ( int )MonsterPopUp.MonsterSizeTypes.SIZE_BIG )
			{
				if ( opDisNum == OptionGraphicSettingWindow.DistanceNum.LONG )
				{
					limit = BIG_MONSTER_DISTANCE_ADJUST_LONG;
				}
				else
				{
					limit += BIG_MONSTER_DISTANCE_ADJUST;
				}
			}

			// A mob renders only if the summon display option permits it, it is in range or
			// ignores range, it is not hiding, and it is not blacklisted.
			bool isRendering = mobList[ count ].isPermitDispSummon
				&& ( mobList[ count ].IgnoreRangeDisp || dist <= ( limit * limit ) )
				&& !mobList[ count ].isHiding
				&& mobList[ count ].IsBlackList == false;

			// RenderChange is called only when the state flips, not on every frame.
			if ( isRendering != mobList[ count ].isRendering )
			{
				CommonUtilBase.RenderChange( mobList[ count ].gameObject, isRendering );
				mobList[ count ].isRendering = isRendering;
			}

			// Life bars show only for rendered mobs within 10 units horizontally (squared 100),
			// even when IgnoreRangeDisp lets a farther mob render.
			mobList[ count ].IsInHpBarViewDist( isRendering && dist <= LIFEBAR_DISP_DISTANCE_SQR );
		}
	}

	/// <summary>
	/// 事前に指定したSerdID以外の召喚チェック
	/// </summary>
	/// <param name="checkPlayer">Check player.</param>
	public void CheckCreateSeatIDMob( FieldPlayerController checkPlayer )
	{
		// While no check is set, creation notices are ignored.
		if ( createCheckMatch != null )
		{
			// 生成完了　情報更新と同時にカメラに設定
			dstModInfo( checkPlayer );

			// 設定が上書きされる前に止める
			if( createCheckMatch( checkPlayer, checkPlayer.seatId ) )
			{
				createCheckMatch		= null;
				dstModInfo				= ( FieldPlayerController info ) => { };
			}
		}
	}

	/// <summary>
	/// Same flow as CheckCreateSeatIDMob, but dstModInfo receives null, and the check receives the
	/// given controller with the cancelled seat instead of the mob's own seat.
	/// </summary>
	public void CancelCreateMobID( FieldPlayerController controller, SeatNo cancelMobSeatID )
	{
		if ( createCheckMatch != null )
		{
			// 生成キャンセル
			dstModInfo( null );

			// 設定が上書きされる前に止める
			if ( createCheckMatch( controller, cancelMobSeatID ) )
			{
				createCheckMatch = null;
				dstModInfo = ( FieldPlayerController info ) => { };
			}
		}
	}


	/// <summary>
	/// Reports null to the current dstModInfo and clears the check; dstModInfo itself is kept until
	/// a check succeeds.
	/// </summary>
	public void InitCheckCreateSeatIDMob()
	{
		if ( dstModInfo != null )
		{
			// 情報初期化
			dstModInfo( null );
		}

		createCheckMatch	= null;
	}

    /// <summary>
    /// NavMeshObstacleの有効切り替え
    /// </summary>
	public void SetMeshObstacleEnable(bool enable)
	{
		UnityEngine.AI.NavMeshObstacle obstacle;

		for( int i = 0; i < mobList.Count; i++ )
		{
			// Only mobs that have a NavMeshObstacle component are affected.
			obstacle = mobList[i].GetComponent<UnityEngine.AI.NavMeshObstacle>();

			if( obstacle != null )
			{   // NavMeshObstacleが追加されていたら
				obstacle.enabled = enable;								
			}
		}
	}

	public void ExecuteSummonMobSpawnEvent( FieldPlayerController fieldPlCtrl )
	{
		// Only mobs flagged IsMob get a spawn effect.
		if ( !fieldPlCtrl.IsMob ) return;	//念のため

		//--通知テーブルからセットするエフェクトを決定
		var summonEv = GlobalResources.GLOBAL_RESOURCES.summonEventData.Find(
			(ele) =>
			{
				return ele.monsterNo == fieldPlCtrl.monster.monster_no
					&& ele.eventType == SummonEventElement.EventType.Spawn;
			} );

		// A monster with no Spawn row in the summon event table gets no effect.
		if ( summonEv == null ) return;

		//他プレイヤーの召喚には出さない
		if ( fieldPlCtrl.IsPlayerSummon && fieldPlCtrl.PlayerSummonerSeatNo != PlayerController.inst.seatId ) return;

		EffectElement spawnEffect;
		// The lookup result is cached per monster_no, a null result included, so a missing effect
		// is not searched for again until Reset clears the cache.
		if ( !summonSpawnEffectCache.TryGetValue( fieldPlCtrl.monster.monster_no, out spawnEffect ) )
		{
			//一度調べたらキャッシュする
			spawnEffect = GlobalResources.GLOBAL_RESOURCES.effectData.find( summonEv.effectId );
			summonSpawnEffectCache.Add( fieldPlCtrl.monster.monster_no, spawnEffect );
		}

		if ( spawnEffect != null )
		{
			var bone = fieldPlCtrl.getBone( GameConstants.SKELTON_HIP );
			// Falls back to the root transform when the hip bone is not found.
			if ( !bone ) bone = fieldPlCtrl.transform;
			// Spawns at the bone's current position and rotation; the effect is not parented to
			// the mob.
			EffectManager.inst.MakeEffect(
				spawnEffect, bone.position, bone.rotation, LIFEBAR_DISP_DISTANCE, 0f, 1f, null, null );
		}
	}

	public void ExecuteSummonMobTeamEvent( FieldPlayerController fieldPlCtrl )
	{
		if ( !fieldPlCtrl.IsMob ) return;   //念のため

		var playCntrl = PlayerController.inst;
		
		//--通知テーブルからセットするエフェクトを決定
		SummonEventElement.EventType eventType;
		SummonEventElement summonEv;

		// Own summons take priority; other mobs are classed as Ally or Enemy by comparing team
		// type with the local player.
		if ( fieldPlCtrl.IsPlayerSummon && fieldPlCtrl.PlayerSummonerSeatNo == playCntrl.seatId )
		{   //プレイヤー召喚
			eventType = SummonEventElement.EventType.Own;
		}
		else  if ( fieldPlCtrl.fieldPlayer.teamType == playCntrl.fieldPlayer.teamType )
		{   //味方
			eventType = SummonEventElement.EventType.Ally;
		}
		else
		{
			eventType = SummonEventElement.EventType.Enemy;
		}

		//同じ召喚セット中のエフェクトは変えない
		if ( fieldPlCtrl.SummonIdentifyEffect != null && fieldPlCtrl.SummonIdentifyEffectEventType == eventType )
		{
			return;
		}

		summonEv = GlobalResources.GLOBAL_RESOURCES.summonEventData.Find(
			( ele ) =>
			{
				return ele.monsterNo == fieldPlCtrl.monster.monster_no
					&& ele.eventType == eventType;
			} );

		//--セットするエフェクト
		if ( summonEv == null )
		{   //モンスター固有の設定はなかったので無しに
			// Without a row for this monster and type, an existing effect of the previous type is
			// left in place.
			return;
		}

		var effect = EffectManager.GetSystemEffectObjectByID( summonEv.effectId );
		if ( effect != null )
		{
			if ( fieldPlCtrl.SummonIdentifyEffect != null )
			{
				// The previous identification effect is destroyed only once a replacement exists.
				Object.Destroy( fieldPlCtrl.SummonIdentifyEffect );
			}

			fieldPlCtrl.SummonIdentifyEffect = effect;
			fieldPlCtrl.SummonIdentifyEffectEventType = eventType;

			var transEffect = effect.transform;

			//新規エフェクト登録
			transEffect.parent			= fieldPlCtrl.transform;
			transEffect.localPosition	= Vector3.zero;
			transEffect.localScale		= transEffect.localScale * summonEv.effectScale;
		}
	}

	public void ExecuteSummonMobDispEvent( FieldPlayerController fieldPlCtrl, OptionGraphicSettingWindow.SummonDisp dispType )
	{
		// The display option filters only player summons; every other mob is always permitted.
		if ( fieldPlCtrl.IsMob && fieldPlCtrl.IsPlayerSummon )
		{
			switch ( dispType )
			{
				case OptionGraphicSettingWindow.SummonDisp.ALL:
					fieldPlCtrl.isPermitDispSummon = true;
					break;
				case OptionGraphicSettingWindow.SummonDisp.PARTY:
					// PARTY permits summons owned by the local player or by a party member.
					fieldPlCtrl.isPermitDispSummon = fieldPlCtrl.PlayerSummonerSeatNo == PlayerController.inst.seatId || PartyManager.inst.IsPartyMemberBySeatId( fieldPlCtrl.PlayerSummonerSeatNo );
					break;
				case OptionGraphicSettingWindow.SummonDisp.ME:
					fieldPlCtrl.isPermitDispSummon = fieldPlCtrl.PlayerSummonerSeatNo == PlayerController.inst.seatId;
					break;
				case OptionGraphicSettingWindow.SummonDisp.NON:
					fieldPlCtrl.isPermitDispSummon = false;
					break;
				default:
					break;
			}
		}
		else
		{
			fieldPlCtrl.isPermitDispSummon = true;
		}

		// This can only switch rendering off. When permission returns, isRendering stays false
		// here, and the next CreateDrawMobList sees the flag mismatch and re-enables rendering.
		fieldPlCtrl.isRendering = fieldPlCtrl.isRendering && !fieldPlCtrl.isHiding && fieldPlCtrl.isPermitDispSummon;
		CommonUtilBase.RenderChange(fieldPlCtrl.gameObject, fieldPlCtrl.isRendering);
	}

	/// <summary>
	/// Applies the display option to every listed mob, such as after the option changes.
	/// </summary>
	public void UpdateSummonDispSetting(OptionGraphicSettingWindow.SummonDisp dispType)
	{
		for ( int i = 0 ; i < mobList.Count ; ++i )
		{
			ExecuteSummonMobDispEvent( mobList[i], dispType);
		}
	}

	public void SetRenderQueue( int queue )
	{
		// Walks the list from the end and skips destroyed entries; ResetRenderQueue restores the
		// queue the same way.
		int index = mobList.Count - 1;
		while ( index >= 0 )
		{
			FieldPlayerController checkCtrl = mobList[index];
			if ( checkCtrl != null )
			{
				checkCtrl.SetRenderQueue( queue );
			}
			index--;
		}
	}

	public void ResetRenderQueue()
	{
		int index = mobList.Count - 1;
		while ( index >= 0 )
		{
			FieldPlayerController checkCtrl = mobList[index];
			if ( checkCtrl != null )
			{
				checkCtrl.ResetRenderQueue();
			}
			index--;
		}
	}

	public void UpdateLifeBarPanel( bool updateName, bool updateIcon )
	{
		for ( var i = 0 ; i < mobList.Count ; ++i )
		{
			mobList[i].LifeBarUpdate( updateName, updateIcon );
		}
	}

	/// <summary>
	/// Recomputes the Own, Ally or Enemy effect for each mob, such as after the local player's team
	/// changes.
	/// </summary>
	public void UpdateSummonMobTeamEvent()
	{
		for ( int i = 0 ; i < mobList.Count ; ++i )
		{
			ExecuteSummonMobTeamEvent( mobList[i] );
		}
	}

	public void SortByDistance( Transform target ) {
		// Orders mobList by ascending squared distance to target, so index 0 is the nearest; this
		// changes the indices used by GetMob and GetMobCtrl.
		mobList.Sort(( a, b ) => ( target.position - a.transform.position ).sqrMagnitude.CompareTo(( target.position - b.transform.position ).sqrMagnitude ));
	}
}
