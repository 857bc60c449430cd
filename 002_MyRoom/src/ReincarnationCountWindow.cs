using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Screen shown after a rebirth, with the player's rebirth count; OK or the back key closes the
/// rebirth screens through the manager.
/// </summary>
public class ReincarnationCountWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_titleLabel;

	[SerializeField]
	private UILabel m_countLabel;

	[SerializeField]
	private UILabel m_OKButtonLabel;

	private ReincarnationManager m_manager;

	public ReincarnationManager Manager
	{
		set
		{
			m_manager = value;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_PROPERTY_REINCARNATION);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_OK_00);
		List<GameObject> list = new List<GameObject>();
		list.Add(m_OKButtonLabel.transform.parent.gameObject);
		UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
	}

	/// <summary>
	/// The count is read each time the window is shown, so it includes the rebirth just done.
	/// </summary>
	private void OnEnable()
	{
		m_countLabel.text = PlayerController.inst.playerStatus.reincarnationCount.ToString();
	}

	public override void OnChildClick(GameObject component)
	{
		if (component.name == "BTN__OK_00")
		{
			m_manager.Close();
		}
	}

	public override void OnBackKey()
	{
		m_manager.Close();
	}
}
