/*
 * One row in a scroll list of third jobs: it holds a job and its state, shows the job name, and
 * recolors its back sprite for selection or for a hidden "???" entry.
 */
using UnityEngine;

public class ThirdJobChangeMenuBar : ScrollBarBase
{
	public enum ThirdJobState
	{
		Hide,
		Lock,
		Unlock,
		Master
	}

	[SerializeField]
	private UISprite m_BackSprite;

	private JobElement m_JobInfo;

	private ThirdJobState m_JobState;

	public JobElement JobInfo
	{
		get
		{
			return m_JobInfo;
		}
		set
		{
			m_JobInfo = value;
			// The value must not be null, since its name is read at once.
			base.NameLabel.text = value.name;
		}
	}

	public ThirdJobState JobState
	{
		get
		{
			return m_JobState;
		}
		set
		{
			m_JobState = value;
		}
	}

	private void Start()
	{
		GetPanelRange();
	}

	public void SetQuestionBar()
	{
		base.NameLabel.text = "???";
		m_BackSprite.color = Color.gray;
		m_NameLabel.color = Color.gray;
		m_JobState = ThirdJobState.Hide;
	}

	public void Select()
	{
		// Selection restyles only the back sprite, so the name label keeps its color.
		m_BackSprite.color = SELECT_COLOR;
		m_BackSprite.spriteName = SELECT_SPRITE;
	}

	public void NotSelect()
	{
		m_BackSprite.color = NON_SELECT_COLOR;
		m_BackSprite.spriteName = NON_SELECT_SPRITE;
	}
}
