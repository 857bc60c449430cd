/*
 * Fills one row of a challenge dungeon menu with a name label, a DP label, a time label and a
 * category tag sprite. A row is filled from a dungeon entry through DungeonInfo, from a joinable
 * room through RoomInfo, as a category header through SetCategoryBar, or as a placeholder through
 * SetNoneBar. Both data setters look up an active campaign and call SetCategoryTag. The campaign
 * sets the name prefix and the DP figure. Clicks are forwarded to the receiver registered by
 * SetEventReceiver unless GrayOut has greyed the row.
 */
using UnityEngine;

public class ChallengeDungeonMenuBar : ScrollBarBase
{
	[SerializeField]
	private UISprite m_tagSprite;

	[SerializeField]
	private UILabel m_DPLabel;

	[SerializeField]
	private UILabel m_TimeLabel;
	
	private PvpRoomInfo m_RoomInfo;

	private ChallengeDungeonElement m_ChalleDunInfo;

	private GameObject m_EventReceiver;

	private string	   m_CallWhenSelected;

	/// <summary>
	/// Only SetCategoryBar sets this field; the data setters show a tag sprite but leave it
	/// unchanged.
	/// </summary>
	private ChallengeDungeonElement.Category m_category;

	public ChallengeDungeonElement.Category Category { get { return m_category;} }

	/// <summary>
	/// Active campaign for the shown dungeon or room, or null; it is passed to GetDPValue and
	/// chooses the name prefix.
	/// </summary>
	public RoutineCampaignElement campaignElement { get; private set; }

	public ChallengeDungeonElement DungeonInfo
	{
		get
		{
			return m_ChalleDunInfo;
		}
		set 
		{
			m_ChalleDunInfo 	= value;
			campaignElement 	= RoutineCampaignUtil.FindActiveCampaign(value);
			// value must not be null, since its category and fields are read without a check.
			bool hasCategory	= SetCategoryTag(value.category);
			string campaignTextLine;

			// Only an active campaign adds a prefix; with or without a category tag the prefix is
			// empty.
			if (campaignElement != null)
			{
				campaignTextLine = RoutineCampaignUtil.routineCampaignTextLine;
			}
			else if (hasCategory)
			{
				campaignTextLine = "";
			}
			else
			{
				campaignTextLine = string.Empty;
			}

			m_NameLabel.text 	= campaignTextLine + value.dungeon_name;
			m_DPLabel.text 		= string.Format(StringTable.GetStringTable((StringTable.TableData)2883), RoutineCampaignUtil.GetDPValue(value.use_dp, campaignElement));
			m_TimeLabel.text 	= string.Empty;
			
			NameLabel.color = Color.white;
		}
	}

