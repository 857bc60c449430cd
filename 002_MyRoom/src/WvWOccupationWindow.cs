using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class WvWOccupationWindow : UiPanelControl
{
	/// <summary>UI Event Callback Parameter Type</summary>
	public enum UIEventType
	{
		OccupationMapIcon = 0,          // Map Icon Click
		CloseButtonClick,               // Close Button Click
		BackKey,                        // Back Key
		ENUM_COUNT,
	}

	private const string MAP_STATE_ICON_RESOURCE_PATH = "ui/WvW/WvWMapBattleIcon";
	private const string PLAYER_ICON_SPRITE = "wvw_player";
	/// <summary>Start of the names of the map icon objects (one per field).</summary>
	private const string MAP_ICON_PREFIX = "MapIcon";

	#region [SerializeField]Field
	// ------------- [SerializeField]Field -------------

	[SerializeField]
	private UILabel m_RightTitleLabel = null;						// 右Panel - タイトル表示Label

	[SerializeField]
	private UILabel m_LeftTitleLabel = null;						// 左Panel - タイトル表示Label

	[SerializeField]
	private UILabel m_ForceNameLabel = null;						// 左Panel - 陣営名
	[SerializeField]
	private UILabel m_OccupationObjectLabel = null;					// 左Panel - 占領物名
	[SerializeField]
	private UILabel m_HPLabel = null;								// 左Panel - HP
	[SerializeField]
	private UILabel m_ForceLabel = null;							// 左Panel - 戦力テキストLabel
	[SerializeField]
	private UILabel m_RedForceLabel = null;							// 左Panel - ReD 戦力Label
	[SerializeField]
	private UILabel m_BlueForceLabel = null;						// 左Panel - BlueD 戦力Label
	[SerializeField]
	private UILabel m_GreenForceLabel = null;						// 左Panel - Green 戦力Label
	[SerializeField]
	private UILabel m_CloseButtonLabel = null;						// 左Panel - 閉じるボタン のLabel

	[SerializeField]
	private UISprite m_ForceIconSprite = null;						// 左Panel - 陣営アイコン画像

	[SerializeField]
	private GameObject m_RightPanel = null;							// 右Panel
	[SerializeField]
	private GameObject m_OccupationPanel = null;					// 右Panel 占領Panel

	[SerializeField]
	private UIScrollBar m_ScrollBarH = null;						// 横スクロールバー
	[SerializeField]
	private UIScrollBar m_ScrollBarV = null;						// 縦スクロールバー
	// マップアイコン@ここに占領物の画像を表示する
	[SerializeField]
	private List<GameObject> m_MapIconObjects = null;

	#endregion	// [SerializeField]Field

	#region Field

	CompactDictionary<int, GameObject> m_MapIconObjects_FieldNoTable = new CompactDictionary<int, GameObject>();		// フィールドNoをキーにしたマップアイコン辞書

	private GameObject m_SelectMapIconObject = null;				// 選択中マップアイコンオブジェクト

	private UIFocusableComponent m_FocusCom = null;					// フォーカスコンポーネント

	private readonly int BattlePcNum = 50;							// 接触陣地対象個数

	private List<GameObject> m_CreatedIconObjects = new List<GameObject>();	// SetFieldInfoで生成したアイコン
	
	// フィールド上のオブジェクトアイコンと自陣POPに対するポジションの論理値
	private readonly Vector3 BattleIconPos = new Vector3(15f, -15f, 0f);		// 接触陣地のアイコン位置
	private readonly Vector3 PlayerIconPos = new Vector3(0f, 10.0f, 0f);		// プレイヤーアイコンの位置
	private readonly Vector3 ForceIconPos = new Vector3(0f, 40.0f, 0f);		// 陣営アイコンの位置

	// UiPanelControl Delegate Callbacks
	private System.Action[] m_Actions = new System.Action[(int)UIEventType.ENUM_COUNT];	// UI Event Callbacks

	#endregion	// Field

	#region Property
	// ------------- Property -------------

	/// <summary>Get the map icon object list</summary>
	public List<GameObject> MapIconObjects { get{ return m_MapIconObjects; } }

	/// <summary>Get the selection map icon object</summary>
	public GameObject SelectMapIconObject { get { return m_SelectMapIconObject; } }

	/// <summary>Get the index of the selected map icon object, or -1 if none is selected.</summary>
	public int SelectMapIconObjectIndex
	{
		// Returns -1 both when nothing is selected and when the selected object is not in the icon
		// list, since FindIndex returns -1 on no match.
		get 
		{
			if (null == m_SelectMapIconObject)
			{
				return -1;
			}
			return m_MapIconObjects.FindIndex( (obj) => { return obj == m_SelectMapIconObject; } );
		}
	}

	#endregion	// Property

	/// <summary> Initializes this instance.</summary>
	/// <returns>None (Void).</returns>
	public void Init()
	{
		// 左Panel - パネルタイトル
		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.LWT_OCCUPATION_PANEL_LEFT_TITLE);

		// 左Panel - 占領物名
		SetOccupationObjectName("");
		// 左Panel - 陣営名・陣営アイコン
		SetForce(0);
		// 左Panel - HP
		SetHP(0);
		// 左Panel - 戦力テキストLabel
		m_ForceLabel.text = StringTable.GetStringTable(StringTable.TableData.LWT_OCCUPATION_PANEL_LEFT_FORCE) + "";
		// 左Panel - 戦力Label
		SetForceNum(0, 0, 0);
		// 左Panel - 閉じるボタン のLabel
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.LWT_OCCUPATION_PANEL_CLOSE);

		// 右Panel - タイトル
		SetMapName("");

		// 選択中マップアイコン
		m_SelectMapIconObject = m_MapIconObjects[0];
	}

	/// <summary> UIイベントコールバック設定</summary>
	/// <param name="eventType">UIイベントの種類</param>
	/// <param name="action">コールバック</param>
	/// <returns>None (Void).</returns>
	public void SetAction( UIEventType eventType, System.Action action )
	{
		// Callbacks are invoked without a null check, so every event type raised by this window
		// must have an action set before the user can trigger it.
		m_Actions[(int)eventType] = action;
	}

	/// <summary>Sets the field information.</summary>
	/// <param name="occupation">Occupation.</param>
	/// <returns>None (Void).</returns>
	public void SetFieldInfo(WvWOccupationControler opccupation)
	{
		// Cleared before rebuilding so a repeated call does not throw on duplicate field numbers.
		// Icons created by a previous call are destroyed here before new ones are added.
		foreach (GameObject createdIcon in m_CreatedIconObjects)
		{
			if (createdIcon != null)
			{
				Destroy(createdIcon);
			}
		}
		m_CreatedIconObjects.Clear();
		m_MapIconObjects_FieldNoTable.Clear();

		// マップアイコン作成とメンバー加算
		// m_WvWFieldListは複合条件でソートされている
		for ( int i = 0; i < m_MapIconObjects.Count; ++i)
		{
			// Icon i is paired with the i-th field, so the icon list order must match the order
			// the controller returns fields in; an icon with no field is left out of the table.
			var wvfield = opccupation.GetWvWField(i);
			if (null == wvfield)
			{
				continue;
			}

			// populate_fieldno_table作成
			m_MapIconObjects_FieldNoTable.Add(wvfield.AreaInfo.Value.field_no, m_MapIconObjects[i]);
		}

		// 接触陣地
		List<int> fields=opccupation.GetBattleWvWField(BattlePcNum);	
		// Field numbers with no map icon are skipped, so battle data for fields outside the map is
		// ignored.
		foreach ( int fieldNo in fields)
		{
			if( !m_MapIconObjects_FieldNoTable.ContainsKey(fieldNo))
			{
				continue;
			}

			GameObject battleIconObject = CommonApiBase.CreateUi("ui/WvW/WvWMapBattleIcon","WvWMapBattleIcon");
			battleIconObject.transform.parent = m_MapIconObjects_FieldNoTable[fieldNo].transform;
			battleIconObject.transform.localPosition = BattleIconPos;
			m_CreatedIconObjects.Add(battleIconObject);
		}

		// プレイヤーアイコン
		int channelFieldNo = NetManager.inst.channelFieldNo;
		if ( m_MapIconObjects_FieldNoTable.ContainsKey(channelFieldNo))
		{
			// Reuses the battle icon resource and swaps its sprite; the depth is raised by one so
			// the player marker draws above the battle icon on the same field.
			GameObject playerIconObject=CommonApiBase.CreateUi("ui/WvW/WvWMapBattleIcon","WvWMapPlayerIcon");
			playerIconObject.GetComponent<UISprite>().spriteName = PLAYER_ICON_SPRITE;
		 	playerIconObject.GetComponent<UISprite>().depth++;
			playerIconObject.transform.parent = m_MapIconObjects_FieldNoTable[channelFieldNo].transform;
			playerIconObject.transform.localPosition = PlayerIconPos;
			m_CreatedIconObjects.Add(playerIconObject);
		}

		// 拠点堡砦を表示
		foreach (var pop in opccupation.AreaInfos)
		{
			if( !m_MapIconObjects_FieldNoTable.ContainsKey(pop.field_no))
			{
				continue;
			}

			// A force with no icon name gets no marker at all rather than an empty sprite.
			string iconName = WvWForceInfoControler.GetForceIconName(pop.force_no, 0);
			if (string.IsNullOrEmpty(iconName))
			{
				continue;
			}

			GameObject iconObject = CommonApiBase.CreateUi(MAP_STATE_ICON_RESOURCE_PATH, "WvWMapForceIcon");
			iconObject.transform.parent = m_MapIconObjects_FieldNoTable[pop.field_no].transform;
			iconObject.transform.localPosition = ForceIconPos;
			m_CreatedIconObjects.Add(iconObject);
			iconObject.GetComponent<UISprite>().spriteName = iconName;
		}
	}
	
	/// <summary>Set the military strength of each force</summary>
	/// <returns>None (Void).</returns>
	/// <param name="red">red</param>
	/// <param name="blue">blue</param>
	/// <param name="green">green</param>
	public void SetForceNum(int red, int blue, int green)
	{
		//Red strength Label.
		m_RedForceLabel.text = WvWForceInfoControler.RedName + "\t   " 
			+ string.Format(StringTable.GetStringTable(StringTable.TableData.LWT_OCCUPATION_PANEL_LEFT_TOTALSTRENGTH), red);

		//BULE strength Label.
		m_BlueForceLabel.text = WvWForceInfoControler.BlueName + "\t" 
			+ string.Format(StringTable.GetStringTable(StringTable.TableData.LWT_OCCUPATION_PANEL_LEFT_TOTALSTRENGTH), blue);

		//GREEN strength Label.
		m_GreenForceLabel.text = WvWForceInfoControler.GreenName + "\t" 
			+ string.Format(StringTable.GetStringTable(StringTable.TableData.LWT_OCCUPATION_PANEL_LEFT_TOTALSTRENGTH), green);
	}

	/// <summary>Set hp.</summary>
	/// <returns>None (Void).<param name="hp">Hp.</param>
	public void SetHP(int hp)
	{
		m_HPLabel.text = StringTable.GetStringTable(StringTable.TableData.LWT_OCCUPATION_PANEL_LEFT_HP) + "" + hp.ToString();
	}

	/// <summary>Sets the name of the occupation object.</summary>
	/// <param name="objName">Object name.</param>
	/// <returns>None (Void).</returns>
	public void SetOccupationObjectName(string objName)
	{
		m_OccupationObjectLabel.text = objName;
	}

	/// <summary>Sets the force name and icon.</summary>
	/// <param name="forceNo">Force no.</param>
	/// <returns>None (Void).</returns>
	public void SetForce(int forceNo)
	{
		// Unknown force numbers, including the 0 used by Init, blank the label instead of showing
		// a null name.
		string forceName = WvWForceInfoControler.GetForceName(forceNo);
		if (string.IsNullOrEmpty(forceName))
		{
			m_ForceNameLabel.text = "";
		}
		else
		{
			m_ForceNameLabel.text = forceName;
		}

		string iconName = WvWForceInfoControler.GetForceIconName(forceNo, 0);
		// The force icon is hidden when there is no icon name, so Init's SetForce(0) leaves it
		// hidden unless force 0 has an icon.
		if (string.IsNullOrEmpty(iconName))
		{
			m_ForceIconSprite.gameObject.SetActive(false);
		}
		else
		{
			m_ForceIconSprite.gameObject.SetActive(true);
			m_ForceIconSprite.spriteName = iconName;
		}
	}
	
	/// <summary>Set the name of the map.</summary>
	/// <returns>None (Void).</returns>
	public void SetMapName(string mapName)
	{
		m_RightTitleLabel.text = mapName;
	}

	#region UI Event

	/// <summary> Called when object initialized.</summary>
	/// <returns>None (Void).</returns>
	protected override void Awake()
	{
		base.Awake();

		// Both panels redirect their children's clicks to this window, which is how OnChildClick
		// receives icon and close-button clicks.
		AddRedirectComponentToChild(m_OccupationPanel);
		AddRedirectComponentToChild(m_RightPanel);
	}

	/// <summary>Override touched by module.</summary>
	/// <param name="component">Component.</param>
	/// <returns>None (Void).</returns>
	public override void OnChildClick(GameObject component)
	{

		// Dispatch goes by GameObject name, so renaming the close button or the map icon objects
		// breaks click handling.
		if ( component.name == "CloseButton")
		{
			m_Actions[(int)UIEventType.CloseButtonClick]();
		}
		else if ( component.name.StartsWith( MAP_ICON_PREFIX))
		{
			// The selection is stored before the callback runs, so the callback can read
			// SelectMapIconObject and SelectMapIconObjectIndex.
			m_SelectMapIconObject = component;

			m_Actions[(int)UIEventType.OccupationMapIcon]();
		}
	}

	/// <summary>Override backkey-pressed by module.</summary>
	/// <returns>None (Void).</returns>
	public override void OnBackKey()
	{
		m_Actions[(int)UIEventType.BackKey]();
	}

	#endregion	// UI Event

	#region Scroll Icon


	/// <summary>Set the focus state.</summary>
	/// <returns>None (Void).</returns>
	public void SetFocus()
	{
		if ( m_FocusCom == null)
		{
			// Created once and then reused; later calls only reset the selection. The close button
			// joins the grid after the map icons.
			m_FocusCom = UIFocusableComponent.CreateAndSetFocus( m_MapIconObjects.ToArray(),UIFocusableComponent.OperationMode.NORMAL, gameObject);
			m_FocusCom.Add(m_CloseButtonLabel.transform.parent.gameObject);

			// Cancel moves focus to the close button instead of closing, so a second cancel press
			// is needed to act on it.
			m_FocusCom.onCancelKeyAction = () =>
				{
					m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
				};

			m_FocusCom.OnCursorMoveAction = (UnityEngine.GameObject selectObj) =>
	                {
	        	        // The close button sits outside the scrolled map, so moving onto it must
	        	        // not scroll.
	        	        if (selectObj != m_CloseButtonLabel.transform.parent.gameObject)
	        	        {
	        	            TargetIconScroll(selectObj);
	                    }
	                }; 
		}

		m_FocusCom.SelectReset();
	}

	/// <summary>Scrolls to and selects the map icon of the current channel's field.</summary>
	/// <returns>None (Void).</returns>
	public IEnumerator SelectScrollMyMapIcon()
	{
		int channelFieldNo = NetManager.inst.channelFieldNo;
		if (!m_MapIconObjects_FieldNoTable.ContainsKey(channelFieldNo))
		{
			yield break;
		}

		GameObject obj = m_MapIconObjects_FieldNoTable[channelFieldNo];
		TargetIconScroll(obj);
		// Needs SetFocus to have run first; m_FocusCom is null until then.
		m_FocusCom.SelectObject(obj, false);

		yield break;
	}


	/// <summary> Scrolls the map so that the specified icon is shown.</summary>
	/// <param name="iconObject">Icon object.</param>
	private void TargetIconScroll(GameObject iconObject)
	{
		// アイコン配置ウィンドウのローカル座標
		var parent = m_OccupationPanel.transform.parent;
		// The map size comes from the BoxCollider on a sibling named "MapPanel", so that object
		// and its collider must exist.
		var mapWindow = parent.parent.Find( "MapPanel").GetComponent<BoxCollider>( );

		// 選択アイコンのパネル上の位置
		var selectPos = parent.InverseTransformPoint(iconObject.transform.position);

		// 現在のスクロールの位置
		if (null != m_ScrollBarH)
		{
			// Converts a position centred on the map to a 0..1 scroll value. With a width of 1000
			// and x = 250, this gives (500 + 250) / 1000 = 0.75.
			m_ScrollBarH.scrollValue = ((mapWindow.size.x*0.5f) + selectPos.x) / mapWindow.size.x;
		}
		if (null != m_ScrollBarV)
		{
			// The Y axis is subtracted because local Y grows upward while the scroll value grows
			// downward. With a height of 800 and y = 200, this gives (400 - 200) / 800 = 0.25.
			m_ScrollBarV.scrollValue = ((mapWindow.size.y*0.5f) - selectPos.y) / mapWindow.size.y;
		}
	}

	#endregion	// Scroll Icon
}
