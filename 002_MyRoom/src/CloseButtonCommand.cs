/*
 * Closes a window by destroying it immediately, then clears SceneManager.invalidGamePlay and shows
 * the main UI again.
 */
using UnityEngine;

public class CloseButtonCommand : ICommand
{
	private GameObject m_window_object;

	public CloseButtonCommand(GameObject window_object)
	{
		m_window_object = window_object;
	}

	public void Execute()
	{
		UnityEngine.Object.DestroyImmediate(m_window_object);
		SceneManager.invalidGamePlay = false;
		UIManager.MainUIVisible = true;
	}

};
