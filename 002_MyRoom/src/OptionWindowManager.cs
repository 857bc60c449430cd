/*
 * Runs an options screen made of a menu window and five settings panels (graphics, sound, control,
 * chat, minimap), which are created as UI objects when it starts and destroyed on either close
 * path. Start asks the server for the shortcut page limit. CreateWindow then builds the windows,
 * LoadSetting fills them with defaults or stored values and records the "before" values, and
 * AddFocus wires pad or keyboard focus between the menu and the panels. One panel is shown at a
 * time; m_NowObj tracks it and the Change* methods swap it. CloseAll pushes every panel's values
 * into the running game systems, saves them and may start a relogin, while CloseNotSave destroys
 * everything without saving and re-reads the sound configs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Both close paths destroy this.gameObject, so anything else placed on the same object goes with
/// it.
/// </summary>
public class OptionWindowManager : MonoBehaviour
{
	/// <summary>
	/// Public, but CreateWindow overwrites each of these with the component taken from the object
	/// it creates, so any value assigned before Start does not survive.
	/// </summary>
	public OptionSelectWindow m_SelectCom;
	public OptionGraphicSettingWindow m_GraphicCom;
	public OptionControlSettingWindow m_ControlCom;
	public OptionSoundSettingWindow m_SoundCom;
	public OptionChatSettingWindow m_ChatCom;
	public OptionMiniMapSettingWindow m_MiniMapCom;

	/// <summary>
	/// Root objects of the six windows; they are owned here and destroyed by both CloseNotSave and
	/// CloseAllTask.
	/// </summary>
	private GameObject m_SelectObj = null;
	private GameObject m_GraphicObj = null;
	private GameObject m_ControlObj = null;
	private GameObject m_SoundObj = null;
	private GameObject m_ChatObj = null;
	private GameObject m_MiniMapObj = null;
	/// <summary>
	/// The settings panel currently shown. CreateWindow sets it to the graphics panel, each Change*
	/// method moves it, and ChangeDefault switches on its object name.
	/// </summary>
	private GameObject m_NowObj = null;
	/// <summary>
	/// Busy flag. It is set while ChangeDefault's dialog is open and by CloseAllTask, which never
	/// clears it because it ends by destroying this object; ChangeDefault returns at once while it
	/// is set.
	/// </summary>
	private bool m_isUpdateTask = false;

	/// <summary>
	/// Values captured in LoadSetting, before the user edits anything, that CloseAllTask and
	/// IsEffectQualityChange compare against to tell what changed.
	/// </summary>
	private OptionGraphicSettingWindow.GraphicsQuality	preGQuality;
	private GraphicsQualityDetailAccess.DetailElements	preGQCustom;
	private GraphicsQualityDetailAccess.DETAIL_CATEGORY preEffQuality;
	/// <summary>
	/// Server-provided limit on shortcut pages, fetched in Start before the windows exist; it stays
	/// 0 if the callback never runs, and 0 turns off the clamp in LoadSetting.
	/// </summary>
	private int			m_ShortcutPageMax;
	private string		m_voicePackId;
	private ScreenResolution.ScreenSizeType	preScreenSizeType;

	/// <summary>
	/// Localised labels keyed by (int)TEXT_KEY, filled once in Awake.
	/// </summary>
	public CompactDictionary<int, string> m_TextDict;

	public bool IsUpdateTask
	{
		get { return this.m_isUpdateTask; }
		set { this.m_isUpdateTask = value; }
	}

	public int ShortcutPageMax
	{
		get { return this.m_ShortcutPageMax; }
	}

	/// <summary>
	/// Compares the effect level of the current quality choice with preEffQuality. A CUSTOM choice
	/// takes the level from its own custom elements, and any preset looks it up through
	/// SceneManager. CloseAllTask reads this after the relogin dialog, so a declined quality change
	/// has already been reverted when it runs.
	/// </summary>
	private bool IsEffectQualityChange
	{
		get
		{
			GraphicsQualityDetailAccess.DETAIL_CATEGORY	nowEffQuality;
			if( this.m_GraphicCom.m_Setting.gQuality == OptionGraphicSettingWindow.GraphicsQuality.CUSTOM )
			{
				nowEffQuality = this.m_GraphicCom.m_Setting.gqCustomElements.effect;
			}
			else
			{
				var detail = SceneManager.inst.GetGraphicQualityDetailElements(this.m_GraphicCom.m_Setting.gQuality);
				nowEffQuality = detail.effect;
			}
			return (preEffQuality != nowEffQuality);
		}
	}

	/// <summary>
	/// Values must stay consecutive from 0: LoadText adds keys 0 to count-1 and then indexes with
	/// (int)TEXT_KEY, so an explicit value outside that range would not be among the keys it adds.
	/// </summary>
	public enum TEXT_KEY
	{
		OPTION_MENU_TITLE = 0,

		MENU_GRAPHIC,
		MENU_SOUND,
		MENU_CTRL,
		MENU_CHAT,
		MENU_MINIMAP,
		MENU_DEFAULT,
		MENU_DECIDE,

		GRAPHIC_SET_TITLE,
		SOUND_SET_TITLE,
		CTRL_SET_TITLE,
		CHAT_SET_TITLE,
		MINIMAP_SET_TITLE,

		G_DISP_PERSON,
		G_DISP_DIST,
		G_DISP_NAME,
		LARGE,
		MIDDLE,
		SMALL,
		NONE,
		ALL_DISP,
		NON_DISP,
		PARTY_ONLY,
		EFFECT,

		C_BATTLE_STYLE,
		C_CAM_ROTEATE,
		C_CAM_TYPE,
		C_PAD_SIZE_TYPE,
		C_STYLE_SUPPORT,
		C_STYLE_FREE,
		C_SUPPORT_DESC,
		C_FREE_DESC,
		C_TYPE,
		C_SIZE_TYPE,

		CH_DISP_NUM,
		CH_ALPHA,
		CH_CHAT_TYPE,
		INPUT,
		FIXED,

		NON_INDICATION,
		M_DISP,
		M_SCALE,
		M_ALPHA,

		DEF_CONF_TITLE,
		DE_CONF_MSG,
		YES,
		NO,
		ON,
		OFF,

		G_Q_LABEL,
		G_Q_HIGHEST,
		G_Q_HIGH,
		G_Q_MID,
		G_Q_LOW,
		G_Q_CUSTOM,
		G_Q_DIA_TITLE,
		G_Q_DIA_MSG,
		G_Q_CACHE_TITLE,
		G_Q_CACHE_COMFIRM,
		G_Q_CACHE_BTN,
		ONE,
		TWO
	}

	//--------------------------------------------------
	// テキスト読み込み
	//--------------------------------------------------
	private void LoadText()
	{
		m_TextDict = new CompactDictionary<int, string>();

		// Seeds one empty string per enum member, keys 0 to N-1, so every (int)TEXT_KEY value is
		// present before the assignments below overwrite it.
		for( int num = 0; num < System.Enum.GetNames(typeof(TEXT_KEY)).Length; num++ )
		{
			string txt = "";

			m_TextDict.Add( num, txt );
		}

		// Every TEXT_KEY member is assigned somewhere in this list, so none keeps its empty seed;
		// the order of the lines does not matter.
		m_TextDict[(int)TEXT_KEY.MENU_GRAPHIC] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_TITEL_GRAPHIC);
		m_TextDict[(int)TEXT_KEY.MENU_SOUND] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_TITEL_SOUND);
		m_TextDict[(int)TEXT_KEY.MENU_CTRL] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_TITEL_CTRL);
		m_TextDict[(int)TEXT_KEY.G_DISP_PERSON] = StringTable.GetStringTable(StringTable.TableData.WINDOW_OPT_DISP_PERSON);
		m_TextDict[(int)TEXT_KEY.G_DISP_DIST] = StringTable.GetStringTable(StringTable.TableData.WINDOW_OPT_DISP_DISTANCE);
		m_TextDict[(int)TEXT_KEY.G_DISP_NAME] = StringTable.GetStringTable(StringTable.TableData.WINDOW_OPT_DISP_NAME);
		m_TextDict[(int)TEXT_KEY.C_CAM_ROTEATE] = StringTable.GetStringTable(StringTable.TableData.WINDOW_OPT_CONTROL_CAM_ROTATE);
		m_TextDict[(int)TEXT_KEY.C_CAM_TYPE] = StringTable.GetStringTable(StringTable.TableData.WINDOW_OPT_CONTROL_CAM_TYPE);
		m_TextDict[(int)TEXT_KEY.C_PAD_SIZE_TYPE] = StringTable.GetStringTable(StringTable.TableData.WINDOW_OPT_CONTROL_PAD_SIZE_TYPE);
		m_TextDict[(int)TEXT_KEY.C_STYLE_SUPPORT] = StringTable.GetStringTable(StringTable.TableData.WINDOW_OPT_CONTROL_BATLE_STYLE_SUPPORT);
		m_TextDict[(int)TEXT_KEY.C_STYLE_FREE] = StringTable.GetStringTable(StringTable.TableData.WINDOW_OPT_CONTROL_BATLE_STYLE_FREE);
		m_TextDict[(int)TEXT_KEY.C_SIZE_TYPE] = StringTable.GetStringTable(StringTable.TableData.WINDOW_OPT_CONTROL_SIZE_TYPE);
		m_TextDict[(int)TEXT_KEY.CH_DISP_NUM] = StringTable.GetStringTable(StringTable.TableData.WINDOW_OPT_CHAT_DISP_NUM);
		m_TextDict[(int)TEXT_KEY.CH_ALPHA] = StringTable.GetStringTable(StringTable.TableData.WINDOW_OPT_CHAT_ALPHA);
		m_TextDict[(int)TEXT_KEY.CH_CHAT_TYPE] = StringTable.GetStringTable(StringTable.TableData.WINDOW_OPT_CHAT_CHAT_TYPE);
		m_TextDict[(int)TEXT_KEY.NON_INDICATION] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_MINIMAP_NON_INDICATION);
		m_TextDict[(int)TEXT_KEY.M_DISP] = StringTable.GetStringTable(StringTable.TableData.WINDOW_OPT_MINIMAP_M_DISP);
		m_TextDict[(int)TEXT_KEY.M_SCALE] = StringTable.GetStringTable(StringTable.TableData.WINDOW_OPT_MINIMAP_M_SCALE);
		m_TextDict[(int)TEXT_KEY.M_ALPHA] = StringTable.GetStringTable(StringTable.TableData.WINDOW_OPT_MINIMAP_M_ALPHA);
		m_TextDict[(int)TEXT_KEY.DEF_CONF_TITLE] = StringTable.GetStringTable(StringTable.TableData.WINDOW_OPT_DEFALT_CONFIRM_TITLE);
		m_TextDict[(int)TEXT_KEY.DE_CONF_MSG] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_DEFALUT_CONFIRM_MSG);
		m_TextDict[(int)TEXT_KEY.YES] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_YES);
		m_TextDict[(int)TEXT_KEY.NO] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_NO);
		m_TextDict[(int)TEXT_KEY.ON] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_ON);
		m_TextDict[(int)TEXT_KEY.OFF] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_OFF);
		m_TextDict[(int)TEXT_KEY.SMALL] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_SMALL);
		m_TextDict[(int)TEXT_KEY.MIDDLE] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_MIDDLE);
		m_TextDict[(int)TEXT_KEY.LARGE] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_LARGE);
		m_TextDict[(int)TEXT_KEY.NONE] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_NONE);
		m_TextDict[(int)TEXT_KEY.EFFECT] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_EFFECT);
		m_TextDict[(int)TEXT_KEY.MENU_MINIMAP] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_TITEL_MINIMAP);
		m_TextDict[(int)TEXT_KEY.MENU_CHAT] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_TITEL_CHAT);
		m_TextDict[(int)TEXT_KEY.ALL_DISP] = StringTable.GetStringTable(StringTable.TableData.ALL_DISP);
		m_TextDict[(int)TEXT_KEY.NON_DISP] = StringTable.GetStringTable(StringTable.TableData.NON_DISP);
		m_TextDict[(int)TEXT_KEY.PARTY_ONLY] = StringTable.GetStringTable(StringTable.TableData.PARTY_ONLY);
		m_TextDict[(int)TEXT_KEY.G_Q_LABEL] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_QUALITY_ITEM_NAME);
		m_TextDict[(int)TEXT_KEY.G_Q_HIGHEST] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_QUALITY_FIXED_HIGEST);
		m_TextDict[(int)TEXT_KEY.G_Q_HIGH] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_QUALITY_FIXED_HIGH);
		m_TextDict[(int)TEXT_KEY.G_Q_MID] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_QUALITY_FIXED_MID);
		m_TextDict[(int)TEXT_KEY.G_Q_LOW] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_QUALITY_FIXED_LOW);
		m_TextDict[(int)TEXT_KEY.G_Q_CUSTOM] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_QUALITY_FIXED_CUSTOM);
		m_TextDict[(int)TEXT_KEY.G_Q_DIA_TITLE] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_QUALITY_RELOGIN_YESNO_DIALOG_TITLE);
		m_TextDict[(int)TEXT_KEY.G_Q_DIA_MSG] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_QUALITY_RELOGIN_YESNO_DIALOG_TEXT);
		m_TextDict[(int)TEXT_KEY.G_Q_CACHE_TITLE] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_QUALITY_CACHE_DELETE);
		m_TextDict[(int)TEXT_KEY.G_Q_CACHE_COMFIRM] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_QUALITY_CACHE_DELETE_FINISH);
		m_TextDict[(int)TEXT_KEY.G_Q_CACHE_BTN] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_QUALITY_CACHE_DELETE_OK);
		m_TextDict[(int)TEXT_KEY.OPTION_MENU_TITLE] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_TITLE);
		m_TextDict[(int)TEXT_KEY.MENU_DEFAULT] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_DEFAULT);
		m_TextDict[(int)TEXT_KEY.MENU_DECIDE] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_DECIDE);
		m_TextDict[(int)TEXT_KEY.GRAPHIC_SET_TITLE] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_GRAPHIC_SET_TITLE);
		m_TextDict[(int)TEXT_KEY.SOUND_SET_TITLE] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_SOUND_SET_TITLE);
		m_TextDict[(int)TEXT_KEY.CTRL_SET_TITLE] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_CTRL_SET_TITLE);
		m_TextDict[(int)TEXT_KEY.CHAT_SET_TITLE] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_CHAT_SET_TITLE);
		m_TextDict[(int)TEXT_KEY.MINIMAP_SET_TITLE] = StringTable.GetStringTable(StringTable.TableData.OPTION_WINDOW_MINIMAP_SET_TITLE);
		m_TextDict[(int)TEXT_KEY.C_BATTLE_STYLE] = StringTable.GetStringTable(StringTable.TableData.WINDOW_OPT_CONTROL_BATTLE_STYLE);
		m_TextDict[(int)TEXT_KEY.C_SUPPORT_DESC] = StringTable.GetStringTable(StringTable.TableData.WINDOW_OPT_CONTROL_SUPPORT_DESC);
		m_TextDict[(int)TEXT_KEY.C_FREE_DESC] = StringTable.GetStringTable(StringTable.TableData.WINDOW_OPT_CONTROL_FREE_DESC);
		m_TextDict[(int)TEXT_KEY.C_TYPE] = StringTable.GetStringTable(StringTable.TableData.WINDOW_OPT_CONTROL_TYPE);
		m_TextDict[(int)TEXT_KEY.INPUT] = StringTable.GetStringTable(StringTable.TableData.WINDOW_OPT_CHAT_INPUT);
		m_TextDict[(int)TEXT_KEY.FIXED] = StringTable.GetStringTable(StringTable.TableData.WINDOW_OPT_CHAT_FIXED);
		// Numbers after C_TYPE on the camera type button.
		m_TextDict[(int)TEXT_KEY.ONE] = "1";
		m_TextDict[(int)TEXT_KEY.TWO] = "2";
	}

	// -------------------------------------------------
	// Desc : 生成
	// -------------------------------------------------
	void Awake()
	{
		// Awake runs before Start, so the labels exist before any window is created or any dialog
		// reads its text.
		this.LoadText();
	}

	// -------------------------------------------------
	// Desc : 開始
	// -------------------------------------------------
	IEnumerator Start()
	{
		// Without a title window open, the main UI is hidden here. Both close paths undo this the
		// same way: they reopen the title window if one exists and show the main UI otherwise.
		if( TitleWindowExec.m_instance == null )
		{
			UIManager.MainUIVisible = false;
		}
		m_NowObj = null;

		// A connect dialog covers the server query. The page limit has to arrive before
		// CreateWindow, because LoadSetting clamps saved page counts against it.
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.GetShortcutPageMax( (dst)=>
		{
			// Runs inside the server call's callback; if it is never called, the limit stays 0.
			this.m_ShortcutPageMax = dst;
		}, this );
		CommonUtilBase.DeleteConnectDialog();

		// Yielding keeps Start running until the windows, settings and focus are all set up.
		yield return this.CreateWindow();
	}

	// -------------------------------------------------
	// Desc : ウィンドウ生成
	// -------------------------------------------------
	IEnumerator CreateWindow()
	{
		// Each window is instantiated and its component taken. ChangeDefault matches m_NowObj.name
		// against "GraphicSetting", "SoundSetting", "ControlSetting", "ChatSetting" and
		// "MiniMapSetting".
		this.m_SelectObj = CommonApiBase.CreateUi( "OptionSelectWindow", "OptionSelectWindow" );
		this.m_SelectCom = this.m_SelectObj.GetComponent<OptionSelectWindow>();

		this.m_GraphicObj = CommonApiBase.CreateUi( "GraphicSetting", "GraphicSetting" );
		this.m_GraphicCom = this.m_GraphicObj.GetComponent<OptionGraphicSettingWindow>();
		this.m_SoundObj = CommonApiBase.CreateUi( "SoundSetting", "SoundSetting" );
		this.m_SoundCom = this.m_SoundObj.GetComponent<OptionSoundSettingWindow>();
		this.m_ControlObj = CommonApiBase.CreateUi( "ControlSetting", "ControlSetting" );
		this.m_ControlCom = this.m_ControlObj.GetComponent<OptionControlSettingWindow>();
		this.m_ChatObj = CommonApiBase.CreateUi( "ChatSetting", "ChatSetting" );
		this.m_ChatCom = this.m_ChatObj.GetComponent<OptionChatSettingWindow>();
		this.m_MiniMapObj = CommonApiBase.CreateUi( "ChatSetting", "MiniMapSetting" );
		this.m_MiniMapCom = this.m_MiniMapObj.GetComponent<OptionMiniMapSettingWindow>();

		// Every window gets a back-reference to this manager before any settings are loaded into
		// it.
		this.m_SelectCom.SetManager( this );
		this.m_GraphicCom.SetManager( this );
		this.m_SoundCom.SetManager( this );
		this.m_ControlCom.SetManager( this );
		this.m_ChatCom.SetManager( this );
		this.m_MiniMapCom.SetManager( this );

		// Every panel except graphics is hidden, so graphics is shown first, matching m_NowObj
		// below; the menu window stays active.
		CommonUtilBase.SetActiveRecursively( this.m_ChatObj, false );
		CommonUtilBase.SetActiveRecursively( this.m_SoundObj, false );
		CommonUtilBase.SetActiveRecursively( this.m_ControlObj, false );
		CommonUtilBase.SetActiveRecursively( this.m_MiniMapObj, false );

		m_NowObj = m_GraphicObj;

		// Focus is wired only after the settings are loaded and shown.
		yield return this.LoadSetting();

		this.AddFocus();
	}

	// -------------------------------------------------
	// Desc : フォーカス設定
	// -------------------------------------------------
	private void AddFocus()
	{
		// The menu gets its focus component first and acts as the hub, because every panel's
		// cancel handler sends focus back to it.
		UIFocusableComponent selCom = UIFocusableComponent.CreateAndSetFocus( this.m_SelectCom.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.m_SelectCom.gameObject );
		// Moving the cursor onto a menu item sends it "Execute" at once. The buttons named
		// DefaultButton and DecideButton are skipped, so landing on them sends nothing.
		selCom.OnCursorMoveAction = (obj)=>
		{
			if( obj != null )
			{
				if( obj.name != "DefaultButton" && obj.name != "DecideButton" )
				{
					obj.SendMessage( "Execute" );
				}
			}
		};
		UIFocusableComponent graCom = UIFocusableComponent.CreateAndSetFocus( this.m_GraphicCom.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.m_GraphicCom.gameObject );
		graCom.onCancelKeyAction = ()=>
		{
			UIFocusManager.RequestFocus( selCom );
		};
		// After the component's own extra input check, ScrollFocusEx scrolls the panel so the
		// newly selected item stays inside the visible area.
		graCom.CheckExInputAction = ()=>
		{
			graCom.CheckEXInput();
			this.ScrollFocusEx( graCom );
		};
		UIFocusableComponent sndCom = UIFocusableComponent.CreateAndSetFocus( this.m_SoundCom.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.m_SoundCom.gameObject );
		sndCom.onCancelKeyAction = ()=>
		{
			UIFocusManager.RequestFocus( selCom );
		};
		sndCom.CheckExInputAction = ()=>
		{
			sndCom.CheckEXInput();
			this.ScrollFocusEx( sndCom );
		};
		UIFocusableComponent ctlCom = UIFocusableComponent.CreateAndSetFocus( this.m_ControlCom.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.m_ControlCom.gameObject );
		ctlCom.onCancelKeyAction = ()=>
		{
			UIFocusManager.RequestFocus( selCom );
		};
		ctlCom.CheckExInputAction = ()=>
		{
			ctlCom.CheckEXInput();
			this.ScrollFocusEx( ctlCom );
		};
		UIFocusableComponent chaCom = UIFocusableComponent.CreateAndSetFocus( this.m_ChatCom.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.m_ChatCom.gameObject );
		chaCom.onCancelKeyAction = ()=>
		{
			UIFocusManager.RequestFocus( selCom );
		};
		chaCom.CheckExInputAction = ()=>
		{
			chaCom.CheckEXInput();
			this.ScrollFocusEx( chaCom );
		};
		// The minimap panel gets a cancel handler but no CheckExInputAction, so ScrollFocusEx
		// never runs for it.
		UIFocusableComponent minCom = UIFocusableComponent.CreateAndSetFocus( this.m_MiniMapCom.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.m_MiniMapCom.gameObject );
		minCom.onCancelKeyAction = ()=>
		{
			UIFocusManager.RequestFocus( selCom );
		};

		// Submit on MenuButton0 to MenuButton4 moves focus into the graphics, sound, control, chat
		// or minimap panel, in that order. Any other name, or a null object, leaves focus on the
		// menu.
		selCom.onSubmitKeyAction = (obj)=>
		{
			if( obj == null )
			{
				return;
			}
			switch( obj.name )
			{
			case "MenuButton0":
				UIFocusManager.RequestFocus( graCom );
				break;
			case "MenuButton1":
				UIFocusManager.RequestFocus( sndCom );
				break;
			case "MenuButton2":
				UIFocusManager.RequestFocus( ctlCom );
				break;
			case "MenuButton3":
				UIFocusManager.RequestFocus( chaCom );
				break;
			case "MenuButton4":
				UIFocusManager.RequestFocus( minCom );
				break;
			}
		};

		// The menu holds focus when the screen opens.
		UIFocusManager.RequestFocus( selCom );

	}

	//--------------------------------------------------
	// Desc : スクロール位置を選択中コンポーネントに合わせる
	// Parm : UIFocusableComponent com
	//--------------------------------------------------
	private void ScrollFocusEx( UIFocusableComponent com )
	{
		// Works in the space of the selected item's parent, which must carry both UIPanel and
		// UIDraggablePanel. NGUI's clipRange holds the centre (x, y) and the size (z, w) of the
		// visible area.
		GameObject panel = com.selectedObject.transform.parent.gameObject;
		//範囲の取得
		Vector4 range = panel.GetComponent<UIPanel>().clipRange;
		//最大値を求める
		Bounds bounds = panel.GetComponent<UIDraggablePanel>().bounds;
		Vector3 max_min = bounds.size;
		// Scrollable distance is the content height minus the visible height. For content 1000
		// high in a view 400 high, max is 600, and moving d units changes the 0 to 1 scroll value
		// by d / 600.
		float max = max_min.y - range.w;
		//選択されたオブジェクトのY座標の値を求める
		Vector3 selectObj = com.selectedObject.transform.localPosition;
		// The item's local y is compared directly with the clip edges, so the item must be a
		// direct child of the panel.
		float now_y = selectObj.y;
		//表示範囲　上辺
		float upY = range.y + range.w * 0.5f;
		//表示範囲　下辺
		float downY = range.y - range.w * 0.5f;

		// Scrolls when the item is above the top edge or less than 100 units below it, and the
		// mirrored case at the bottom. With centre 0 and height 400, the top is 200 and the bottom
		// -200, so an item at 150 takes the top branch and one at -120 the bottom branch.
		if( now_y > upY || upY - now_y < 100 )
		{
			UIScrollBar scrollBar = panel.GetComponent<UIDraggablePanel>().verticalScrollBar;
			float scroolValue = Mathf.Abs( now_y - ( upY - 100 ) );
			scrollBar.scrollValue = ( scroolValue > range.w )? 0 : scrollBar.scrollValue - scroolValue / max;
		}
		else if( now_y < downY || now_y - downY < 100 )
		{
			float scroolValue = Mathf.Abs( now_y - ( downY + 100 ) );
			UIScrollBar scrollBar = panel.GetComponent<UIDraggablePanel>().verticalScrollBar;
			scrollBar.scrollValue = ( scroolValue > range.w )? 1 : scrollBar.scrollValue + scroolValue / max;
		}
	}

	// -------------------------------------------------
	// Desc : グラフィック設定へ移行
	// -------------------------------------------------
	public void ChangeGraphic()
	{
		// Returns early when graphics is already shown. Unlike the other Change* methods, this one
		// hides the old panel before showing the new one, and then calls SetupShowState on the
		// now-active graphics panel.
		if( m_GraphicObj.activeSelf )
		{
			return;
		}
		CommonUtilBase.SetActiveRecursively( m_NowObj, false );
		CommonUtilBase.SetActiveRecursively( m_GraphicObj, true );
		m_NowObj = m_GraphicObj;
		this.m_GraphicCom.SetupShowState();
	}

	// -------------------------------------------------
	// Desc : サウンド設定へ移行
	// -------------------------------------------------
	public void ChangeSound()
	{
		// This method activates the target before hiding m_NowObj, so without this check a repeat
		// call would hide the panel it had just shown.
		if( m_SoundObj.activeSelf )
		{
			return;
		}
		CommonUtilBase.SetActiveRecursively( m_SoundObj, true );
		CommonUtilBase.SetActiveRecursively( m_NowObj, false );
		// SealedVoice runs once the sound panel is active and the previous panel is hidden.
		this.m_SoundCom.SealedVoice();
		m_NowObj = m_SoundObj;
	}

	// -------------------------------------------------
	// Desc : コントロール設定へ移行
	// -------------------------------------------------
	public void ChangeControl()
	{
		if( m_ControlObj.activeSelf )
		{
			return;
		}
		// HideConfigObject runs right after the control panel is activated and before the previous
		// panel is hidden. CheckPadSizeType runs after that, and m_NowObj is updated last.
		CommonUtilBase.SetActiveRecursively( m_ControlObj, true );
		this.m_ControlCom.HideConfigObject();
		CommonUtilBase.SetActiveRecursively(m_NowObj, false);
		this.m_ControlCom.CheckPadSizeType();
		m_NowObj = m_ControlObj;
	}

	// -------------------------------------------------
	// Desc : チャット設定へ移行
	// -------------------------------------------------
	public void ChangeChat()
	{
		if( m_ChatObj.activeSelf )
		{
			return;
		}
		// Same activate-then-hide order as ChangeSound, so the activeSelf check above is what
		// stops a repeat call from hiding this panel.
		CommonUtilBase.SetActiveRecursively( m_ChatObj, true );
		CommonUtilBase.SetActiveRecursively( m_NowObj, false );
		m_NowObj = m_ChatObj;
	}

	//--------------------------------------------------
	// Desc : ミニマップ設定へ移行
	//--------------------------------------------------
	public void ChangeMiniMap()
	{
		if( m_MiniMapObj.activeSelf )
		{
			return;
		}
		CommonUtilBase.SetActiveRecursively( m_MiniMapObj, true );
		CommonUtilBase.SetActiveRecursively( m_NowObj, false );
		m_NowObj = m_MiniMapObj;
	}

	// -------------------------------------------------
	// Desc : デフォルトボタン
	// -------------------------------------------------
	public IEnumerator ChangeDefault()
	{
		// Re-entry guard: a second press while the confirm dialog is open, or while CloseAllTask
		// runs, does nothing.
		if( this.IsUpdateTask )
		{
			yield break;
		}
		this.m_isUpdateTask = true;
		// The menu's and the current panel's buttons are turned off while the dialog is up, and
		// the mirrored switch below turns them back on.
		this.m_SelectCom.ButtonOff();

		//----------------------------------------------------
		switch( m_NowObj.name )
		{
		case "GraphicSetting":
			this.m_GraphicCom.ButtonOff();
			break;
		case "SoundSetting":
			this.m_SoundCom.ButtonOff();
			break;
		case "ControlSetting":
			this.m_ControlCom.ButtonOff();
			break;
		case "ChatSetting":
			this.m_ChatCom.ButtonOff();
			break;
		case "MiniMapSetting":
			this.m_MiniMapCom.ButtonOff();
			break;
		}

		// The dialog gets a YesNoWindow added at runtime and is made modal. Deactivating its
		// object is what ends the wait loop below.
		GameObject cObj = CommonApiBase.CreateUi( "CommonOriginalDialog", "CommonDialogCanvas" );
		YesNoWindow component = cObj.AddComponent<YesNoWindow>();
		component.SetText( this.m_TextDict[(int)TEXT_KEY.DEF_CONF_TITLE], this.m_TextDict[(int)TEXT_KEY.DE_CONF_MSG] );
		component.SetButtonText(this.m_TextDict[(int)TEXT_KEY.YES], this.m_TextDict[(int)TEXT_KEY.NO]);
		component.SetModal();

		// Checks once per frame; the coroutine continues only after the dialog object goes
		// inactive, and then reads m_result.
		while( cObj.activeSelf )
		{
			yield return null;
		}

		// Only a yes resets anything. Every panel returns to its defaults, not just the one shown,
		// and chat also resets its fixed strings. A no leaves all values unchanged.
		if( component.m_result )
		{
			this.m_GraphicCom.DefaultSetting();
			this.m_ControlCom.DefaultSetting();
			this.m_SoundCom.DefaultSetting();
			this.m_ChatCom.DefaultSetting();
			this.m_ChatCom.DefaultFixedStringSetting();
			this.m_MiniMapCom.DefaultSetting();
		}
		// The dialog object is destroyed whichever answer was given.
		DestroyImmediate( cObj );

		switch( m_NowObj.name )
		{
		case "GraphicSetting":
			this.m_GraphicCom.ButtonOn();
			break;
		case "SoundSetting":
			this.m_SoundCom.ButtonOn();
			break;
		case "ControlSetting":
			this.m_ControlCom.ButtonOn();
			break;
		case "ChatSetting":
			this.m_ChatCom.ButtonOn();
			break;
		case "MiniMapSetting":
			this.m_MiniMapCom.ButtonOn();
			break;
		}
		this.m_SelectCom.ButtonOn();

		// Clears the busy flag and shows the manager object again.
		this.m_isUpdateTask = false;
		this.gameObject.SetActive( true );
	}

	// -------------------------------------------------
	// Desc : 閉じる
	// -------------------------------------------------
	public void CloseNotSave()
	{
		if( TitleWindowExec.m_instance != null )
		{
			TitleWindowExec.m_instance.OpenClose( true );
		}
		else
		{
			UIManager.MainUIVisible = true;
		}
		// All six windows and this object are destroyed without calling SaveSetting.
		DestroyImmediate( this.m_GraphicObj );
		DestroyImmediate( this.m_ChatObj );
		DestroyImmediate( this.m_ControlObj );
		DestroyImmediate( this.m_SoundObj );
		DestroyImmediate( this.m_SelectObj );
		DestroyImmediate( this.m_MiniMapObj );
		DestroyImmediate( this.gameObject );

		// These Load calls come after the destroys but use only GameSystem.inst, so they still run
		// once this object is gone. They re-read the sound, UI sound and voice configs through
		// their own Load methods.
		GameSystem.inst.soundConfig.Load();
		GameSystem.inst.uiSoundConfig.Load();
		GameSystem.inst.voiceConfig.Load();
	}

	// -------------------------------------------------
	// Desc : 表示中のウィンドウを非表示にする
	// -------------------------------------------------
	public void ChangeOff()
	{
		// Only the current panel and this object are hidden; the menu window's object is not
		// touched. ChangeOn reverses exactly these two.
		m_NowObj.gameObject.SetActive( false );
		this.gameObject.SetActive( false );
	}

	// -------------------------------------------------
	// Desc : 表示中のウィンドウを表示する
	// -------------------------------------------------
	public void ChangeOn()
	{
		m_NowObj.gameObject.SetActive( true );
		this.gameObject.SetActive( true );
	}

	// -------------------------------------------------
	// Desc : 変更保存用
	// -------------------------------------------------
	public void CloseAll()
	{
		// Runs as a coroutine on this component, and CloseAllTask destroys this object when it
		// ends.
		StartCoroutine( this.CloseAllTask() );
	}

	// -------------------------------------------------
	// Desc : 設定を反映して閉じる
	// -------------------------------------------------
	private IEnumerator CloseAllTask()
	{
		// The dialog callback sets this only when the user agrees to relogin; it is checked after
		// saving.
		bool	needRelogin = false;

		// Marks the manager busy so ChangeDefault will not start. It is never cleared, because
		// every path through this task ends by destroying this object.
		this.m_isUpdateTask = true;

		//----------------------
		// 画質設定が変わった場合は再ログインの確認
		if( ( this.m_GraphicCom.m_Setting.gQuality != this.preGQuality )
		|| ( this.m_GraphicCom.m_Setting.gQuality == OptionGraphicSettingWindow.GraphicsQuality.CUSTOM
			&& !this.m_GraphicCom.m_Setting.gqCustomElements.Equals( this.preGQCustom ) ) )
		{
			// Asks for a relogin when the preset changed, or when it is still CUSTOM but its
			// elements differ from the snapshot. Declining restores both values from the snapshot,
			// so the values applied and saved below are the old ones.
			yield return CommonApiBase.YesNoDialogTask( (isYes)=>
			{
				if( isYes )
				{
					needRelogin = true;
				}
				else
				{
					this.m_GraphicCom.m_Setting.gQuality = this.preGQuality;
					this.m_GraphicCom.m_Setting.gqCustomElements = this.preGQCustom;
				}
			}, this.m_TextDict[(int)TEXT_KEY.G_Q_DIA_TITLE], this.m_TextDict[(int)TEXT_KEY.G_Q_DIA_MSG],
			this.m_TextDict[(int)TEXT_KEY.YES], this.m_TextDict[(int)TEXT_KEY.NO], true, null );
		}

		// This must come after the dialog, because it compares the quality that may have just been
		// reverted.
		EffectManager.needChangeEffectQuality = this.IsEffectQualityChange;
		// From here on, the panel values are pushed into the running systems, all before
		// SaveSetting writes them.
		SceneManager.inst.GraphicsQuality = this.m_GraphicCom.m_Setting.gQuality;
		SceneManager.inst.EffectDrawSetting = this.m_GraphicCom.m_Setting.effect;
		SceneManager.inst.IsDmgEffDraw = this.m_GraphicCom.m_Setting.dmgEffFlag;
		SceneManager.inst.PvDamageDispSetting = this.m_GraphicCom.m_Setting.PvAtkDamageDisp;
		SceneManager.inst.SummonDispSetting = this.m_GraphicCom.m_Setting.summonDisp;
		SceneManager.inst.PetDispSetting = this.m_GraphicCom.m_Setting.petDisp;
		SceneManager.inst.DamageDrawSetting = this.m_GraphicCom.m_Setting.damage;

		// The same distance value sets the NPC and other-player draw distance here, and the mob
		// draw distance further down.
		SceneManager.npcManager.opDisNum = this.m_GraphicCom.m_Setting.distance;
		SceneManager.opcManager.opDisNum = this.m_GraphicCom.m_Setting.distance;
		SceneManager.opcManager.opPersonNum = this.m_GraphicCom.m_Setting.personNum;
		PlayerCamera.inst.ShakeScaleType = this.m_ControlCom.m_Setting.camsSakeType;

		PlayerCamera.inst.SetCameraType( (int)this.m_ControlCom.m_Setting.camType );
		GameSystem.inst.fixedChatMessageList.LoadAllSettings();
		// The stored speed is scaled by 0.01, so a setting of 50 becomes 0.5.
		PlayerCamera.inst.RotateSpeedChange( this.m_ControlCom.m_Setting.camRotateSpd * 0.01f );
		ShortCutManager.m_inst.NormalShortCutPageMax = this.m_ControlCom.m_Setting.shortcutPage;
		ShortCutManager.m_inst.EmoShortCutPageMax = this.m_ControlCom.m_Setting.emoShortcutPage;

		GameSystemBase.RaidNotifyEnable = this.m_ControlCom.m_Setting.raidNotifyEnable;
		GameSystemBase.GuerrillaNotifyEnable = this.m_ControlCom.m_Setting.guerrillaNotifyEnable;
		GameSystemBase.SiegeNotifyEnable = this.m_ControlCom.m_Setting.siegeNotifyEnable;
		GameSystemBase.InspectionDispEnable = this.m_ControlCom.m_Setting.inspectionDispEnable;
		OPCManager.inst.IsBlackListUnDisp = this.m_ControlCom.m_Setting.blacklist_disp_enable;

		// FieldPlayerManager may be absent; its icon and name display is updated only when an
		// instance exists.
		if( FieldPlayerManager.inst != null )
		{
			FieldPlayerManager.inst.ownIconDisp = this.m_GraphicCom.m_Setting.showLifeBarIconEnable;
			FieldPlayerManager.inst.ownNameDisp = this.m_GraphicCom.m_Setting.myLifeBarAndNameEnable;
			FieldPlayerManager.inst.nameDispChange(
				(int)this.m_GraphicCom.m_Setting.distance,
				(int)this.m_GraphicCom.m_Setting.name);
		}
		PartyManager.inst.SetPartyBarEnable( this.m_ControlCom.m_Setting.partyBarEnable );
		GameSystem.inst.guideLineManager.SettingOptionFlag( this.m_ControlCom.m_Setting.guideLineDispEnable );

		// Receive radius: if any of the tower attack, official PvP or PvP controllers is present,
		// the PvP maximum is used; otherwise the field player draw distance is used; with neither,
		// the radius is not changed.
		if( ( TowerAttackController.m_inst != null )
		|| ( OfficialPvController.m_inst != null )
		|| ( PvController.m_inst != null ) )
		{
			CommonApi.SetObjRecieveRadius( OPCManager.inst.MAX_PVP_DRAW_DISTANCE );
		}
		else if( FieldPlayerManager.inst != null )
		{
			CommonApi.SetObjRecieveRadius( FieldPlayerManager.inst.GetDrawDist() );
		}

		//----------------------
		if( PlayerController.inst != null )
		{
			// Needs both a PlayerController instance and an object named "Player"; the component
			// is taken from that object, not from PlayerController.inst.
			GameObject playerObj = GameObject.Find( "Player" );
			if( playerObj )
			{
				// Camera auto adjust is on for the support style, as PlayerController sets it at start.
				OptionControlSettingWindow.BattleStyleNum	battleStyleNum = this.m_ControlCom.m_Setting.style;
				playerObj.GetComponent<PlayerController>().SetControlSetting( battleStyleNum == OptionControlSettingWindow.BattleStyleNum.SUPPORT );
			}
		}

		// Resolution is changed only when the size type differs from the snapshot taken at load
		// and the platform allows screen size changes.
		if( this.m_GraphicCom.m_Setting.screenSizeType != this.preScreenSizeType )
		{
			if( ScreenResolution.IsEnableScreenSizeSetting() )
			{
				ScreenResolution.SetResolution( this.m_GraphicCom.m_Setting.screenSizeType );
			}
		}

		if( NetManager.inst != null )
		{
			// Sent only when NetManager exists. The response is ignored, and the value is narrowed
			// to short.
			yield return CommonApi.SetReceptionModePushNotifications( (response)=>{} , (short)this.m_ControlCom.m_Setting.userPushNotifyReceiveType );
		}

		// Listeners on mainUISetting are told about the current setting object before SaveSetting
		// saves it below.
		GameSystem.inst.mainUISetting.onUpdate.Invoke( GameSystem.inst.mainUISetting );

		// Compared with the voice pack recorded at load. On a change, all loaded voices are
		// unloaded and the download of the new pack is awaited before anything else runs.
		if( this.m_voicePackId != this.m_SoundCom.m_Setting.voicePack )
		{
			VoiceSoundManager.AllUnLoad();
			yield return VoiceSoundManager.DownloadResourcePackCoroutine( this.m_SoundCom.m_Setting.voicePack );
		}

		// UI sound effects are reloaded unless UI sound is muted.
		if( !GameSystem.inst.uiSoundConfig.isMuteUi )
		{
			yield return UISoundManager.LoadSystem2DSound();//効果音
		}

		SceneManager.mobManager.opDisNum = this.m_GraphicCom.m_Setting.distance;

		//----------------------
		if( this.m_ControlCom.IsCheckEmoIcon )	// アイコン設定が変更された場合、表示を切り替える
		{
			if( this.m_ControlCom.m_Setting.showEmoIcon )
			{
				MenuIconExec.AddIcon( MenuIconDatas.IconKind.EmotionShortCutOff );
			}
			else
			{
				MenuIconExec.DeleteIcon( MenuIconDatas.IconKind.EmotionShortCutOff );
			}
		}

		PortraitChat.PortraitMode.CheckCreatePortraitIcon();
		// The home return and quest accept icons are checked again only when their IsCheck flags
		// are set; the portrait icon check above runs every time.
		if( this.m_ControlCom.IsCheckHomeReturnIcon )
		{
			MenuIconExec.CheckCreateHomeReturnIcon();
		}

		if( this.m_ControlCom.IsCheckQuestIcon )
		{
			MenuIconExec.CheckCreateQuestAcceptIcon( null );
		}

		//----------------------
		CommonUtilBase.CreateConnectDialog();
		// SaveSetting runs under a connect dialog because it ends with a server call. The windows
		// are destroyed only after it finishes.
		yield return this.SaveSetting();
		CommonUtilBase.DeleteConnectDialog();

		DestroyImmediate( this.m_GraphicObj );
		DestroyImmediate( this.m_SelectObj );
		DestroyImmediate( this.m_MiniMapObj );
		DestroyImmediate( this.m_ChatObj );
		DestroyImmediate( this.m_SoundObj );
		DestroyImmediate( this.m_ControlObj );

		// On relogin, this object is destroyed and the relogin started without reopening the title
		// window or showing the main UI.
		if( needRelogin )
		{
			DestroyImmediate( this.gameObject );
			NetManager.inst.ReloginStart();
			yield break;
		}

		if( TitleWindowExec.m_instance != null )
		{
			TitleWindowExec.m_instance.OpenClose( true );
		}
		else
		{
			UIManager.MainUIVisible = true;
		}
		DestroyImmediate( this.gameObject );
	}

	//-----------------------------------
	// Desc	:	設定項目の読み込み
	//-----------------------------------
	private IEnumerator LoadSetting()
	{
		// The quest info key, which SaveSetting_IconWindow writes for this window's SaveSetting and for
		// each sub-window that saves on its close (the notification keys
		// are also stored with their defaults as the game's start reads them), marks that the
		// settings were ever saved. Until then every panel keeps the defaults written just above,
		// and the refresh at the end of this method is skipped.
		int savedFlag = PlayerPrefs.HasKey("QuestInfoWindow") ? 1 : 0;

		// Every panel is set to its defaults first. The snapshot taken next from those defaults
		// becomes the change-detection baseline when nothing has been saved.
		this.m_ControlCom.DefaultSetting();
		this.m_GraphicCom.DefaultSetting();
		this.m_SoundCom.DefaultSetting();
		this.m_ChatCom.DefaultSetting();
		this.m_MiniMapCom.DefaultSetting();

		this.preGQuality = this.m_GraphicCom.m_Setting.gQuality;
		this.preGQCustom = this.m_GraphicCom.m_Setting.gqCustomElements;
		// This first snapshot always looks up the preset's effect level, even for CUSTOM; the
		// saved-settings path below uses the custom elements instead.
		this.preEffQuality = SceneManager.inst.GetGraphicQualityDetailElements(this.m_GraphicCom.m_Setting.gQuality).effect;
		this.m_voicePackId = this.m_SoundCom.m_Setting.voicePack;
		this.preScreenSizeType = this.m_GraphicCom.m_Setting.screenSizeType;
		// SetCheckFlag runs here, after the control defaults and before any saved control values
		// are read.
		this.m_ControlCom.SetCheckFlag();

		if( savedFlag == 0 )
		{
			yield break;
		}

		// Graphics is loaded first and its snapshot is taken again from the loaded values, so
		// later changes are measured against what was saved, not against the defaults.
		this.m_GraphicCom.LoadSetting();
		this.preScreenSizeType = this.m_GraphicCom.m_Setting.screenSizeType;
		this.preGQuality = this.m_GraphicCom.m_Setting.gQuality;
		this.preGQCustom = this.m_GraphicCom.m_Setting.gqCustomElements;
		this.preEffQuality = ( this.preGQuality == OptionGraphicSettingWindow.GraphicsQuality.CUSTOM )? this.preGQCustom.effect : SceneManager.inst.GetGraphicQualityDetailElements(this.preGQuality).effect;
		this.m_SoundCom.LoadSetting();
		this.m_voicePackId = this.m_SoundCom.m_Setting.voicePack;

		// Control loading is itself a coroutine and must finish before the page clamp reads its
		// values.
		yield return this.m_ControlCom.LoadSetting();

		// Clamps the saved page counts to the server limit: a limit of 3 and a saved 5 give 3. The
		// clamped value goes to ShortCutManager and PlayerPrefs at once, so it persists even if
		// the window is closed without saving. A limit of 0 skips the clamp.
		if( this.m_ShortcutPageMax > 0 )
		{
			if( this.m_ShortcutPageMax < this.m_ControlCom.m_Setting.shortcutPage )
			{
				this.m_ControlCom.m_Setting.shortcutPage = this.m_ShortcutPageMax;
				ShortCutManager.m_inst.NormalShortCutPageMax = this.m_ShortcutPageMax;
				PlayerPrefs.SetInt( "ShortcutPage", this.m_ShortcutPageMax );
			}

			if( this.m_ShortcutPageMax < this.m_ControlCom.m_Setting.emoShortcutPage )
			{
				this.m_ControlCom.m_Setting.emoShortcutPage = this.m_ShortcutPageMax;
				ShortCutManager.m_inst.EmoShortCutPageMax = this.m_ShortcutPageMax;
				PlayerPrefs.SetInt( "EmoShortcutPage", this.m_ShortcutPageMax );
			}
		}

		this.m_ChatCom.LoadSetting();
		// Minimap values come from mainUISetting rather than from a panel Load call; SaveSetting
		// does the reverse mapping.
		this.m_MiniMapCom.m_Setting = OptionWindowManager.LoadOptionMiniMapSetting();

		// Each panel redraws its display from the settings just loaded.
		this.m_GraphicCom.ChangeDispObj();
		this.m_ChatCom.ChangeDispObj();
		this.m_MiniMapCom.ChangeDispObj();
		this.m_SoundCom.ChangeDispObj();
		this.m_ControlCom.ChangeDispObj();
	}

	//-----------------------------------
	// Desc	:	オプションMINIMAPを読み込む
	//-----------------------------------
	public static OptionMiniMapSettingWindow.MiniMapSetting LoadOptionMiniMapSetting()
	{
		// Starts from the defaults and overrides the three fields kept in mainUISetting; it is
		// static so it needs no manager instance. A true minimapDisable maps to IsDisp.FALSE, and
		// the enum scale and alpha are cast to int and byte.
		var tSetting	= OptionMiniMapSettingWindow.GetDefaultMiniMapSetting();
		var gSetting	= GameSystem.inst.mainUISetting;

		tSetting.m_isDisp = gSetting.minimapDisable ? OptionMiniMapSettingWindow.IsDisp.FALSE : OptionMiniMapSettingWindow.IsDisp.TRUE;
		tSetting.m_Scale = (int)gSetting.minimapScale;
		tSetting.m_DispAlpha = (byte)gSetting.minimapAlpha;

		return tSetting;
	}

	//-----------------------------------
	// Desc	:	設定項目の保存
	//-----------------------------------
	private IEnumerator SaveSetting()
	{
		// Graphics, sound and control save themselves; the PlayerPrefs helpers below all read the
		// control panel's values.
		this.m_GraphicCom.SaveSetting();
		this.m_SoundCom.SaveSetting();
		this.m_ControlCom.SaveSetting();

		this.SaveSetting_ControlNotify();

		// This writes QuestInfoWindow, the key LoadSetting checks, so from the first save on
		// LoadSetting reads stored values instead of stopping at the defaults.
		this.SaveSetting_IconWindow();

		this.SaveSetting_ScreenShot();

		// The minimap fields are written into mainUISetting before its Save call; moving that Save
		// above them would leave them out of that save.
		var mainUISetting = GameSystem.inst.mainUISetting;
		mainUISetting.minimapDisable = ( this.m_MiniMapCom.m_Setting.m_isDisp == OptionMiniMapSettingWindow.IsDisp.FALSE );
		mainUISetting.minimapScale = (UGUI.MainUISetting.MiniMapScale)this.m_MiniMapCom.m_Setting.m_Scale;
		mainUISetting.minimapAlpha = (UGUI.MainUISetting.MiniMapAlpha)this.m_MiniMapCom.m_Setting.m_DispAlpha;
		this.m_ChatCom.SaveSetting();
		GameSystem.inst.mainUISetting.Save();

		// Ends with a server request for the profile inspection flag, which is why CloseAllTask
		// waits for this method under a connect dialog.
		yield return this.SaveProfileInspectionRelease();
	}

	/// <summary>
	/// Booleans are stored as 1 or 0. The key names do not follow the field names: guerrilla notify
	/// goes to QuestPopWindow, siege to GuildWarWindow and raid to TowerAttackWindow. The push
	/// receive type is stored as the same integer that CloseAllTask sends to the server.
	/// </summary>
	public void SaveSetting_ControlNotify()
	{
		PlayerPrefs.SetInt( "QuestPopWindow", ( this.m_ControlCom.m_Setting.guerrillaNotifyEnable? 1 : 0 ) );
		PlayerPrefs.SetInt( "GuildWarWindow", ( this.m_ControlCom.m_Setting.siegeNotifyEnable? 1 : 0 ) );
		PlayerPrefs.SetInt( "TowerAttackWindow", ( this.m_ControlCom.m_Setting.raidNotifyEnable? 1 : 0 ) );
		PlayerPrefs.SetInt( "ShowDropLog", ( this.m_ControlCom.m_Setting.showDropEnable? 1 : 0 ) );
		PlayerPrefs.SetInt( "PlayerInspectionWindow", ( this.m_ControlCom.m_Setting.inspectionDispEnable? 1 : 0 ) );
		PlayerPrefs.SetInt( "userPushNotifyReceiveType", this.m_ControlCom.m_Setting.userPushNotifyReceiveType );
	}

	/// <summary>
	/// Icon visibility flags stored as 1 or 0, including the QuestInfoWindow key that LoadSetting
	/// uses to decide whether saved settings exist.
	/// </summary>
	public void SaveSetting_IconWindow()
	{
		PlayerPrefs.SetInt("QuestInfoWindow", (this.m_ControlCom.m_Setting.questInfoDispEnable ? 1 : 0));
		PlayerPrefs.SetInt("ShowHomeReturnIcon", (this.m_ControlCom.m_Setting.showHomeReturnIcon ? 1 : 0));
		PlayerPrefs.SetInt("ShowQuestIcon", (this.m_ControlCom.m_Setting.showQuestIcon ? 1 : 0));
		PlayerPrefs.SetInt("ShowEmoIcon", (this.m_ControlCom.m_Setting.showEmoIcon ? 1 : 0));
		PlayerPrefs.SetInt("ShowPortraitChatIcon", (this.m_ControlCom.m_Setting.showPortraitChatIcon ? 1 : 0));
	}

	/// <summary>
	/// Screenshot-related flags stored as 1 or 0.
	/// </summary>
	public void SaveSetting_ScreenShot()
	{
		PlayerPrefs.SetInt("Photographing_notification_log_enable", (this.m_ControlCom.m_Setting.photographing_notification_log_enable ? 1 : 0));
		PlayerPrefs.SetInt("Shutter_sound_enable", (this.m_ControlCom.m_Setting.shutter_sound_enable ? 1 : 0));
		PlayerPrefs.SetInt("NPC_Monster_Name_Enable", (this.m_ControlCom.m_Setting.npc_monster_name_enable ? 1 : 0));
	}

	//--------------------------------------------------
	// プロフィール画面の通知を保存する
	//--------------------------------------------------
	IEnumerator SaveProfileInspectionRelease()
	{
		// The flag is read before the request is made. The callback discards the response, so
		// nothing from it reaches this class.
		bool	profilereleaseEnable = this.m_ControlCom.m_Setting.profileInspectionReleaseEnable;
		yield return CommonApi.ChangeInspectionDisplayEnabledStart(
			(dst) =>
			{
				return;
			}
			, profilereleaseEnable);
	}
}
