using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Pet detail dialog with two tabs: Preview shows the 3D model from m_PetViewer, and Status shows
/// text built by GetStatusText in m_StateDescPanel. The static Create overloads instantiate the
/// prefab and start Init, Start then applies m_DefaultMode and builds keyboard focus, and button
/// clicks other than the two tabs go to the Action callback as the clicked object's name.
/// </summary>
public class PetStatusWindow : UiPanelControl {
	/// <summary>What the callback is told for the OK button, and for cancel (the cancel button or the back key).</summary>
	public const string ACTION_OK = "ok";
	public const string ACTION_CANCEL = "cancel";
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_PreviewButtonLabel;
	[SerializeField]
	private UILabel m_StatusButtonLabel;
	[SerializeField]
	private UILabel m_OkButtonLabel;
	[SerializeField]
	private UILabel m_CancelButtonLabel;
	[SerializeField]
	private UILabel m_ToFeedButtonLabel;
	[SerializeField]
	private UILabel m_TextLabel;
	[SerializeField]
	private GameObject m_ToFeedButtonObj;
	[SerializeField]
	private UISprite m_PreviewButtonBack;
	[SerializeField]
	private UISprite m_StatusButtonBack;
	[SerializeField]
	private GameObject m_PreviewModeObj;
	[SerializeField]
	private PetViewer m_PetViewer;
	[SerializeField]
	private GameObject m_StatusModeObj;
	[SerializeField]
	private ItemDescPanel m_StateDescPanel;

	/// <summary>
	/// When set in the inspector, SetFocus creates no UIFocusableComponent, so the window takes no
	/// focus of its own.
	/// </summary>
	[SerializeField]
	private bool dontCreateFocus;

	private PetData					m_SelectPetData;
	private PetsElement				m_SelectPetEle;
	private PetManageWindow.WindowMode  m_SelectMode;
	private UIFocusableComponent            m_FocusCom;
	/// <summary>
	/// Set by the first OnChildClick in a frame and cleared in LateUpdate, so at most one click is
	/// handled per frame.
	/// </summary>
	private bool m_isAlreadyClick = false;


	private readonly string NON_SELECT_SPRITE = "bar_orange";
	private readonly string SELECT_SPRITE = "bar_blue";

	/// <summary>
	/// Tint for the selected tab's background, partly transparent with alpha 80; the unselected tab
	/// is reset to white.
	/// </summary>
	private readonly Color32 BUTTONSELECT_COLOR = new Color32(84, 255, 0, 80);

	private System.Action<string>	m_Action;
	private System.Action			m_InitAction = null;

	public System.Action<string> Action { set { m_Action = value; } }
	/// <summary>
	/// Called at the end of the coroutine Init, after the pet model has finished loading and the
	/// connect dialog is removed.
	/// </summary>
	public System.Action 			InitAction { set { m_InitAction = value; } }

	/// <summary>
	/// Read only in Start, so the four-argument Create can set it right after instantiation and it
	/// still takes effect.
	/// </summary>
	private PetManageWindow.WindowMode m_DefaultMode = PetManageWindow.WindowMode.Preview;

	public UILabel 		TitleLabel			{ get { return m_TitleLabel; } }
	public UILabel 		OkButtonLabel		{ get { return m_OkButtonLabel; } }
	public UILabel		CancelButtonLabel	{ get { return m_CancelButtonLabel; } }
	public UILabel		ToFeedButtonLabel	{ get { return m_ToFeedButtonLabel; } }
	public UILabel 		TextLabel			{ get { return m_TextLabel; } }
	public GameObject	ToFeedButtonObj		{ get { return m_ToFeedButtonObj; } }

	public PetManageWindow.WindowMode WindowMode { get { return m_SelectMode; } }
	public bool IsPetViewEnable { get { return m_PetViewer.EnableModel; }set { m_PetViewer.EnableModel = value; } }

	public bool ModelEnable { set { m_PetViewer.EnableModel = value; } }

	public PetsElement SelectPetEle { get { return m_SelectPetEle; } }

