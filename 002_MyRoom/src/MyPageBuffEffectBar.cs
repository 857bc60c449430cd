/*
 * Shows a buff's description and a time as a string-table prefix plus HH:MM:SS, rebuilt every
 * frame from the seconds last given to SetParameter.
 */
using UnityEngine;


public class MyPageBuffEffectBar : MonoBehaviour
{
	[SerializeField] UILabel m_EffectLabel;
	[SerializeField] UILabel m_EffectTimeLabel;

	int m_Time = 0;
	public bool TimeHide { get { return m_TimeHide; } set { m_TimeHide = value; } }

	private bool m_TimeHide = false;



	void Update()
	{
		int totalSec = m_Time;
		// Hours are not wrapped at 24; for example, 90061 seconds shows 25:01:01.
		int timeHour = totalSec / 3600;
		totalSec %= 3600;
		int timeMin = totalSec / 60;
		totalSec %= 60;
		int timeSec = totalSec;

		if (m_TimeHide == false)
		{
			m_EffectTimeLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_TABLE_MYPAGE) +
			timeHour.ToString("D2") + ":" +
			timeMin.ToString("D2") + ":" +
			timeSec.ToString("D2");
		}
		else
		{
			m_EffectTimeLabel.text = string.Empty;
		}
	}

	public void SetParameter(string _buffEffectString, int _time)
	{
		m_EffectLabel.text = _buffEffectString;
		m_Time = _time;
	}
}
