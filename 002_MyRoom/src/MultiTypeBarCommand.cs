/*
 * Adapter that lets a bar run an injected IBarCommand, passing the command the bar's own BarBase.
 */
using UnityEngine;

public class MultiTypeBarCommand : ButtonCommandComponent
{
	private IBarCommand m_command = null;
	public IBarCommand command { set { m_command = value; } }

	public override void Execute()
	{
		if(m_command != null)
		{
			m_command.Execute(this.gameObject.GetComponent<BarBase>());
		}
	}
}
