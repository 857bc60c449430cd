/*
 * Shows one quest row in a list, bound to a QuestListMenuItem. Initialize stores the item and
 * click callback and writes the title, with the campaign line in front when the item has a
 * campaign. It then resets the layout: bar colour off, "new" label hidden, collider enabled with
 * full-white colours, and the recommended-level labels shown only when there is a level to show.
 * Clicks go to the callback with this bar.
 */
using UnityEngine;

public class QuestBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_questInfoLabel;

	[SerializeField]
	private UILabel m_NewLabel;

    [SerializeField]
    private UISlicedSprite m_backSprite;
	
	[SerializeField]
	private UILabel m_RecommendLevelTextLabel;
	
	[SerializeField]
	private UILabel m_RecommendLevelLabel;

	/// <summary>
	/// Replaced on each Initialize; a null callback makes clicks do nothing.
	/// </summary>
	private System.Action<QuestBar> onClickCallback;

	/// <summary>
	/// Enabled tint; OFF_BUTTON_COLOR is the gray used when SetEnableUI(false) is called.
	/// </summary>
	private readonly Color32 ON_BUTTON_COLOR = new Color32(255, 255, 255, 255);
	private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);
	
	public bool IsNew
	{
		get
		{
			return this.m_NewLabel.gameObject.activeSelf;
		}
		set
		{
			this.m_NewLabel.gameObject.SetActive(value);
		}
	}

	/// <summary>
	/// Set only in InfoUpdateCore, and the read-only properties below dereference it, so they need
	/// Initialize to have run first.
	/// </summary>
	public Game.UI.QuestMenu.QuestListMenuItem ListMenuItem
	{
		get;
		private set;
	}

	public QuestElement QuestElement
	{
		get
		{
			return this.ListMenuItem.QuestElement;
		}
	}

	public QuestUtilInfo.OrderCategory OrderCategory
	{
		get
		{
			return this.ListMenuItem.OrderCategory;
		}
	}

	public QuestAcceptInfo? QuestAcceptInfo
	{
		get
		{
			return this.ListMenuItem.QuestAcceptInfo;
		}
	}

	public PvpRoomInfo? RoomInfo
	{
		get
		{
			return this.ListMenuItem.RoomInfo;
		}
	}

	public string QuestSimpleString
	{
		get
		{
			return this.ListMenuItem.Title;
		}
	}

	public RoutineCampaignElement campaignElement
	{
		get
		{
			return this.ListMenuItem.CampaignElement;
		}
	}
	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(Game.UI.QuestMenu.QuestListMenuItem listMenuItem, System.Action<QuestBar> onClickCallback)
	{
		// Core must run first because the layout step reads ListMenuItem.QuestElement.
		this.InfoUpdateCore(listMenuItem, onClickCallback);
		this.InfoUpdateLayout();
	}

	private void InfoUpdateCore(Game.UI.QuestMenu.QuestListMenuItem listMenuItem, System.Action<QuestBar> onClickCallback)
	{
		this.ListMenuItem = listMenuItem;
		this.onClickCallback = onClickCallback;
		string text;
		if (listMenuItem.HasCampaign)
		{
			text = RoutineCampaignUtil.routineCampaignTextLine;
		}
		else
		{
			text = string.Empty;
		}
		// The campaign line is joined to the title with no separator added here.
		this.m_questInfoLabel.text = text + listMenuItem.Title;
	}

	private void InfoUpdateLayout()
	{
        this.ChangeColor(false);
        this.m_NewLabel.gameObject.SetActive(false);
        this.SetEnableUI(true);
        var item = this.ListMenuItem;
		// A null QuestElement takes the hide branch of SetRecommendText without reading
		// recommend_Level.
		this.SetRecommendText(!(item.QuestElement == null));
	}

    public void ChangeColor(bool _b)
    {
        QuestUtil.ChangeBarSpriteColor(_b, m_backSprite);
    }

	private void SetEnableUI(bool _b)
	{
		this.GetComponent<Collider>().enabled = _b;
		this.m_backSprite.color = (_b ? this.ON_BUTTON_COLOR : this.OFF_BUTTON_COLOR);
		this.m_questInfoLabel.color = (_b ? this.ON_BUTTON_COLOR : this.OFF_BUTTON_COLOR);
		this.m_RecommendLevelTextLabel.color = (_b ? this.ON_BUTTON_COLOR : this.OFF_BUTTON_COLOR);
		this.m_RecommendLevelLabel.color = (_b ? this.ON_BUTTON_COLOR : this.OFF_BUTTON_COLOR);
	}

	/// <summary>
	/// バーをクリックされたとき
	/// </summary>
	private void OnClick()
	{
		if (this.onClickCallback != null)
		{
			this.onClickCallback(this);
		}
	}
	
	private void SetRecommendText(bool isDisp)
	{
		if(isDisp)
		{
			// A null or empty level falls through to the lines below and hides both labels.
			if(!string.IsNullOrEmpty(this.ListMenuItem.QuestElement.recommend_Level))
			{
				this.m_RecommendLevelLabel.enabled  = true;
				this.m_RecommendLevelTextLabel.enabled = true;
				this.m_RecommendLevelLabel.text = this.ListMenuItem.QuestElement.recommend_Level;
				this.m_RecommendLevelTextLabel.text = StringTable.GetStringTable((StringTable.TableData)2767);
				return;
			}
		}

		this.m_RecommendLevelLabel.enabled  = false;
		this.m_RecommendLevelTextLabel.enabled = false;
	}

}
