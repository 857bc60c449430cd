/*
 * A persistent singleton that builds the game's shared managers, data holders and saved settings
 * in Awake and exposes them to the rest of the game as properties. Start marks scene setup as
 * finished, and Update uses that flag to decide which per-frame work runs. Unloading of unused
 * assets is gated by a shared static operation handle, so at most one Resources.UnloadUnusedAssets
 * call is pending at a time. A low-memory callback from Unity forces a garbage collection and
 * requests such an unload. The bag-full flag notifies listeners only when its value actually
 * changes.
 */
using System;
using UnityEngine;
using P = PortraitChat;
using UnityEngine.Events;
using System.Linq;
using System.Diagnostics;

/// <summary>ゲーム全体の状態を扱う.</summary>
public class GameSystem : GameSystemBase
{
	/// <summary>所持アイテム超過.</summary>
	public class BagFullStateEvent : UnityEvent<bool> { }

	/// <summary>インスタンス.</summary>
	public static new GameSystem inst { get; private set; }

	/// <summary>ダンジョンコントローラ.</summary>
	public DungeonControllerSuperClass dungeonController { get; set; }

	/// <summary>ダンジョンのタイプ.</summary>
	public DungeonControllerSuperClass.RoomType dungeonRoomType
	{
		get
		{
			// The controller's bool conversion is tested, so when no controller is set the room
			// type falls back to None.
			if (dungeonController)
				return dungeonController.roomType;
			else
				return DungeonControllerSuperClass.RoomType.None;
		}
	}

	/// <summary>Battle Royale のイベントコントローラ.</summary>
	public Event201509.EventController battleRoyaleEventController { get; set; }

	/// <summary>[ASF]ギルドバトルのイベントコントローラ.</summary>
	public AsfGuildBattle.EventController asfGuildBattleEventController { get; set; }

	/// <summary>UI マネージャ.</summary>
	public UIManager uiManager { get; private set; }

	/// <summary>クエストマネージャ.</summary>
	public QuestManager questManager { get; private set; }

	public UGUI.MainUISetting mainUISetting { get; private set; }

	/// <summary>ゲームシステムの UI パネルの有効/無効.</summary>
	public bool game_system_panel_enabled
	{
		set
		{
			// The panel root is looked up by path each time the property is set. If it is absent,
			// the assignment has no effect. There is no getter.
			GameObject o = GameObject.Find(GameConstants.STATIC_UI_ROOT_PATH + "/GameSystemPanels");
			if (o != null)
			{
				// By default GetComponentsInChildren includes the root object and active
				// descendants only, so panels under inactive objects are not toggled.
				UIPanel[] panels = o.GetComponentsInChildren<UIPanel>();
				for (int i = 0; i < panels.Length; i++)
				{
					UIPanel panel = panels[i];
					panel.enabled = value;
				}
			}
		}
	}

	/// <summary>NowLoadingWindow の GameObject.</summary>
	/// <remarks>
	/// Scene で必ず参照できるとは限らないので GameSystem の管理対象とする.
	/// </remarks>
	public GameObject nowWindowManager { get; set; }

	/// <summary>ポートレートモード.</summary>
	public P.PortraitMode portraitMode { get; set; }

	/// <summary>ステータスエフェクトのデータ.</summary>
	public StatusEffectData statusEffectData { get; private set; }

	/// <summary>Chatメンバ.ギルドとパーティで使用.</summary>
	public ChatDatas chatDatas { get; private set; }

	/// <summary>耳の横のアイコンの表示/非表示および名前の挿げ替え設定.</summary>
	public RemarkWindow remark_window { get; private set; }

	/// <summary>定型文設定.</summary>
	public FixedChatManager fixedChatManager { get; private set; }

	/// <summary>定型文テンプレートリスト.</summary>
	public FixedChatMessageList fixedChatMessageList { get; private set; }

	/// <summary>各種ランク画像のファイル名.</summary>
	public MenuIconDatas menuIconDatas { get; private set; }

