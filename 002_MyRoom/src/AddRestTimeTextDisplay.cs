/*
 * Each frame, shows the child Text's original caption with the remaining time beneath it. When the
 * countdown reaches zero it restores the caption, runs the callback and removes this component.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AddRestTimeTextDisplay : MonoBehaviour
{
	string m_base_name;
	Text m_label;
	RestTime m_rest_time = new RestTime();
	Action m_callback;

	public Action callback { set { m_callback = value; } }

	//================================================================
	// privateメソッド
	//================================================================
	// 最初のフレーム更新直前
	void Awake()
	{
		m_label = gameObject.GetComponentInChildren<Text>( true );
		if( m_label != null )
		{
			// Captured in Awake, before any Update appends time, so it stays the plain caption.
			m_base_name = m_label.text;
		}
	}

	public void SetRestTime( TimeSpan rest_time )
	{
		m_rest_time.SetRestTime( rest_time );
	}

	// 毎フレーム
	void Update()
	{
		TimeSpan timer = m_rest_time.rest_time;

		if( timer.TotalSeconds <= 0 )
		{
			// Drops the time line so the label shows just the caption again.
			m_label.text = m_base_name;
			if( m_callback != null )
			{
				m_callback();
			}
			Destroy( this );
		}
		else
		{
			m_label.text = m_base_name + "\n" + CommonApi.GetRestTimeText( timer, false );
		}
	}
}
