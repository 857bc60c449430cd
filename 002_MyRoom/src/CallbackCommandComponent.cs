/*
 * Button command that runs an assigned callback when executed, and does nothing while none is set.
 */
using UnityEngine;

using System;

public class CallbackCommandComponent : ButtonCommandComponent
{
	private Action m_callback;

	public Action callback
	{
		set
		{
			m_callback = value;
		}
	}

	public override void Execute()
	{
		if(m_callback != null)
		{
			m_callback();
		}
	}
}
