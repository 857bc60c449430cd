/*
 * Each frame, checks the RestTime countdown and, once it is zero or below, runs the action, then
 * either removes this component (once mode) or restarts the countdown from the interval. Start
 * seeds the countdown with interval, so interval should be set before the first frame.
 */
using System;
using UnityEngine;

public class ActionTimer : MonoBehaviour
{
	TimeSpan m_interval = new TimeSpan();
	Action m_action;
	bool m_is_once;
	RestTime m_rest_time = new RestTime();

	public TimeSpan interval { set { m_interval = value; } }
	public Action action { set { m_action = value; } }
	public bool is_once { set { m_is_once = value; } }

	void Start()
	{
		m_rest_time.SetRestTime( m_interval );
	}

	public void SetRestTime( TimeSpan rest_time )
	{
		m_rest_time.SetRestTime( rest_time );
	}

	//================================================================
	// privateメソッド
	//================================================================
	// 毎フレーム
	void Update()
	{
		TimeSpan t = m_rest_time.rest_time;

		if( t.TotalSeconds <= 0 )
		{
			if( m_action != null )
			{
				m_action();
			}
			if( m_is_once )
			{
				Destroy( this );
			}
			else
			{
				// Restarting here fires the action every interval.
				m_rest_time.SetRestTime( m_interval );
			}
		}
	}
}
