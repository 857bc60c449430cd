/*
 * Shows an icon panel that, on a click of a child with a particular name, creates one notify panel
 * and parents it under itself, tracking it in m_notify.
 */
using System.Collections;
using UnityEngine;

public class LeagueChanceGameIcon : UiPanelControl
{
	public static GameObject Create()
	{
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxp<string>(3761421108u));
	}

	private GameObject m_notify;

	protected override void Awake()
	{
		base.Awake();
		m_notify = null;
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(ClickTask(component));
	}

	private IEnumerator ClickTask(GameObject component)
	{
		string componentName = component.name;
		if (componentName == Module.gxm<string>(1457111688u))
		{
			// The notify destroys itself later, and Unity's null check is then true again, so a
			// later click can create a new one.
			if (m_notify == null)
			{
				m_notify = LeagueChanceGameNotify.Create();
				m_notify.transform.parent = transform;
			}
		}
		yield break;
	}
}
