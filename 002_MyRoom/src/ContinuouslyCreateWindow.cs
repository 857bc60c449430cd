 /*
  * Shows a modal panel where the player picks a count from 1 up to a given maximum, and reports
  * the choice through a callback. Create instantiates the prefab under the UI root and then calls
  * Init, which stores the callback and configures the count input. Awake fills the labels from the
  * string table, sizes the collider to the UI root and builds keyboard focus over the count
  * input's controls and both buttons. Create, Cancel or the back key each call the callback and
  * then destroy the window.
  */
 using UnityEngine;
using System.Collections.Generic;

public class ContinuouslyCreateWindow : OverlayUiPanelControl
{

	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_CreateButtonLabel;
	[SerializeField]
	private UILabel m_CancelButtonLabel;
	[SerializeField]
	private UILabel m_MessageTextLabel;
	[SerializeField]
	private CountInput m_CountInput;
	[SerializeField]
	private BoxCollider m_Collider;

	int m_ContinuouslyMax;
	System.Action<bool,int> m_Result;
	UIFocusableComponent m_FocusCom;

	public static ContinuouslyCreateWindow Create( System.Action<bool,int> action, int max )
	{
		ContinuouslyCreateWindow window = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, R.ui_continuously_create_window ).GetComponent<ContinuouslyCreateWindow>();
		window.Init( action, max );
		return window;
	}

	void Init( System.Action<bool,int> action, int max )
	{
		m_Result = action;
		m_ContinuouslyMax = max;
		// The range is 1 to max and the input starts at the maximum, so for max = 5 the player
		// sees 5 and can step down to 1.
		m_CountInput.MinCnt = 1;
		m_CountInput.MaxCnt = m_ContinuouslyMax;
		m_CountInput.NowCnt = m_ContinuouslyMax;
	}

	void ColliderSet()
	{
		// The two-argument Vector3 leaves z at 0, so the collider spans the full UI root width and
		// height.
		m_Collider.size = new Vector3( GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight );
	}

	protected override void Awake()
	{
		base.Awake();
		m_TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.STR_UI_CONTINUOUSLY_CREATE_TITLE );
		m_MessageTextLabel.text = StringTable.GetStringTable( StringTable.TableData.STR_UI_CONTINUOUSLY_CREATE_MESSAGE );
		m_CreateButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.STR_UI_CREATE );
		m_CancelButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.STR_404_CANCEL_BTN );
		ColliderSet();
		SetFocus();
	}

	public override void OnChildClick( GameObject component )
	{
		string name = component.name;
		switch(name)
		{
			case "CreateButton":
				// Create reports (true, current count) and Cancel reports (false, 0); the callback
				// is invoked without a null check, so Create/Init must have supplied one.
				m_Result( true, m_CountInput.NowCnt );
				Destroy( gameObject );
				break;
			case "CancelButton":
				m_Result( false, 0 );
				Destroy( gameObject );
				break;
		}
	}

	public override void OnBackKey()
	{
		m_Result( false, 0 );
		Destroy( gameObject );
	}

	void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject );
		m_FocusCom.onCancelKeyAction = () =>
		{
			// The cancel key only moves focus to the Cancel button's object, so the player must
			// still confirm Cancel explicitly.
			m_FocusCom.SelectObject( m_CancelButtonLabel.transform.parent.gameObject, false );
		};
	}

	List<GameObject> GetFocusObjList()
	{
		List<GameObject> objs = new List<GameObject>();
		// Focus order is the count input's own objects, then Create, then Cancel; the buttons are
		// the labels' parent objects.
		objs.AddRange( m_CountInput.GetFocusObjList() );
		objs.Add( m_CreateButtonLabel.transform.parent.gameObject );
		objs.Add( m_CancelButtonLabel.transform.parent.gameObject );
		return objs;
	}
}