	public PvpRoomInfo RoomInfo
	{
		get
		{
			return m_RoomInfo;
		}
		set
		{
			m_RoomInfo = value;
			
			// The entry's use_dp, category and dungeon_name are read below without a null check,
			// so mission_no must match an entry.
			var dugeonInfo = GlobalResources.GLOBAL_RESOURCES.challeDungeonData.Find(value.mission_no);

			// A campaign_id of zero or less means no campaign, and the DP value is then computed
			// with null.
			campaignElement = value.campaign_id > 0 ? GlobalResources.GLOBAL_RESOURCES.routineCampaignData.Find(value.campaign_id) : null;
			m_DPLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)3044), RoutineCampaignUtil.GetDPValue(dugeonInfo.use_dp, campaignElement));
			bool hasCategory = SetCategoryTag(dugeonInfo.category);
			string campaignTextLine;

			if (campaignElement != null)
			{
				campaignTextLine = RoutineCampaignUtil.routineCampaignTextLine;
			}
			else if (hasCategory)
			{
				campaignTextLine = "";
			}
			else
			{
				campaignTextLine = string.Empty;
			}

			// The join count ends the line, so a room with 3 of 4 places taken ends in "3/4".
			m_NameLabel.text = campaignTextLine + dugeonInfo.dungeon_name + ChallengeDungeonMenuManager.inst.GetRoomName(value.comment) + value.current_join + "/" + value.maximum_join;

			m_TimeLabel.text = string.Empty;

			NameLabel.color = Color.white;
		}
	}
	
	/// <summary>
	/// Clearing the dungeon entry makes UpdateRemainingTime leave the time label empty. The name
	/// text and tag sprite are left as they were.
	/// </summary>
	public void BarInfoReset()
	{
		m_RoomInfo 		= new PvpRoomInfo();
		m_RoomInfo.room_uid = 0;
		NameLabel.color 	= Color.white;
		m_DPLabel.text 		= string.Empty;
		m_TimeLabel.text 	= string.Empty;
		m_ChalleDunInfo 	= null;
	}

	public void SetNoneBar(string str)
	{
		NameLabel.text 		= str;
		m_DPLabel.text 		= string.Empty;
		m_TimeLabel.text 	= string.Empty;
		m_tagSprite.enabled = false;
	}

	/// <summary>
	/// OnClick compares the colour with grey, so this also blocks selection until a setter or
	/// BarInfoReset restores white.
	/// </summary>
	public void GrayOut()
	{
		NameLabel.color = Color.gray;
	}

	public void SetCategoryBar(ChallengeDungeonElement.Category tag, bool isCampaign)
	{
		NameLabel.text 		= (isCampaign ? RoutineCampaignUtil.routineCampaignTextLine : string.Empty) + ChallengeDungeonMenuManager.inst.GetCategoryDispMessage(tag) + StringTable.GetStringTable((StringTable.TableData)3731);
		NameLabel.color 	= Color.white;
		m_DPLabel.text 		= string.Empty;
		m_TimeLabel.text 	= string.Empty;
		m_tagSprite.enabled = false;
		m_category = tag;
	}
	
	public void SetEventReceiver(GameObject in_receiver, string in_methodName)
	{
		m_EventReceiver 	= in_receiver;
		m_CallWhenSelected 	= in_methodName;
	}

	/// <summary>
	/// Sends with this bar as the argument; nothing is sent without a receiver, on a grey row, or
	/// when the method name is empty.
	/// </summary>
	private void OnClick()
	{
		if (m_EventReceiver != null)
		{	
			if(NameLabel.color != Color.gray && m_CallWhenSelected != string.Empty)
			{
				m_EventReceiver.SendMessage(m_CallWhenSelected, this, SendMessageOptions.DontRequireReceiver);
			}
		}
	}


	/// <summary>
	/// Acts only on rows filled through DungeonInfo. The end time is end_time's date plus
	/// end_time_hm, or today's date plus end_time_hm when no date is set.
	/// </summary>
	public void UpdateRemainingTime(System.DateTime NowTime)
	{
		m_TimeLabel.text = string.Empty;
		
		if(m_ChalleDunInfo == null)
			return;
		
		var endTime = new System.DateTime();
		if(!string.IsNullOrEmpty(m_ChalleDunInfo.end_time))
		{
			// With a date but no time, the period ends at midnight of that date, as the menu
			// manager's open check reads it.
			string strEndTimeHm = !string.IsNullOrEmpty(m_ChalleDunInfo.end_time_hm) ? m_ChalleDunInfo.end_time_hm : "00:00";
			endTime = System.DateTime.ParseExact(m_ChalleDunInfo.end_time + " " + strEndTimeHm, "yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
		}
		else
		{
			if(string.IsNullOrEmpty(m_ChalleDunInfo.end_time_hm))
				return;
			
			// Year, month and day are zero padded so the date matches the two-digit pattern.
			var strEndTime =string.Format("{0:0000}/{1:00}/{2:00} {3}", NowTime.Year, NowTime.Month, NowTime.Day, m_ChalleDunInfo.end_time_hm);
			endTime = System.DateTime.ParseExact(strEndTime, "yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
		}
		
		// A past end time gives a negative span, and the label is left cleared.
		var remainingTime = endTime - NowTime;
		if(remainingTime < System.TimeSpan.Zero)
			return;
		
		// Spans over 20 days show nothing. Otherwise, 2 days 5 hours shows the day text with 2, 3
		// hours 10 minutes shows the hour text with 3, and 45 minutes shows the minute text with
		// 45.
		if(remainingTime.Days > 20)
		{
			m_TimeLabel.text = string.Empty;
			return;
		}
		
		if(remainingTime.Days >= 1)
		{
			m_TimeLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)2940), remainingTime.Days);
		}
		else if( remainingTime.Hours < 1 )
		{
			m_TimeLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)2942), remainingTime.Minutes);
		}
		else
		{
			m_TimeLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)2941), remainingTime.Hours);
		}	
	}

	public bool SetCategoryTag(ChallengeDungeonElement.Category tag)
	{

		// The atlas is chosen by the enum's numeric value, with 4 and above taken from
		// main_atlas2.
		m_tagSprite.atlas = (int)tag >= 4 ? AtlasResources.inst.main_atlas2 : AtlasResources.inst.main_atlas1;

		// Returns true only for the six listed categories, which show a sprite; any other value
		// hides the sprite and returns false.
		switch (tag)
		{
		case ChallengeDungeonElement.Category.VERY_EASY:
			m_tagSprite.spriteName = "cm_bg_Very_Easy";
			m_tagSprite.enabled = true;
			break;
		case ChallengeDungeonElement.Category.HARD:
			m_tagSprite.spriteName = "cm_bg_Hard";
			m_tagSprite.enabled = true;
			break;
		case ChallengeDungeonElement.Category.HELL:
			m_tagSprite.spriteName = "cm_bg_Hell";
			m_tagSprite.enabled = true;
			break;
		case ChallengeDungeonElement.Category.SECRET:
			m_tagSprite.spriteName = "cm_bg_Secret";
			m_tagSprite.enabled = true;
			break;
		case ChallengeDungeonElement.Category.FREE:
			m_tagSprite.spriteName = "cm_bg_free";
			m_tagSprite.enabled = true;
			break;
		case ChallengeDungeonElement.Category.MULTI_BOSS:
			m_tagSprite.spriteName = "cm_bg_type_raid";
			m_tagSprite.enabled = true;
			break;
		default:
			m_tagSprite.enabled = false;
			return false;	//do not change this func.
		}

		return true;

	}
}
