/*
 * Shows a short-lived popup with a fixed table string, reached via Create. A screen-covering
 * collider catches clicks behind it. It closes after three seconds, or earlier on a click of a
 * named child, playing its tweens back before destruction.
 */
using System.Collections;
using UnityEngine;

public class LeagueChanceGameNotify : UiPanelControl
{
	public static GameObject Create()
	{
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxl<string>(2870355499u));
	}

	[SerializeField]
	private UILabel m_label;

	[SerializeField]
	private TweenPosition m_twPos;

	[SerializeField]
	private TweenAlpha m_twAlp;

	[SerializeField]
	private BoxCollider m_collider;

	private float m_timer;

	private bool m_delete;

	protected override void Awake()
	{
		Vector3 zero = default(Vector3);
		base.Awake();
		m_label.text = StringTable.GetStringTable(StringTable.TableData.UI_Botton_AchiveDailyq);
		if (m_twPos != null)
		{
			zero = transform.localPosition;
			m_twPos.from = zero;
			// Slides from the current position to 60 units right and 1 lower in z.
			m_twPos.to = new Vector3(zero.x + 60f, zero.y, zero.z - 1f);
		}
		// Ten times the UI root size, so the collider covers the whole screen.
		m_collider.size = new Vector3(GameSystemBase.UIRootWidth * 10f, GameSystemBase.UIRootHeight * 10f, 1f);
	}

	private void Update()
	{
		m_timer += Time.deltaTime;
		// m_delete stops Update from calling Delete again while the object waits out its delayed
		// Destroy.
		if (m_timer > 3f && !m_delete)
		{
			Delete();
		}
	}

	private void Delete()
	{
		m_delete = true;
		if (m_twAlp == null && m_twPos == null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		// Disabled so no clicks land during the 0.25-second closing tween.
		m_collider.enabled = false;
		if (m_twPos != null)
		{
			m_twPos.Toggle();
		}
		if (m_twAlp != null)
		{
			m_twAlp.Toggle();
		}
		UnityEngine.Object.Destroy(base.gameObject, 0.25f);
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(ClickTask(component));
	}

	private IEnumerator ClickTask(GameObject component)
	{
		string componentName = component.name;
		if (componentName == Module.gxm<string>(2435634152u))
		{
			Delete();
		}
		yield break;
	}
}
