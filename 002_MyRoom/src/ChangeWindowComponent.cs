/*
 * Button component that replaces the current window with a new one. Execute destroys the stored
 * window object at once, then creates the window of the stored type if a factory is set. Fields
 * come from the setters or from either Set overload.
 */
using UnityEngine;

public class ChangeWindowComponent : ButtonCommandComponent
{
	private GameObject m_window_object;
	private IWindowFactory m_window_factory;
	private int m_next_window_type;

	public GameObject window_object
	{
		set
		{
			m_window_object = value;
		}
	}

	public IWindowFactory window_factory
	{
		set
		{
			m_window_factory = value;
		}
	}

	public int next_window_type
	{
		set
		{
			m_next_window_type = value;
		}
	}

	public void Set(GameObject window_object,int next_window_type)
	{
		m_window_object = window_object;
		m_next_window_type = next_window_type;
	}

	public void Set(GameObject window_object,int next_window_type,IWindowFactory factory)
	{
		m_window_object = window_object;
		m_next_window_type = next_window_type;
		m_window_factory = factory;
	}

	public override void Execute()
	{
		// Without a window object, nothing happens at all, and no new window is created either.
		if(m_window_object != null)
		{
			DestroyImmediate(m_window_object);
			if(m_window_factory != null)
			{
				m_window_factory.CreateWindow(m_next_window_type);
			}
		}
	}
}
