/*
 * Button command that asks a builder factory for a builder of the stored window type. When the
 * builder reaches the callback, it destroys the current window at once and opens a common window
 * from that builder.
 */
using UnityEngine;

public class ChangeWindowButtonCommand : ICommand {
	private GameObject m_window_object;
	private IBuilderFactory m_factory;
	private byte m_window_type;

	public ChangeWindowButtonCommand(GameObject window_object, IBuilderFactory factory, byte window_type)
	{
		m_window_object = window_object;
		m_factory = factory;
		m_window_type = window_type;
	}
	
	public void Execute()
	{
		m_factory.CreateBuilder(builder => {
			UnityEngine.Object.DestroyImmediate(m_window_object);
			CommonApi.CreateCommonWindow(builder);
		},
		m_window_type);
	}
}
