/*
 * Runs the gamepad button-configuration window, which holds four key-config sub-panels (Basic,
 * Move, Camera, Shortcut) and one confirm dialog, all created from prefabs the first time the
 * window is enabled. The Enable setter drives the window: it activates the hierarchy, builds the
 * panels once, shows Basic and requests focus. Clicks on the plate buttons go through ClickTask,
 * which switches the visible panel, resets bindings to default, or closes the window and tells the
 * owner. The confirm dialog and the active PadConfigPanel trade key and function text through
 * enableConfirm, while this window's own colliders are switched off.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class OptionPadConfigWindow : UiPanelControl
{
	/// <summary>
	/// Basic through Shortcut double as indexes into a_pad_cfg_path and a_pad_cfg_objects. HideAll
	/// equals 4, one past the last panel, so it selects no panel.
	/// </summary>
	private enum Type : int
	{
		Basic = 0,
		Move,
		Camera,
		Shortcut,
		HideAll,

		MAX,
	}


	[SerializeField] private UILabel	m_LeftTitleLabel;
	[SerializeField] private UILabel	m_RightTitleLabel;
	[SerializeField] private UILabel	m_ControlButtonLabel;
	[SerializeField] private UILabel	m_ActionButtonLabel;
	[SerializeField] private UILabel	m_DefaultButtonLabel;
	[SerializeField] private UILabel	m_EnterButtonLabel;


	/// <summary>
	/// Starts as HideAll so the first change_panel(Type.Basic) is not skipped by the same-type
	/// early return.
	/// </summary>
	private Type curCtrlType = Type.HideAll;
	private string[] a_pad_cfg_path =
	{
		menuPrefabDataStringData.KeyConfigBasicPrefabStr,
		menuPrefabDataStringData.KeyConfigMovePrefabStr,
		menuPrefabDataStringData.KeyConfigCameraPrefabStr,
		menuPrefabDataStringData.KeyConfigShortcutPrefabStr,
	};

	private OptionControlSettingWindow owner = null;
	private GameObject confirm_dlg_obj = null;
	private PadConfigConfirm confirmCom = null;
	private GameObject[] a_pad_cfg_objects = null;
	private PadConfigPanel curConfigPanel = null;
	private UIFocusableComponent focusCom = null;
	private bool b_isEnableOnce = false;



	public OptionControlSettingWindow Owner
	{
		get{ return this.owner; }
		set{ this.owner = value; }
	}


	protected override void Awake()
	{
		base.Awake();

		SetText();
		SetFocus();
	}


	public UIFocusableComponent FocusCom
	{
		get{ return this.focusCom; }
	}
	public bool Enable
	{
		set
		{
			CommonUtilBase.SetActiveRecursively( this.gameObject, value );

			// The z offset is applied on the first enable only, so repeated show and hide cycles
			// do not keep pushing the window back by 15.
			if( false == this.b_isEnableOnce && true == value )
			{
				var pos = this.transform.localPosition;
				pos.z -= padCfgPanelOffset;

				this.transform.localPosition = pos;

				this.b_isEnableOnce = true;
			}

			// Panels are created lazily on the first enable and then reused.
			if( null == this.a_pad_cfg_objects && true == value )
			{
				create_panels();
			}

			if( true == value )
			{
				this.change_panel( Type.Basic );
			}

			this.ChangeFocus();
		}
	}

	public static int	padCfgPanelOffset{ get{ return 15; } }


	private void		create_panels()
	{
		this.a_pad_cfg_objects = new GameObject[ this.a_pad_cfg_path.Length ];

		int i = 0;
		var a_path = this.a_pad_cfg_path;
		for( int ii=0; ii<a_path.Length; ii++ )
		{
			var path = a_path[ii];

			// Each panel is moved 5 units back on z. The confirm dialog is moved 7, which puts it
			// behind the panels.
			var obj = CommonApiBase.CreateUi( menuPrefabDataStringData.UiOptionControlPrefabDirStr, path );
			var pos = obj.transform.localPosition;

			pos.z -= 5.0f;

			obj.transform.localPosition = pos;

			// Only the first panel (Basic) starts visible.
			CommonUtilBase.SetActiveRecursively( obj, 0 == i );

			this.a_pad_cfg_objects[ i ] = obj;

			obj.GetComponent<PadConfigPanel>().Owner = this;

			i++;
		}

		this.confirm_dlg_obj = CommonApiBase.CreateUi( menuPrefabDataStringData.UiOptionControlPrefabDirStr, menuPrefabDataStringData.KeyConfigConfirmPrefabStr );
		// At this point confirmCom and curConfigPanel are still null, so this call only hides the
		// dialog and re-enables this window's child colliders. It skips the text copy.
		this.enableConfirm = false;

		var confirm_pos = this.confirm_dlg_obj.transform.localPosition;
		confirm_pos.z -= 7.0f;

		this.confirm_dlg_obj.transform.localPosition = confirm_pos;

		this.confirmCom = this.confirm_dlg_obj.GetComponent<PadConfigConfirm>();
		this.confirmCom.Owner = this;
	}
	/// <summary>
	/// Shows the panel at index _type and hides the rest. With HideAll, no index matches, so all
	/// panels are hidden.
	/// </summary>
	private void		change_panel( Type _type )
	{
		if( _type == this.curCtrlType ){ return; }


		int i = 0;
		GameObject obj = null;
		var a_obj = this.a_pad_cfg_objects;
		if( null != a_obj )
		{
			for( int ii=0; ii<a_obj.Length; ii++ )
			{
				obj = a_obj[ii];

				if( null == obj ){ continue; }

				// i counts only non-null entries, so it matches ii only while no entry is null.
				CommonUtilBase.SetActiveRecursively( obj, (int)_type == i );

				i++;
			}
		}

		this.curCtrlType = _type;
		this.SetRightTitleText();

		// With HideAll, curCtrlPanel is null, so curConfigPanel keeps pointing at the previously
		// shown panel.
		obj = this.curCtrlPanel;
		if( null != obj )
		{
			this.curConfigPanel = obj.GetComponent<PadConfigPanel>();
		}
	}
	private GameObject	curCtrlPanel
	{
		get
		{
			if( null != this.a_pad_cfg_objects )
			{
				if( (int)this.curCtrlType < (int)Type.HideAll ){ return this.a_pad_cfg_objects[ (int)this.curCtrlType ]; }
			}
			return null;
		}
	}
	public bool		enableConfirm
	{
		set
		{
			// Does nothing until create_panels has built the dialog.
			if( this.confirm_dlg_obj == null )
			{
				return;
			}

			CommonUtilBase.SetActiveRecursively( this.confirm_dlg_obj, value );

			if( null != curConfigPanel && null != this.confirmCom )
			{
				// Opening copies the current panel's key text, function text and function into the
				// dialog. Closing writes the dialog's button text back to the panel.
				if( true == value )
				{
					this.confirmCom.curButtonText = this.curConfigPanel.keyText;
					this.confirmCom.curFuncText = this.curConfigPanel.curFuncText;
					this.confirmCom.selFunction = this.curConfigPanel.curFunction;
				}
				else
				{
					this.curConfigPanel.keyText = this.confirmCom.curButtonText;
				}
			}

			// While the dialog is open, the BoxColliders on this window's direct children are
			// disabled so clicks cannot reach them.
			this.collsion_change( this.gameObject, !value );
		}
	}
	/// <summary>
	/// Sends a new button label to the panel that lists _func: index 3 for the action-type axes,
	/// index 0 for the movement and lock-on axes. Returns false for any other axis. Requires
	/// create_panels to have run.
	/// </summary>
	public bool		ChangeButtonText( PadInput.Axes _func, ControllerButtons _button )
	{
		switch( _func )
		{
			case PadInput.Axes.Jump:
			case PadInput.Axes.DiveRoll:
			case PadInput.Axes.Squat:
			case PadInput.Axes.Step:
			case PadInput.Axes.ActionButton1:
			case PadInput.Axes.ActionButton2:
			case PadInput.Axes.ActionButton3:
			case PadInput.Axes.ActionButton4:
			case PadInput.Axes.Pause:
			case PadInput.Axes.Record:
			case PadInput.Axes.SelectLockOn:
				this.a_pad_cfg_objects[ 3 ].GetComponent<PadConfigPanel>().ChangeText( _func, _button );
				break;


			case PadInput.Axes.MainMove:
			case PadInput.Axes.TargetMove:
			case PadInput.Axes.LockOn:
				this.a_pad_cfg_objects[ 0 ].GetComponent<PadConfigPanel>().ChangeText( _func, _button );
				break;


			default:
				return false;
		}
		return true;
	}

	private void		OnDestroy()
	{
		if( null != this.a_pad_cfg_objects )
		{
			GameObject obj = null;
			var a_obj = this.a_pad_cfg_objects;
			for( int ii=0; ii<a_obj.Length; ii++ )
			{
				obj = a_obj[ ii ];

				if( null == obj ){ continue; }

				DestroyImmediate( obj );
			}
		}
		// The panels and dialog are created through CreateUi and tracked in these fields, so they
		// are destroyed here along with the window.
		DestroyImmediate( this.confirm_dlg_obj );
	}


	private void					Update()
	{
		this.CheckRightInput();
	}


	public override void				OnChildClick( GameObject component )
	{
		StartCoroutine( this.ClickTask( component ) );
	}


	/// <summary>
	/// The body never yields, so StartCoroutine runs it through in one call. It acts on the clicked
	/// object's name.
	/// </summary>
	private IEnumerator					ClickTask( GameObject _send_obj )
	{
		var name = _send_obj.name;
		if( name == menuPrefabDataStringData.Controlplate0Str ) // Default
		{
			// Resets the bindings to default and saves them. The text refresh below then shows the
			// new values on every panel.
			PadInput.SetDefaultWithSave();
		}
		else if( name == menuPrefabDataStringData.Controlplate1Str ) // Cancel
		{
			// Cancel hides the panels, disables this window and notifies the owner. yield break
			// skips the text refresh.
			this.change_panel( Type.HideAll );
			this.Enable = false;
			Owner.closePadConfig = true;
			yield break;
		}
		else if( name == menuPrefabDataStringData.Controlplate2Str ) // Apply
		{
			// Apply hides the panels and notifies the owner but does not set Enable to false.
			this.change_panel( Type.HideAll );
			Owner.closePadConfig = true;
			yield break;
		}
		else if( name == menuPrefabDataStringData.Controlplate3Str ) // Basic
		{
			this.change_panel( Type.Basic );
		}
		else if( name == menuPrefabDataStringData.Controlplate4Str ) // Menu
		{
			this.change_panel( Type.Shortcut );
		}
		else if( name == menuPrefabDataStringData.Controlplate5Str ) // Move
		{
			this.change_panel( Type.Move );
		}
		else if( name == menuPrefabDataStringData.Controlplate6Str ) // Camera
		{
			this.change_panel( Type.Camera );
		}

		this.update_all_panel_button_text();


	}


	public override void	OnBackKey()
	{
		this.change_panel( Type.HideAll );
		this.Enable = false;

		Owner.closePadConfig = true;
	}


	/// <summary>
	/// Assumes the panels exist.
	/// </summary>
	private void		update_all_panel_button_text()
	{
		var panels = this.a_pad_cfg_objects;
		for( int ii=0; ii<panels.Length; ii++ )
		{
			var panel = panels[ ii ];

			if( panel == null ){ continue; }
			panel.GetComponent<PadConfigPanel>().UpdateButtonText();
		}
	}
	public void	DefaultSetting()
	{
		ChangeDispObj();
	}

	public void ChangeDispObj()
	{
	}


	/// <summary>
	/// Touches only direct children of _rtobj, not deeper descendants.
	/// </summary>
	private void	collsion_change( GameObject _rtobj, bool isFlag )
	{
		for( int ii=0; ii<_rtobj.transform.childCount; ii++ )
		{
			var obj = _rtobj.transform.GetChild(ii).gameObject;
			var comp = obj.GetComponent<BoxCollider>();
			if( comp != null )
			{
				comp.enabled = isFlag;
			}
		}
	}


	private void	SetFocus()
	{
		focusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject );
		// Left and right movement is turned off in the focus component.
		focusCom.disableDefaultLRMove = true;
		focusCom.OnCursorMoveAction = (obj) =>
		{
			// When the cursor moves, the selected object gets the cursor-off message, unless the
			// object's name matches ControlplateStr or Controlplate0Str.
			if( obj.name != menuPrefabDataStringData.ControlplateStr )
			{
				if( obj.name != menuPrefabDataStringData.Controlplate0Str )
				{
					this.focusCom.selectedObject.SendMessage( menuInitDataStringData.CursorOffMethodStr );
				}
			}
		};
	}
	private System.Collections.Generic.List<GameObject>	GetFocusObjList()
	{
		var result = new System.Collections.Generic.List<GameObject>();
		var colider_list = new System.Collections.Generic.List<BoxCollider>();

		colider_list.AddRange( this.gameObject.GetComponentsInChildren<BoxCollider>() );
		// Sorts top to bottom by localPosition.y, descending. The difference is cast to int, so
		// colliders less than 1 unit apart compare equal (for example, 10.5 - 10.2 becomes 0).
		// Each y is relative to its own parent.
		colider_list.Sort( (a,b) => (int)(b.transform.localPosition.y-a.transform.localPosition.y) );

		foreach( var comp in colider_list )
		{
			result.Add( comp.gameObject );
		}
		return result;
	}

	public void		ChangeFocus()
	{
		if( null != this.focusCom ){ UIFocusManager.RequestFocus( this.focusCom ); }
	}
	private void	CheckRightInput()
	{
		if( PadInput.GetButtonDown( PadInput.Axes.DecideAction ) )
		{
			// The decide button hands focus to the visible sub-panel only while this window's
			// focus component holds focus.
			if( UIFocusManager.NowFocusComponent == focusCom && null != this.curConfigPanel )
			{
				this.curConfigPanel.ChangeFocus();
			}
		}
	}

	private void	SetText()
	{
		m_LeftTitleLabel.text		= StringTable.GetStringTable( StringTable.TableData.OPTION_PAD_BUTTON_CONFIG );
		// The right title stays empty until change_panel picks a panel.
		m_RightTitleLabel.text		= string.Empty;
		m_ControlButtonLabel.text	= StringTable.GetStringTable( StringTable.TableData.OPTION_PAD_BUTTON_CONTROL_TYPE_CONTROL );
		m_ActionButtonLabel.text	= StringTable.GetStringTable( StringTable.TableData.OPTION_PAD_BUTTON_CONTROL_TYPE_ACTION );
		// The Default and Enter buttons reuse the yes and no strings from the default dialog.
		m_DefaultButtonLabel.text	= StringTable.GetStringTable( StringTable.TableData.OPTION_DEFAULT_DIALOG_BUTTON_YES );
		m_EnterButtonLabel.text		= StringTable.GetStringTable( StringTable.TableData.OPTION_DEFAULT_DIALOG_BUTTON_NO );
	}
	private void	SetRightTitleText()
	{
		// HideAll matches no case, so the previous title text is kept.
		switch( this.curCtrlType )
		{
		case Type.Basic:	m_RightTitleLabel.text	= StringTable.GetStringTable( StringTable.TableData.OPTION_PAD_BUTTON_CONTROL_TYPE_BASIC );		break;
		case Type.Move:		m_RightTitleLabel.text	= StringTable.GetStringTable( StringTable.TableData.OPTION_PAD_BUTTON_CONTROL_TYPE_MOVE );		break;
		case Type.Shortcut:	m_RightTitleLabel.text	= StringTable.GetStringTable( StringTable.TableData.OPTION_PAD_BUTTON_CONTROL_TYPE_SHORTCUT );	break;
		case Type.Camera:	m_RightTitleLabel.text	= StringTable.GetStringTable( StringTable.TableData.OPTION_PAD_BUTTON_CONTROL_TYPE_CAMERA );		break;
		}
	}
}
