/// <summary>
/// A scroll-list row for one job choice: it holds a job entry and a state, shows the job's name,
/// and switches its back sprite between a selected and a non-selected look. SetQuestionBar turns
/// the row into a grayed "???" placeholder, and a separate icon can be shown or hidden.
/// </summary>
public class SecondJobChangeMenuBar : ScrollBarBase
{
    public SecondJobChangeMenuBar()
    {
    }

    public JobElement JobInfo
    {
        get
        {
            return this.m_JobInfo;
        }
        set
        {
            // Setting the job also writes its name to the label, so the row's text follows the
            // last job assigned.
            this.m_JobInfo = value;
            this.NameLabel.text = value.name;
        }
    }

    public SecondJobChangeMenuBar.SecondJobState JobState
    {
        get
        {
            return this.m_JobState;
        }
        set
        {
            this.m_JobState = value;
        }
    }

    public bool ReincarnationIconEnable
    {
        get
        {
            // activeSelf reads only the icon's own flag, so this returns true even while a parent
            // object is inactive.
            return this.m_reinIconSprite.gameObject.activeSelf;
        }
        set
        {
            this.m_reinIconSprite.gameObject.SetActive(value);
        }
    }

    private void Start()
    {
        base.GetPanelRange();
    }

    public void SetQuestionBar()
    {
        this.NameLabel.text = "???";
        // A later Select or NonSelect call overwrites this gray back color, but the gray name
        // color stays.
        this.m_BackSprite.color = UnityEngine.Color.gray;
        this.m_NameLabel.color = UnityEngine.Color.gray;
        // Hide is the first enum member, so it is also the state of a row that was never set.
        this.m_JobState = SecondJobChangeMenuBar.SecondJobState.Hide;
    }

    public void Select()
    {
        this.m_BackSprite.color = this.SELECT_COLOR;
        this.m_BackSprite.spriteName = this.SELECT_SPRITE;
    }

    public void NonSelect()
    {
        this.m_BackSprite.color = this.NON_SELECT_COLOR;
        this.m_BackSprite.spriteName = this.NON_SELECT_SPRITE;
    }

    [UnityEngine.SerializeField]
    private UISprite m_BackSprite;

    [UnityEngine.SerializeField]
    private UISprite m_reinIconSprite;

    private JobElement m_JobInfo;

    private SecondJobChangeMenuBar.SecondJobState m_JobState;

    public enum SecondJobState
    {
        Hide, 
        Lock, 
        Unlock, 
        Master
    }
}
