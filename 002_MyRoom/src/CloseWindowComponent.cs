/*
 * Closes a window from a button component. It destroys the set object at frame end, clears
 * invalidGamePlay and shows the main UI.
 */
using UnityEngine;

public class CloseWindowComponent : ButtonCommandComponent
{
	private GameObject m_destroy_object;

	public GameObject destroy_object
	{
		set
		{
			m_destroy_object = value;
		}
	}

	public override void Execute()
	{
		UnityEngine.Object.Destroy(m_destroy_object);
		SceneManager.invalidGamePlay = false;
		UIManager.MainUIVisible = true;
	}
}