	/// <summary>サウンド設定.</summary>
	public SoundConfig soundConfig { get { return SoundManager.inst.soundConfig; } }

	/// <summary>ボイス設定.</summary>
	public VoiceConfig voiceConfig { get; private set; }

	/// <summary>UIサウンド設定.</summary>
	public UISoundConfig uiSoundConfig { get; private set; }

	/// <summary>ボイチャ設定.</summary>
	public VoiceChatConfig voiceChatConfig { get; private set; }

	/// <summary>案内表示マネージャー.</summary>
	public GuidelineManager guideLineManager { get; private set; }

	/// <summary>ログインボーナスの再チェック用data.</summary>
	public LoginBonusReceive loginBonusReceive { get; private set; }

	/// <summary>無料ガチャ.</summary>
	public int? freeGachaNo { get; set; }

	/// <summary>無料ガチャチェック済みならtrue/未実施ならfalse.</summary>
	public bool freeGachaChecked { get { return this.freeGachaNo.HasValue; } }

	/// <summary>フレンド関連情報.</summary>
	public FriendDatas friendDatas { get; private set; }

	/// <summary>所持アイテム超過状態のイベント.</summary>
	public virtual BagFullStateEvent onBagFullStateChanged { get { return _onBagFullStateChanged; } }
	/// <summary>
	/// Created when the field is initialised, so listeners can subscribe before Awake runs.
	/// </summary>
	private BagFullStateEvent _onBagFullStateChanged = new BagFullStateEvent();

	/// <summary>所持アイテム数超過フラグ.</summary>
	public bool isBagFull
	{
		get { return _isBagFull; }
		set
		{
			// The event fires only on a real change: setting true twice invokes listeners once.
			if (_isBagFull != value)
			{
				_isBagFull = value;
				onBagFullStateChanged.Invoke(_isBagFull);	// 状態変化を通知.
			}
		}
	}
	private bool _isBagFull = false;

	/// <summary>
	/// The static constructor starts both stopwatches, so their intervals are measured from the
	/// first use of the type.
	/// </summary>
	static GameSystem()
	{
		resourceUnloadSw.Start();
		lowMemoryCheckSw.Start();
	}

	void Awake()
	{
		// Keeps this object, and the managers parented to it below, alive across scene loads.
		DontDestroyOnLoad(this);

		// Both the base-class and derived static references point at this instance. A later Awake
		// on another instance would overwrite them.
		GameSystemBase.base_inst = inst = this;

		// Managers are created as child objects so they share this object's lifetime.
		uiManager = new GameObject("UIManager").AddComponent<UIManager>();
		uiManager.transform.parent = this.transform;
		questManager = new GameObject("QuestManager").AddComponent<QuestManager>();
		questManager.transform.parent = this.transform;

		// If the path is not found, Find returns null and the GetComponent call throws
		// NullReferenceException.
		GameSystemBase.uiRoot = GameObject.Find("/UIRoot/2DCamera").GetComponent<UIRoot>();

		// The SceneManager object is parented under this one, and SoundManager is moved under it
		// so it persists too. SoundManager.inst must already exist at this point.
		var obj = new GameObject(typeof(SceneManager).ToString(), typeof(SceneManager));

		obj.transform.parent = this.gameObject.transform;
		SoundManager.inst.transform.parent = obj.transform;

		statusEffectData = new StatusEffectData();
		chatDatas = new ChatDatas();
		fixedChatMessageList = new FixedChatMessageList();
		// The template list loads its settings right after construction, before the chat manager
		// is created.
		fixedChatMessageList.LoadAllSettings();
		fixedChatManager = new FixedChatManager();
		remark_window = new RemarkWindow();
		menuIconDatas = new MenuIconDatas();

		loginBonusReceive = new LoginBonusReceive();
		guideLineManager = new GuidelineManager();    // 案内表示マネージャー

		// Load ボイス設定.
		voiceConfig = new VoiceConfig();
		voiceConfig.Load();

		// Load UIサウンド設定.
		uiSoundConfig = new UISoundConfig();
		uiSoundConfig.Load();

		voiceChatConfig = new VoiceChatConfig();
		voiceChatConfig.Load();

		// These notification flags are read once into static base-class fields at startup.
		GameSystemBase.SiegeNotifyEnable = CommonApi.LoadSiegeNotifyEnable();
		GameSystemBase.InspectionDispEnable = CommonApi.LoadInspectionDispEnable();

		GameSystemBase.RaidNotifyEnable = CommonApi.LoadUserRaidNotifyEnable();

		GameSystemBase.GuerrillaNotifyEnable = CommonApi.LoadGuerrillaQuestNotifyEnable();

		ConstElement maxSlot = GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.DEFAULT_ITEM_SLOT_CAPACITY );
		// Uses the first value of the constant entry as the slot capacity, or 2 when the entry is
		// missing. int.Parse throws if the value is not numeric.
		GameConstants.SLOT_CAP = ( maxSlot != null ) ? int.Parse(maxSlot.value[0]) : 2;