	/// <summary>
	/// Sets only the callback and loads no pet data; the caller must call one of the Init overloads
	/// afterwards.
	/// </summary>
	public static PetStatusWindow Create( System.Action<string> action ) {
		var win = CommonApiBase.CreateUi( "PetStatusWindow", "PetStatusWindow" ).GetComponent<PetStatusWindow>();

		win.Action = action;

		return win;
	}

	public static PetStatusWindow Create( System.Action<string> action, PetData data ) {
		var win = CommonApiBase.CreateUi( "PetStatusWindow", "PetStatusWindow" ).GetComponent<PetStatusWindow>();

		win.Init( action, data );

		return win;
	}

	/// <summary>
	/// Takes the pets-table element from the caller instead of looking it up by pet_no as the
	/// two-argument overload does.
	/// </summary>
	public static PetStatusWindow Create( System.Action<string> action, PetData data, PetsElement ele) {
		var win = CommonApiBase.CreateUi( "PetStatusWindow", "PetStatusWindow" ).GetComponent<PetStatusWindow>();

		win.StartCoroutine(win.Init( action, data, ele ) );

		return win;
	}

	public static PetStatusWindow Create( System.Action<string> action, PetData data, PetsElement ele, PetManageWindow.WindowMode def_mode ) {
		var win = CommonApiBase.CreateUi( "PetStatusWindow", "PetStatusWindow" ).GetComponent<PetStatusWindow>();

		win.m_DefaultMode = def_mode;
        win.StartCoroutine(win.Init(action, data, ele));

		return win;
	}

    /// <summary>
    /// Looks up the pets-table element by data.pet_no and passes it on; a missing entry gives a
    /// null element, which leaves the title empty.
    /// </summary>
    public void Init( System.Action<string> action, PetData data ) {

        PetsElement ele = GlobalResources.GLOBAL_RESOURCES.petsData.find(data.pet_no);

        StartCoroutine(Init( action, data, ele ));
    }

	/// <summary>
	/// Sets the pet fields and title, starts the status text request in parallel, then waits for
	/// the model to load before removing the connect dialog and calling m_InitAction.
	/// </summary>
	public System.Collections.IEnumerator Init( System.Action<string> action, PetData data, PetsElement ele ) {
		CommonUtilBase.CreateConnectDialog();

		m_Action = action;
		m_SelectPetData = data;
		m_SelectPetEle = ele;
		m_TitleLabel.text = GetPetNameText( m_SelectPetData, ele );

		StartCoroutine( GetStatus() );

		yield return m_PetViewer.InitTask( m_SelectPetEle );

		// Model loading may finish after the status mode has already been chosen, so the model is
		// hidden again here to keep it from showing over the status view.
		if( m_SelectMode == PetManageWindow.WindowMode.Status ) {
			m_PetViewer.EnableModel = false;
		}
		CommonUtilBase.DeleteConnectDialog();

		if( m_InitAction != null ) {
			m_InitAction();
		}
	}

	/// <summary>
	/// Reuses the callback already stored, so reloading a different pet keeps the same handler.
	/// </summary>
	public void Init( PetData petData ) {
		Init( m_Action, petData );
	}

