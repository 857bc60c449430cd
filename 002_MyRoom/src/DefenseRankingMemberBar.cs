/*
 * Shows one team member's name, level and job short name, and passes that member's CharaInfo to
 * onClick listeners when clicked.
 */
using UnityEngine;

public class DefenseRankingMemberBar : MonoBehaviour
{
	[SerializeField]
	private UILabel _nameLabel;

	[SerializeField]
	private UILabel _levelLabel;

	[SerializeField]
	private UILabel _jobNameLabel;

	private DefenseRanking.CharaInfo _element;

	private DefenseRankingDetailWindow.MemberBarClickEvent _onClick = new DefenseRankingDetailWindow.MemberBarClickEvent();

	private UILabel nameLabel
	{
		get
		{
			return _nameLabel;
		}
	}

	private UILabel levelLabel
	{
		get
		{
			return _levelLabel;
		}
	}

	private UILabel jobNameLabel
	{
		get
		{
			return _jobNameLabel;
		}
	}

	public DefenseRanking.CharaInfo element
	{
		get
		{
			return _element;
		}
		set
		{
			_element = value;
			// A character_no above zero marks a filled slot. The default CharaInfo the detail
			// window assigns to hidden bars clears all labels.
			if (_element.character_no > 0)
			{
				nameLabel.text = _element.name;
				// A level of 35 displays as "Lv35".
				levelLabel.text = "Lv" + _element.level;
				JobElement jobElement = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(_element.job_no);
				// When the job number has no matching job data, the job label is left empty.
				jobNameLabel.text = ((jobElement != null) ? jobElement.shortname : string.Empty);
			}
			else
			{
				nameLabel.text = string.Empty;
				levelLabel.text = string.Empty;
				jobNameLabel.text = string.Empty;
			}
		}
	}

	public DefenseRankingDetailWindow.MemberBarClickEvent onClick
	{
		get
		{
			return _onClick;
		}
	}

	private void OnClick()
	{
		onClick.Invoke(element);
	}
}