		UGUI.UIUtil.defaultFont = defaultFont;

		attackCollisionManager = new AttackCollisionManager();
		// Unity raises Application.lowMemory when the device reports memory pressure, and
		// LowMemoryWarning handles it.
		UnityEngine.Application.lowMemory += LowMemoryWarning;

		mainUISetting = new UGUI.MainUISetting();

		friendDatas = new FriendDatas();
	}

	// Every object of the scene has woken by the time Start runs: the scene's init has finished
	// (InitGameSystem, PlayerController and ShortCutManager wait for this).
	void Start()
	{
		isInitFinished = true;
	}

	void Update()
	{
		// The remark window and fixed chat update every frame, even before initialisation
		// finishes.
		remark_window.Update();
		fixedChatManager.Update();

		if (!isInitFinished)
			return;

		// Collision and status-effect updates wait until Start has set isInitFinished.
		attackCollisionManager.Update();
		statusEffectData.Update();
	}

	/// <summary>
	/// Assigned in Awake and driven from Update once initialisation is done.
	/// </summary>
	public AttackCollisionManager attackCollisionManager;

	protected float m_previousUnloadTime = 0f;

	private static long heapThreshold
	{
		get
		{
			if (_heapThreshold == 0)
				_heapThreshold = GC.GetTotalMemory(false);
			return _heapThreshold;
		}
		set
		{
			_heapThreshold = value;
		}
	}
	const long mbBase = 1024 * 1024;
	static Stopwatch heapReleaseSw = new Stopwatch();
	const long heapReleaseTimeThreshold = 5000;  // heapサイズを引き下げる試行の間隔.
	const long heapReleaseThreshold = 5 * mbBase;	// heapを解放するサイズ.
	static long _heapThreshold;	// 起動時メモリ量基準.
	static int heapReleaseTryLimit = 5;	// Heapクリア施行間隔を徐々に長くしていく時の上限回数. 上限に達したらそのまま.
	static int heapReleaseTryMax = 1;  // 同じく、最大試行回数. これを最大施行間隔回数分蓄積していく.
	static int heapReleaseTryCount;	// 最大試行回数超過分を持つ.

	static bool LateUpdateGC()
	{
		long heapSize = GC.GetTotalMemory(false);
		long releasedHeapSize = heapSize;
		bool isOver = (heapSize - heapThreshold >= heapReleaseThreshold);
		if (isOver)
		{
			heapReleaseTryCount++;
			if (heapReleaseSw.ElapsedMilliseconds > heapReleaseTimeThreshold)
			{
				heapReleaseTryCount = 0;
				heapReleaseSw.Reset();
			}

			GC.Collect();
			releasedHeapSize = GC.GetTotalMemory(false);

			// 解放量が足りないもしくは、施行回数に達したら施行回数を増やして基準を引き上げる.
			if (heapSize - releasedHeapSize < heapReleaseThreshold || heapReleaseTryCount >= heapReleaseTryMax)
			{
				heapReleaseTryCount = 0;
				heapReleaseTryMax = Mathf.Min(heapReleaseTryMax+1, heapReleaseTryLimit);
				heapThreshold = heapReleaseThreshold + heapSize;
			}
			heapReleaseSw.Restart();
		}
		return isOver;
	}

	static Stopwatch resourceUnloadSw = new Stopwatch();
	const long lowMemoryWarningThreshold = 30 * mbBase;	// 30MB.
	const float resourceUnloadInterval = 1000f * 5 * 60f;	// ５分間隔でアンロード.
	static int assetReleaseThresholdLimit = 100;     // アンロード微妙に遅く
	static int assetReleaseThreshold = 100;  // 平時アンロード間隔
	static int assetReleaseTryLimit = 1;    // 平時から微妙にアンロード間隔長く
	static int assetReleaseTryMax = 1;
	static int assetReleaseTryCount = 0;
	static UnityEngine.AsyncOperation unloadUnusedAssetsOperation;

	/// <summary>経過時間と生成数によるアンロード制御.</summary>
	static void LateUpdateUnloadResources()
	{
		if (isUnloadUnusedAsset)
			return;

		bool isTimeUp = (resourceUnloadSw.ElapsedMilliseconds >= resourceUnloadInterval);
		bool isCountOver = (avatargen.countGenerated >= assetReleaseThreshold);
		if (!(isTimeUp | isCountOver))
			return;

		UnloadUnusedAsset();
		avatargen.ResetGeneratedCount();	// アセットの生成回数をリセットする.
		resourceUnloadSw.Restart();

		if (isCountOver)
		{
			assetReleaseTryCount++;
			if (assetReleaseTryCount >= assetReleaseTryMax)
			{
				assetReleaseTryCount = 0;
				assetReleaseTryMax = Mathf.Min(assetReleaseTryMax+1, assetReleaseTryLimit);
				assetReleaseThreshold = Mathf.Min(assetReleaseThreshold + 5, assetReleaseThresholdLimit);
			}
		}
	}

	/// <summary>
	/// True while a previously started unload operation has not completed. It is false before the
	/// first unload.
	/// </summary>
	static bool isUnloadUnusedAsset { get { return unloadUnusedAssetsOperation != null && !unloadUnusedAssetsOperation.isDone; } }
	/// <summary>
	/// Returns false when an unload is already pending and no new one was started.
	/// </summary>
	public static bool UnloadUnusedAsset()
	{
		var op = UnloadUnusedAssetAsync();
		return op != null;
	}
	/// <summary>
	/// Returns null instead of starting a second unload while one is still running. Otherwise it
	/// stores the new operation so later calls can see that it is pending.
	/// </summary>
	public static UnityEngine.AsyncOperation UnloadUnusedAssetAsync()
	{
		if (isUnloadUnusedAsset){
			return null;
		}
		unloadUnusedAssetsOperation =  UnityEngine.Resources.UnloadUnusedAssets();
		return unloadUnusedAssetsOperation;
	}

	/// <summary>一定間隔毎のメモリチェック.</summary>
	void LateUpdate()
	{
		if(isUnloadUnusedAsset)
		{
			return ;
		}

		if(lowMemoryCheckSw.ElapsedMilliseconds < lowMemoryCheckInterval)
		{
			return ;
		}
		lowMemoryCheckSw.Restart();
    }

    static Stopwatch lowMemoryCheckSw = new Stopwatch();
    const float lowMemoryCheckInterval = 1000f;

    /// <summary>
    /// Collects managed garbage first, then requests an asset unload. The unload is skipped if one
    /// is already pending.
    /// </summary>
    void LowMemoryWarning()
	{
		System.GC.Collect();
		UnloadUnusedAsset();
	}
}
