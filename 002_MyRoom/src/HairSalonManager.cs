/*
 * Runs the hair salon as a temporary scene over the current field. Awake saves the field's render
 * and light probe settings. Start blacks out the screen, loads a background map and character
 * model far below the field, swaps cameras and opens the menu. While it is open, Update turns the
 * model and moves the map camera whenever StartZoomIn or StartZoomOut is accepted. Close swaps the
 * cameras back behind a fade, restores the saved settings and destroys everything it created,
 * including this manager.
 */
using System.Collections;
using UnityEngine;
using UGUI;

/// <summary>
/// ヘアーサロンマネージャー
/// </summary>
public class HairSalonManager : MonoBehaviour {
	static HairSalonManager inst = null;
	public static HairSalonManager Instance { get { return inst; } }

	private const float BLACK_OUT_TIME = 0.2f;  // ブラックアウトの時間
	private const float CAMERA_MOVE_TIME = 0.3f;	// カメラの移動時間
	private Camera m_MapCamera;											// マップカメラ
	private Camera m_MainCamera;										// メインカメラ
	private GameObject m_BackMap;										// 背景用のマップ
	private GameObject m_CharaModel;                                    // キャラクターモデル
	private PlayerCamera m_PlayerCam;                                   // プレイヤーカメラ
	private FieldPlayerController m_ModelFPC = null;					// キャラクターモデルのフィールドプレイヤー.ﾞ
	private bool m_isRotate; public bool IsRotate { get{ return m_isRotate;} set{ m_isRotate = value;} }	// タッチでキャラ回転させるか
	private TouchManager m_TouchMane;									// タッチ情報管理クラス
	private SceneRenderSettings m_MainMapRenderSetting = null;			// メインマップのライト設定
	private HairSalonMenu m_Menu;										// ウィンドウ.ﾞ 
	private SceneLightProbes m_MainMapLightProbes = null;				// メインマップのライトプローブ設定
	public FieldPlayerController Model { get { return m_ModelFPC; } }	// モデル.ﾞ
	private static bool m_IsDebug; public static bool IsDebug { get { return m_IsDebug; } set { m_IsDebug = value; } }									// デバッグモード	
	/// <summary>
	/// Overwritten by StartMoveCamera on every zoom request, so a value set from outside only lasts
	/// until the next move.
	/// </summary>
	public Vector3 m_StartLerpCameraPos;								// カメラの初期地点
	private Vector3 m_EndLerpCameraPos;									// カメラのゴール地点
	private float m_StartTime;											// カメラを動かし始める時間
	private bool m_isCameraMoving; public bool IsCameraMoving { get { return m_isCameraMoving; } }	// カメラが移動中か
	private bool m_isZoomIn;                                            // 今ズームインしているか
	private readonly Vector3 ZOOM_CAMERA_POS		= new Vector3(3.59f	, 0.7f	, 12.8f);		// ズームインしているカメラの位置
	private readonly Vector3 START_CAMERA_POS	= new Vector3(3.62f	, 0.6f	, 13.4f);		// カメラスタートの位置

	//-----------------------------------.ﾞ
	//パブリック関数.ﾞ
	//-----------------------------------

	/// <summary>
	///	生成.ﾞ 
	/// </summary>
	public static HairSalonManager Create() 
	{
		// Awake runs inside Instantiate, so Instance already points at the new manager when this
		// returns; Start and the loading sequence run on a later frame.
		GameObject go = Instantiate( Resources.Load("SelectedContents/46_HairSalon/Prefab/HairSalonManager") ) as GameObject;
		return go.GetComponent<HairSalonManager>();
	}

	//-----------------------------------
	//プライベート関数.ﾞ
	//-----------------------------------
	
	//
	// 起動時
	//
	void Awake()
	{
		m_isRotate = false;
		inst = this;
		m_TouchMane = CommonUtilBase.FindUnityComponent<TouchManager>();	// タッチ情報管理クラス作成.ﾞ

		GameObject obj = new GameObject();
		obj.name = "HairSalonSeting";

		// Snapshot of the field's current render settings, kept on its own object so
		// CloseWindowTask can restore them after the salon map has been shown.
		m_MainMapRenderSetting = obj.AddComponent<SceneRenderSettings>();
		m_MainMapRenderSetting.FromRenderSettings();

		FieldElement element = GlobalResources.GLOBAL_RESOURCES.fieldData.find(NetManager.inst.channelFieldNo);

		// Only the last segment of the landscape path is used, as a name prefix checked against
		// every GameObject in the scene; each match holding a SceneRenderSettings overwrites the
		// snapshot, so the last match found wins.
		string[] str = element.landscape.Split('/');
		if(str !=  null && str.Length > 0)
		{
			string ss = str[str.Length - 1];

			GameObject[] objectArray = FindObjectsOfType<GameObject>();
			for (int i = 0; i < objectArray.Length; i++) 
			{ 
                GameObject o = objectArray[i];
				if(o.name.StartsWith(ss))
				{
					SceneRenderSettings ls = o.transform.GetComponentInChildren<SceneRenderSettings>();	
					if(ls != null)
					{
						RenderSettingCopy(m_MainMapRenderSetting, ls);
					}
				}
			}
		}
		
		// Light probes are saved the same way and reapplied in CloseWindowTask.
		m_MainMapLightProbes = new GameObject().AddComponent<SceneLightProbes>();
		m_MainMapLightProbes.SaveLightProbesSetting();
		m_MainMapLightProbes.gameObject.name = "HairSuronLightProbes";
	}

