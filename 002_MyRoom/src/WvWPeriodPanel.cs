/*
 * Shows a period heading from the string table and a period text built by formatting start and end
 * strings into a table template.
 */
using UnityEngine;

public class WvWPeriodPanel : MonoBehaviour
{
	[SerializeField]
	private UILabel m_PeriodLabl = null;
	[SerializeField]
	private UILabel m_PeriodTextLabel = null;

	public string PeriodNameText
	{
		get { return m_PeriodLabl.text; }
		set { m_PeriodLabl.text = value; }
	}

	public string PeriodText
	{
		get { return m_PeriodTextLabel.text; }
		set { m_PeriodTextLabel.text = value; }
	}

	public void Init()
	{
		m_PeriodLabl.text = StringTable.GetStringTable(StringTable.TableData.LWT_OCCUPATION_PERIOD);
		// Blank start and end still go through the template, leaving its fixed wording with empty
		// slots.
		SetPeriod("", "");
	}

	public void SetPeriod(string start, string end)
	{
		m_PeriodTextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.LWT_OCCUPATION_PERIOD_TEXT),start,end);
	}
}