	/// <summary>
	/// The tab label texts set here must also be the tab buttons' GameObject names, because
	/// OnChildClick tells the tabs apart by comparing names with these same strings.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		m_PreviewButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.STR_PET_PREVIEW );
		m_StatusButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.STR_PET_STATUS );
	}

	void Start() {
		SetWindowMode( m_DefaultMode );
		SetFocus();
	}

	/// <summary>
	/// Returns early when the mode is unchanged, so the visuals are only written on a real switch.
	/// Preview hides the status panel and shows the model, and Status hides the model; each branch
	/// also swaps sprite and tint between the two tab backgrounds.
	/// </summary>
	private void SetWindowMode( PetManageWindow.WindowMode mode ) {
		if( m_SelectMode == mode ) {
			return;
		}
		m_SelectMode = mode;

		if( m_SelectMode == PetManageWindow.WindowMode.Preview ) {
			m_StatusModeObj.SetActive( false );
			m_PreviewButtonBack.color = BUTTONSELECT_COLOR;
			m_PreviewButtonBack.spriteName = SELECT_SPRITE;
			m_PetViewer.EnableModel = true;

			m_StatusButtonBack.spriteName = NON_SELECT_SPRITE;
			m_StatusButtonBack.color = Color.white;
			m_PreviewModeObj.SetActive( true );
		} else {
			m_PetViewer.EnableModel = false;
			m_PreviewButtonBack.color = Color.white;
			m_PreviewButtonBack.spriteName = NON_SELECT_SPRITE;

			m_StatusButtonBack.spriteName = SELECT_SPRITE;
			m_StatusButtonBack.color = BUTTONSELECT_COLOR;
			m_PreviewModeObj.SetActive( false );
			m_StatusModeObj.SetActive( true );
		}
	}

	/// <summary>
	/// Returns the Coroutine so a caller can yield on it and wait until the pet has been reloaded.
	/// </summary>
	public Coroutine GetPetInfo( long uid ) {
		return StartCoroutine( GetPetInfoTask( uid ) );
	}

	/// <summary>
	/// Fetches the player's pet list and reloads the window with the first pet whose pet_uid
	/// matches; if none matches, the window keeps its current pet. The egg data passed to the
	/// callback is not used.
	/// </summary>
	public IEnumerator GetPetInfoTask( long uid ) {
		CommonUtilBase.CreateConnectDialog();
		yield return PetManageWindow.GetPetList(
			( list, eggdata ) => {
				foreach( PetData d in list ) {
					if( d.pet_uid == uid ) {
						Init( d );
						break;
					}
				}
			} );
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Tab clicks switch the mode and never reach the callback. Any other click passes the clicked
	/// GameObject's name, so the OK button object must be named "ok" for ACTION_OK to arrive.
	/// </summary>
	public override void OnChildClick( GameObject component ) {
		if( m_isAlreadyClick ) {
			return;
		}
		m_isAlreadyClick = true;
		string name = component.name;

		if( name == StringTable.GetStringTable( StringTable.TableData.STR_PET_PREVIEW ) ) {
			SetWindowMode( PetManageWindow.WindowMode.Preview );
			return;
		}

		if( name == StringTable.GetStringTable( StringTable.TableData.STR_PET_STATUS ) ) {
			SetWindowMode( PetManageWindow.WindowMode.Status );
			return;
		}

		if( m_Action != null ) {
			m_Action.Invoke( component.name );
		}
	}

	/// <summary>
	/// Ignored while an overlay panel exists. Unlike clicks, this is not limited by
	/// m_isAlreadyClick.
	/// </summary>
	public override void OnBackKey() {
		if( OverlayUiPanelControl.isExist == true ) {
			return;
		}
		if( m_Action != null ) {
			m_Action.Invoke( ACTION_CANCEL );
		}
	}

	public static string GetPetNameText( PetData data ) {
		PetsElement ele = GlobalResources.GLOBAL_RESOURCES.petsData.find(data.pet_no);

		return GetPetNameText( data, ele );
	}

	/// <summary>
	/// Joins the pet name, the STR_LV label text and the level with no separators. If no pets-table
	/// element is found, it returns an empty string.
	/// </summary>
	public static string GetPetNameText( PetData data, PetsElement ele) {
		string text = String.Empty;
		string appendText = "";
		if( ele != null ) {
			text = appendText + ele.pet_name + StringTable.GetStringTable( StringTable.TableData.STR_LV ) + data.st_lv;
		} else {
			text = appendText;
		}

		return text;
	} 

	public static string GetStatusText( PetData data ) {
		PetsElement ele = GlobalResources.GLOBAL_RESOURCES.petsData.find(data.pet_no);

		return GetStatusText( data, ele );
	}

	/// <summary>
	/// Returns a name line and a level line without server calls, or an empty string when the
	/// element is null.
	/// </summary>
	public static string GetStatusText( PetData data, PetsElement ele ) {
		var text = String.Empty;
		
		if( ele != null )
		{
            PetLevelsElement petLevelsElement = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(ele.exp_table_no, (short)(data.st_lv + 1));

			int ex = GetLvPer( data );

			text = String.Format( "名前：{0}\n", ele.pet_name );
			text += String.Format( "Lv：{0}\n", data.st_lv );
		}
		else
		{
			text = "";
		}
		return text;
	}

	/// <summary>
	/// Builds the full status text and gives it to desc. The level line includes the in-level
	/// percentage only when a level-table entry exists for the next level. After that comes a blank
	/// line, one line for each non-zero stat bonus from the server, another blank line and the pet
	/// description. If the pet number is not in the table, desc gets an empty string.
	/// </summary>
	public static IEnumerator GetStatusText(System.Action<string> desc, PetData petData) {
		PetsElement ele = GlobalResources.GLOBAL_RESOURCES.petsData.find(petData.pet_no);
		string text = String.Empty;

		if( ele != null ) {
			PetLevelsElement petLevelsElement = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(ele.exp_table_no, (short)(petData.st_lv + 1));

			if( petLevelsElement != null ) {
				int ex = PetStatusWindow.GetLvPer(petData);
				text += String.Format( "Lv：{0}\nLvあたりの熟練度：{1}％\n", petData.st_lv, ex );
			} else {
				text += String.Format( "Lv：{0}\n", petData.st_lv );
			}

			text += "\n";

			// An owned pet (uid above zero) has its bonuses requested by uid; otherwise they are
			// requested by pet number and level, which still works for a pet that is not owned.
			if( petData.pet_uid > 0 ) {
				yield return CommonApi.PetGetStatusEffectStart(
				( info ) => {
					// When the response has no value, no bonus lines are added, but both blank
					// lines and the description still follow.
					if( info.HasValue ) {
						PetGetStatusEffectResponse.Info statusInfo = info.Value;

						if( statusInfo.add_hp != 0 ) {
							text += String.Format( StringTable.GetStringTable( StringTable.TableData.STR_PET_HP ) + "：{0}\n", statusInfo.add_hp );
						}
						if( statusInfo.add_sp != 0 ) {
							text += String.Format( StringTable.GetStringTable( StringTable.TableData.STR_PET_SP ) + "：{0}\n", statusInfo.add_sp );
						}
						if( statusInfo.add_str != 0 ) {
							text += String.Format( StringTable.GetStringTable( StringTable.TableData.STR_PET_STR ) + "：{0}\n", statusInfo.add_str );
						}
						if( statusInfo.add_vit != 0 ) {
							text += String.Format( StringTable.GetStringTable( StringTable.TableData.STR_PET_VIT ) + "：{0}\n", statusInfo.add_vit );
						}
						if( statusInfo.add_men != 0 ) {
							text += String.Format( StringTable.GetStringTable( StringTable.TableData.STR_PET_MEN ) + "：{0}\n", statusInfo.add_men );
						}
						if( statusInfo.add_dex != 0 ) {
							text += String.Format( StringTable.GetStringTable( StringTable.TableData.STR_PET_DEX ) + "：{0}\n", statusInfo.add_dex );
						}
						if( statusInfo.add_int != 0 ) {
							text += String.Format( StringTable.GetStringTable( StringTable.TableData.STR_PET_INT ) + "：{0}\n", statusInfo.add_int );
						}
					}
				},
				petData.pet_uid );
			} else {
				yield return CommonApi.PetGetStatusEffectStart(
				( info ) => {
					if( info.HasValue ) {
						PetGetStatusEffectResponse.Info statusInfo = info.Value;

						if( statusInfo.add_hp != 0 ) {
							text += String.Format( StringTable.GetStringTable( StringTable.TableData.STR_PET_HP ) + "：{0}\n", statusInfo.add_hp );
						}
						if( statusInfo.add_sp != 0 ) {
							text += String.Format( StringTable.GetStringTable( StringTable.TableData.STR_PET_SP ) + "：{0}\n", statusInfo.add_sp );
						}
						if( statusInfo.add_str != 0 ) {
							text += String.Format( StringTable.GetStringTable( StringTable.TableData.STR_PET_STR ) + "：{0}\n", statusInfo.add_str );
						}
						if( statusInfo.add_vit != 0 ) {
							text += String.Format( StringTable.GetStringTable( StringTable.TableData.STR_PET_VIT ) + "：{0}\n", statusInfo.add_vit );
						}
						if( statusInfo.add_men != 0 ) {
							text += String.Format( StringTable.GetStringTable( StringTable.TableData.STR_PET_MEN ) + "：{0}\n", statusInfo.add_men );
						}
						if( statusInfo.add_dex != 0 ) {
							text += String.Format( StringTable.GetStringTable( StringTable.TableData.STR_PET_DEX ) + "：{0}\n", statusInfo.add_dex );
						}
						if( statusInfo.add_int != 0 ) {
							text += String.Format( StringTable.GetStringTable( StringTable.TableData.STR_PET_INT ) + "：{0}\n", statusInfo.add_int );
						}
					}
				},
				ele.pet_no, petData.st_lv );
			}

			text += "\n";
			text += ele.pet_desc;
		}

		desc.Invoke(text);
	}

	/// <summary>
	/// Shows its own connect dialog around the request and writes the finished text into the
	/// description panel.
	/// </summary>
	private IEnumerator GetStatus() {
		CommonUtilBase.CreateConnectDialog();
		yield return PetStatusWindow.GetStatusText(
			( text ) => {
				m_StateDescPanel.DescText = text;
			},
			m_SelectPetData );
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Gives the progress through the current level as a whole percent, truncated, from st_exp over
	/// the gap in total_exp between this level's entry and the next. For example, totals of 100 and
	/// 250 with st_exp 45 give 45 / 150 × 100 = 30. It returns 0 when the pet or either level entry
	/// is missing.
	/// </summary>
	public static int GetLvPer( PetData petData ) {
		PetsElement ele = GlobalResources.GLOBAL_RESOURCES.petsData.find(petData.pet_no);
		PetLevelsElement lvEle = null;
		PetLevelsElement nextEle = null;

		if( ele != null )
		{
            lvEle = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(ele.exp_table_no, (short)petData.st_lv);
            nextEle = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(ele.exp_table_no, (short)(petData.st_lv + 1));

			if( lvEle != null && nextEle != null ) {
				int lv_pet_exp = nextEle.total_exp - lvEle.total_exp;
				return (int)( (float)petData.st_exp / (float)lv_pet_exp * 100 );
			}
		}
		return 0;
	}

	/// <summary>
	/// Focuses the window's buttons and starts with the OK button, which is the parent object of
	/// its label, selected.
	/// </summary>
	public void SetFocus() {
		if( !dontCreateFocus ) {
			m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject );
			m_FocusCom.selectedObject = m_OkButtonLabel.transform.parent.gameObject;
		}
	}

	/// <summary>
	/// Builds the focus order: preview tab, status tab, OK and cancel (each only if its label is
	/// assigned), the description panel's own focus objects, then the feed button if one is
	/// assigned. Buttons are taken as the parent objects of their labels.
	/// </summary>
	public List<GameObject> GetFocusObjList() {
		List<GameObject> focusObjs = new List<GameObject>();

		focusObjs.Add( m_PreviewButtonLabel.transform.parent.gameObject );
		focusObjs.Add( m_StatusButtonLabel.transform.parent.gameObject );
		if( m_OkButtonLabel != null ) {
			focusObjs.Add( m_OkButtonLabel.transform.parent.gameObject );
		}
		if( m_CancelButtonLabel != null ) {
			focusObjs.Add( m_CancelButtonLabel.transform.parent.gameObject );
		}
		focusObjs.AddRange( m_StateDescPanel.GetFocusObjList() );
		if( m_ToFeedButtonObj != null ) {
			focusObjs.Add( m_ToFeedButtonObj );
		}

		return focusObjs;
	}


	/// <summary>
	/// Runs after the frame's input handling, so clearing the guard here allows one click again in
	/// the next frame.
	/// </summary>
	protected override void LateUpdate() {
		base.LateUpdate();
		m_isAlreadyClick = false;
	}

	/// <summary>
	/// Hides the feed and cancel buttons and moves the OK button to local x 0 in its parent.
	/// </summary>
	public void SetOneButton() {
		m_ToFeedButtonObj.SetActive( false );

		m_CancelButtonLabel.transform.parent.gameObject.SetActive( false );
		m_OkButtonLabel.transform.parent.transform.SetLocalPosX( 0 );
	}
}