	//
	// ライト設定のコピー
	//
	public void RenderSettingCopy(SceneRenderSettings set1 , SceneRenderSettings set2)
	{
    	// Copies only the fog, ambient, skybox, halo and flare fields; other SceneRenderSettings
    	// members of set1 keep their values.
    	set1.fog = set2.fog;
    	set1.fogMode = set2.fogMode;
    	set1.fogColor = set2.fogColor;
    	set1.fogDensity = set2.fogDensity;
    	set1.fogStartDistance = set2.fogStartDistance;
    	set1.fogEndDistance = set2.fogEndDistance;
    	set1.ambientLight = set2.ambientLight;
    	set1.skybox = set2.skybox;
    	set1.haloStrength = set2.haloStrength;
    	set1.flareStrength = set2.flareStrength; 
	}

	//
	// スタート
	//
	IEnumerator Start()
	{
		// UGUIが開いてたら消す
		UIManager.MainUIVisible = false;
		SceneManager.invalidGamePlay = true;
		CommonUtilBase.CreateConnectDialog();
		yield return FadeView.instance.FadeOutTask(BLACK_OUT_TIME);
		yield return Init();
		CommonUtilBase.DeleteConnectDialog();
		FadeView.instance.FadeIn(BLACK_OUT_TIME);
	}

	//
	// 更新
	// 
	void Update()
	{
		if(m_isRotate == true)
		{
			if(m_CharaModel != null)
			{
				float deltaAngle = 0f;
				// Horizontal drag is scaled so a full screen width is one turn: dragging 480 px on
				// a 1920 px wide screen gives 90 degrees, applied negated.
				deltaAngle = 360.0f * m_TouchMane.deltaMousePos.x / (float)Screen.width;					
				m_CharaModel.transform.Rotate(Vector3.up , -deltaAngle );
			}
		}

		if(m_CharaModel != null)
		{
			int direction = 0;

			// Checked in this order, so L wins over K and keys win over the stick; either input
			// turns the model at 180 degrees per second.
			if(Input.GetKey(KeyCode.L))
			{
				direction = 1;
			}
			else if(Input.GetKey(KeyCode.K))
			{
				direction = -1;
			}
			else if(PadController.inst.isDown(ControllerAnalogSticks.R_RIGHT))
			{
				direction = 1;
			}
			else if(PadController.inst.isDown(ControllerAnalogSticks.R_LEFT))
			{
				direction = -1;
			}

			if(direction == 1)
			{
				m_CharaModel.transform.Rotate(Vector3.up , -180 * Time.deltaTime);
			}
			else if(direction == -1)
			{
				m_CharaModel.transform.Rotate(Vector3.up , 180 * Time.deltaTime);
			}
		}

		if(m_isCameraMoving == true)
		{
			// With CAMERA_MOVE_TIME 0.3, a move 0.15 s old gives 0.5 and the camera sits halfway;
			// Vector3.Lerp clamps values above 1.
			float fractionOfJourney = (Time.time - m_StartTime) / CAMERA_MOVE_TIME;
			m_MapCamera.transform.localPosition = Vector3.Lerp(m_StartLerpCameraPos, m_EndLerpCameraPos, fractionOfJourney);

			if(fractionOfJourney > 1.0f)
			{
				m_MapCamera.transform.localPosition = m_EndLerpCameraPos;
				m_isCameraMoving = false;
				// The zoom state flips only when a move ends, so during a move it still describes
				// the old position.
				m_isZoomIn = !m_isZoomIn;
			}
		}
	}

	//
	// 初期化
	//
	IEnumerator Init()
	{
		bool isLoad = true;
		// LoadMap reports false when loading has finished, which ends the wait below.
		StartCoroutine(LoadMap((result) =>{
			isLoad = result;
		}));

		while(isLoad == true)
		{
			yield return null;
		}
		
		yield return AvatarModelCreate();

		CreateWindow();
	}

