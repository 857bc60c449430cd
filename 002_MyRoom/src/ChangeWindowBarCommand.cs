/*
 * Bar command that swaps one window for another. Execute destroys the stored window object, then
 * asks the stored factory to create the window of the stored type. Fields come from either
 * constructor or the write-only setters. The factory must be set before Execute, because it is
 * called directly.
 */
using UnityEngine;

public class ChangeWindowBarCommand : IBarCommand
{
	private GameObject m_window_object;
	private IWindowFactory m_window_factory;
	private int m_next_window_type;
	
	public ChangeWindowBarCommand()
	{
		
	}	
		
	public ChangeWindowBarCommand(GameObject window_object, int next_window_type)
	{
		m_window_object = window_object;
		m_next_window_type = next_window_type;
	}
		
	public ChangeWindowBarCommand(GameObject window_object, int next_window_type, IWindowFactory window_factory)
	{
		m_window_object = window_object;
		m_next_window_type = next_window_type;
		m_window_factory = window_factory;
	}

	/// <summary>
	/// アクセサ
	/// </summary>
	/// <value>The window_object.</value>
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

	public virtual void Execute(BarBase bar)
	{
		// Object.Destroy takes effect at the end of the frame, so the old window still exists
		// while the new one is created.
		UnityEngine.Object.Destroy(m_window_object);
		m_window_factory.CreateWindow(m_next_window_type);
	}
}