	//-------------------------------------------
	// マップをロード
	//-invoke => マップのロード終了通知
	//-------------------------------------------
	IEnumerator LoadMap(System.Action<bool> dst)
	{
		m_MainCamera = Camera.main;					// メインカメラを保持しておく

		m_BackMap = (GameObject)Instantiate(Resources.Load(Module.gxn<string>(3618054121u)));
		// Placed 3000 units below the field so it does not overlap the field's own scenery; the
		// character model is shifted down by the same amount.
		m_BackMap.transform.localPosition = new Vector3(0.0f , -3000.0f , 0.0f); // 背景用のマップを入れる

		m_MapCamera = m_BackMap.transform.GetComponentInChildren<Camera>();
		// Clears the UI layers from the map camera's culling mask, so this camera draws only the
		// scene.
		m_MapCamera.cullingMask &=~(1 << TorrelixLayerMask.inst.UGUI | 1 << TorrelixLayerMask.inst.UI | 1 << TorrelixLayerMask.inst.WORK | 1 << TorrelixLayerMask.inst.FULLSCREEN_UI | 1 << TorrelixLayerMask.inst.OVERLAY_UI);

		PlayerController.inst.gameObject.GetComponent<AudioListener>().enabled = false;

		// The field's camera, player camera and the player's audio listener stay off until
		// CloseWindowTask turns them back on.
		m_MainCamera.enabled = false;
		PlayerCamera.inst.enabled = false;
		m_MapCamera.transform.localPosition = START_CAMERA_POS;
		m_MapCamera.transform.localRotation = Quaternion.Euler(1.738f , 183.588f , 359.646f);

		PlayerController.inst.SetLightDirection(); 	// 方角設定

		dst(false);

		yield break;
	}

	//
	// アバターを作る
	//
	IEnumerator AvatarModelCreate()
	{
		// キャラクターを作る
		m_CharaModel = Instantiate((GameObject)Resources.Load(Module.gxp<string>(569849648u)));
		m_ModelFPC = m_CharaModel.transform.Find(Module.gxm<string>(2925594957u)).GetComponent<CharacterSelectPlayer>();

		// キャラが宙に浮いているので上からの配置
		Vector3 localPosition = m_CharaModel.transform.localPosition;
		localPosition.y -= 3000.0f;
		m_CharaModel.transform.localPosition = localPosition;
	
		AvatarDisplay ad = (AvatarDisplay)PlayerController.inst.GetAvatar.Clone();
		ad.head_id = 0;
		ad.head_id_org = 0;

		yield break;
	}

	//
	// 終了
	//
	public IEnumerator Close()
	{
		yield return StartCoroutine(CloseWindowTask());
	}

	//
	// カメラのズームの開始命令.ﾞ
	//
	public bool StartZoomIn()
	{
		// Refused while a move is running or when already zoomed in, so repeated requests cannot
		// restart the lerp midway.
		if(m_isZoomIn == false && m_isCameraMoving == false)
		{
			StartMoveCamera(START_CAMERA_POS , ZOOM_CAMERA_POS);

			return true;
		}
		return false;
}

	//
	// カメラのズームの戻りの開始命令.ﾞ
	//
	public bool StartZoomOut()
	{
		// Mirror of StartZoomIn: accepted only when zoomed in and the camera is still.
		if(m_isZoomIn == true && m_isCameraMoving == false)
		{
			StartMoveCamera(ZOOM_CAMERA_POS , START_CAMERA_POS);
			return true;
		}
		return false;
	}

	//
	// カメラを動かすスタート
	//
	private void StartMoveCamera(Vector3 startPos , Vector3 endPos)
	{
		m_StartTime = Time.time;

		m_StartLerpCameraPos = startPos;
		m_EndLerpCameraPos = endPos;
		m_isCameraMoving = true;
	}

	//
	// ウィンドウが閉じる時の処理
	//
	IEnumerator CloseWindowTask()
	{
		m_isRotate = false;

		// The screen is black before the cameras swap back and objects are destroyed, so the
		// switch is not visible.
		yield return FadeView.instance.FadeOutTask(BLACK_OUT_TIME);

		if(m_Menu != null){
			Destroy(m_Menu.gameObject);
		}
		m_Menu = null;

		m_MainCamera.enabled = true;
		m_MapCamera.enabled = false;
		PlayerCamera.inst.enabled = true;
		PlayerController.inst.gameObject.GetComponent<AudioListener>().enabled = true;	

		// Reapplies the render settings and light probes captured in Awake.
		m_MainMapRenderSetting.ToRenderSettings();
		m_MainMapLightProbes.SetLightProbes();

		if(m_BackMap != null){
			DestroyImmediate(m_BackMap);
		}
		if(m_CharaModel != null){
			DestroyImmediate(m_CharaModel);
		}
		m_CharaModel = null;

		yield return FadeView.instance.FadeInTask(BLACK_OUT_TIME);

		// UGUIが開いてたら復活
		UIManager.MainUIVisible = true;
		SceneManager.invalidGamePlay = false;

		// The settings holders are destroyed only after the restore and fade-in above, which still
		// use them.
		if(m_MainMapRenderSetting != null){
			DestroyImmediate(m_MainMapRenderSetting.gameObject);
		}
		if(m_MainMapLightProbes != null){
			Destroy(m_MainMapLightProbes.gameObject);
		}

		// Cleared before the manager destroys itself, so Instance no longer returns this manager
		// once closing completes.
		inst = null;
		DestroyImmediate(this.gameObject);
	}

	//
	//	ウィンドウ生成
	//
	void CreateWindow()
	{
		m_Menu = HairSalonMenu.Create();
	}
}
