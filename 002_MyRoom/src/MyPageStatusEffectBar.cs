/*
 * Drives one status-effect row in a Unity UI list. The row shows an index, an effect name and a
 * countdown, and can also hold a list of bonus description lines. Callers fill it through one of
 * the SetParameter overloads or through the course and bonus setters. After that, Update advances
 * two elapsed-time counters every frame and shows whichever timer has more time left, as hours,
 * minutes and seconds. Setting BuffId also loads the matching effect list from the global buff
 * data. SetSelect swaps the background sprite and tint, and Awake starts every row unselected.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyPageStatusEffectBar : MonoBehaviour
{
    [SerializeField]
    private UILabel m_IndexLabel;
    [SerializeField]
    private UILabel m_EffectLabel;
    [SerializeField]
    private UILabel m_EffectTimeLabel;
    [SerializeField]
    private UISlicedSprite m_BackSprite;
    /// <summary>
    /// Item number passed to SetParameter and used to look up the effect's display name in the
    /// global item data.
    /// </summary>
    private int m_ItemNo;
    private int m_BuffId;
	/// <summary>
	/// End and elapsed seconds of the first timer. Elapsed time is a double so that fractional
	/// frame deltas keep adding up between whole seconds.
	/// </summary>
	private int m_TimeEnd;
    private double m_TimeUse;
	/// <summary>
	/// End and elapsed seconds of a second, independent timer. Update shows whichever of the two
	/// timers has more time remaining.
	/// </summary>
	private int m_TimeAbsEnd;
    private double m_TimeAbsUse;
	/// <summary>
	/// When true, Update writes an empty string to the time label every frame instead of the
	/// countdown.
	/// </summary>
	private bool m_TimeHide;
	private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
	/// <summary>
	/// Green tint with alpha 80 of 255, so the white frame sprite shows through partly when the row
	/// is selected.
	/// </summary>
	private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);
	private const string NON_SELECT_SPRITE = "windowFrameBlack";
	private const string SELECT_SPRITE = "windowFrameWhite";
	/// <summary>
	/// Buff data looked up by BuffId. It stays null while the id is zero or negative.
	/// </summary>
	private BuffExElementList m_EffectList;
	/// <summary>
	/// Display lines built by the course and bonus setters. Only SetShopCourseParameter clears the
	/// list; the party and total setters only append to it.
	/// </summary>
	private List<string> m_SpecialEffectList = new List<string>();

	public double TimeUse
	{
		get { return m_TimeUse; }
	}
	public int TimeAbsEnd
	{
		get { return m_TimeAbsEnd; }
	}
	public double TimeAbsUse
	{
		get { return m_TimeAbsUse; }
	}
	public int BuffId
	{
		get { return m_BuffId; }
		set
		{
			m_BuffId = value;
			// A non-positive id skips the lookup and drops any previous list.
			// SetShopCourseParameter passes 0 on purpose, so course rows carry no effect list.
			m_EffectList = (value > 0) ? GlobalResources.GLOBAL_RESOURCES.buffExData.find(value) : null;
		}
	}

	public BuffExElementList EffectList
	{
		get { return m_EffectList; }
	}

	public List<string> SpecialEffectList
	{
		get { return m_SpecialEffectList; }
	}

	public bool TimeHide
	{
		get { return m_TimeHide; }
		set { m_TimeHide = value; }
	}

	public bool isTotal { get; set; }

	void Awake()
    {
        SetSelect(false);
    }

    private void Update()
    {
        // Clamp each elapsed counter once its whole seconds reach the end value, so the remaining
        // time bottoms out at zero. For example, with an end of 10, an elapsed value of 9.99
        // truncates to 9 and keeps counting; at 10.01 it is reset to exactly 10.
        m_TimeUse += Time.deltaTime;
        if ((int)m_TimeUse >= m_TimeEnd)
        {
            m_TimeUse = m_TimeEnd;
        }

        m_TimeAbsUse += Time.deltaTime;
        if ((int)m_TimeAbsUse >= m_TimeAbsEnd)
        {
            m_TimeAbsUse = m_TimeAbsEnd;
        }

        // Remaining seconds are end minus truncated elapsed, and the larger of the two wins. For
        // example, 30 s left on the first timer and 3700 s on the second gives 3700.
        int time = m_TimeEnd - (int)m_TimeUse;
        int timeAbs = m_TimeAbsEnd - (int)m_TimeAbsUse;
        if (time < timeAbs)
        {
            time = timeAbs;
        }

		// Split the seconds into units. 3700 becomes hour 1 with 100 left over, then minute 1 with
		// second 40. Hours are printed without padding and minutes and seconds with two digits, so
		// the label reads 1, 01, 40 with the unit suffixes.
		int hour = time / 3600;
		time = time % 3600;
		int minite = time / 60;
		time = time % 60;
		int second = time;

		m_EffectTimeLabel.text = m_TimeHide ? string.Empty : StringTable.GetStringTable(StringTable.TableData.MYPAGE_STATUS_EFFECT_TIME) + hour.ToString() + "時間" + minite.ToString("00") + "分" + second.ToString("00") + "秒";
    }

    /// <summary>
    /// ステータス効果の初期化
    /// </summary>
    /// <param name="_index"></param>
    /// <param name="_buffId"></param>
    /// <param name="_timeEnd"></param>
    /// <param name="_timeUse"></param>
    /// <param name="_itemNo"></param>
    public void SetParameter(int _index, int _buffId, int _timeEnd, int _timeUse, int _itemNo, int _timeAbsEnd, int _timeAbsUse)
    {
		// Sets BuffId first so that EffectList matches the new id. Elapsed counters start from the
		// given values rather than zero, so a timer that is already partly used resumes where it
		// left off.
		BuffId = _buffId;

        m_TimeEnd = _timeEnd;
        m_TimeUse = _timeUse;
		m_TimeAbsEnd = _timeAbsEnd;
		m_TimeAbsUse = _timeAbsUse;
        m_ItemNo = _itemNo;

        m_IndexLabel.text = _index.ToString();
        ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_ItemNo);

		if (item != null)
		{
			m_EffectLabel.text = item.jpName;
		}
		else
		{
			// When there is no item for the number, the first value of this constant entry is
			// parsed as an int and compared with the buff id. A match shows the tweet effect text.
			// If the id does not match, the effect label keeps whatever text it already had.
			// int.Parse throws if the entry is not an integer.
			string tweetName = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BUFFEX_TWEET_BUFF_ID).value[0];
			int tweetId = int.Parse(tweetName);
			if (m_BuffId == tweetId)
			{
				m_EffectLabel.text = StringTable.GetStringTable(StringTable.TableData.MYPAGE_STATUS_EFFECT_TWEET);
			}
		}
    }
	
	/// <summary>
	/// Sets up a named row timed only by the second timer. The first timer is zeroed, so its
	/// remaining time is 0 and the second timer always decides what the label shows. The index
	/// label is blanked, and TimeHide and the item number keep their previous values.
	/// </summary>
	public void SetParameter(string _name, int _buffId, int _timeAbsEnd, int _timeAbsUse)
	{
		BuffId = _buffId;

		m_TimeEnd = 0;
		m_TimeUse = 0;
		m_TimeAbsEnd = _timeAbsEnd;
		m_TimeAbsUse = _timeAbsUse;
		
		m_IndexLabel.text = string.Empty;

		m_EffectLabel.text = _name;
	}
    /// <summary>
    /// Sets up an untimed row. All end values are zeroed and TimeHide is turned on, so the
    /// countdown label stays empty. The index label is not changed here.
    /// </summary>
    public void SetParameter(string _name, int _buffID)
    {
        BuffId = _buffID;
        m_TimeEnd = 0;
        m_TimeUse = 0;
        m_TimeAbsEnd = 0;

        m_EffectLabel.text = _name;
        TimeHide = true;
    }

    /// <summary>
    /// The selected row gets the white frame with the green tint; an unselected row gets the black
    /// frame with an opaque white tint.
    /// </summary>
    public void SetSelect(bool _enable)
    {
        if (_enable)
        {
            m_BackSprite.spriteName = SELECT_SPRITE;
            m_BackSprite.color = SELECT_COLOR;
        }
        else
        {
            m_BackSprite.spriteName = NON_SELECT_SPRITE;
            m_BackSprite.color = NON_SELECT_COLOR;
        }
    }

	/// <summary>
	/// Selects which group of constant entries SetShopCourseParameter reads. Only CourseAll also
	/// reads a shortcut-page entry and appends the all-course line.
	/// </summary>
	public enum SetShopCourseParameterType
	{
		Course300 = 0,
		Course500 = 1,
		Course700 = 2,
		CourseAll = 3,
	}

	/// <summary>
	/// Looks up the bonus constants for the chosen course, sets up a named row on the second timer,
	/// then rebuilds the special-effect list. It adds one line for each found entry with a nonzero
	/// value, always in the same order. An unlisted enum value leaves every entry null, so the list
	/// ends up empty.
	/// </summary>
	public void SetShopCourseParameter(SetShopCourseParameterType type, string _name, int _timeAbsEnd, int _timeAbsUse)
	{
		ConstElement dropAddElement = null;
		ConstElement expAddElement = null;
		ConstElement bagLimitAddElement = null;
		ConstElement jobExpAddElement = null;
		ConstElement auctionAddElement = null;
		ConstElement tradeAddElement = null;
		ConstElement appendAddElement = null;
		ConstElement bagStackAddElement = null;
		ConstElement warehouseStackAddElement = null;
		ConstElement shortCutPageAddElement = null;

		switch (type)
		{
			case SetShopCourseParameterType.Course300:
				dropAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.DROP_RATE_COURSE_300);
				expAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.EXP_RATE_COURSE_300);
				bagLimitAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BAG_LIMIT_NUM_COURSE_300);
				jobExpAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.JOBEXP_RATE_COURSE_300);
				auctionAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.AUCTION_ADD_NUM_COURSE_300);
				tradeAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TRADE_ADD_NUM_COURSE_300);
				appendAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.MAIL_APPEND_ADD_NUM_COURSE_300);
				bagStackAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BAG_ITEM_STACK_ADD_COURSE_300);
				warehouseStackAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.WAREHOUSE_ITEM_STACK_ADD_COURSE_300);
				break;
			case SetShopCourseParameterType.Course500:
				dropAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.DROP_RATE_COURSE_500);
				expAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.EXP_RATE_COURSE_500);
				bagLimitAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BAG_LIMIT_NUM_COURSE_500);
				jobExpAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.JOBEXP_RATE_COURSE_500);
				auctionAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.AUCTION_ADD_NUM_COURSE_500);
				tradeAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TRADE_ADD_NUM_COURSE_500);
				appendAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.MAIL_APPEND_ADD_NUM_COURSE_500);
				bagStackAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BAG_ITEM_STACK_ADD_COURSE_500);
				warehouseStackAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.WAREHOUSE_ITEM_STACK_ADD_COURSE_500);
				break;
			case SetShopCourseParameterType.Course700:
				dropAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.DROP_RATE_COURSE_700);
				expAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.EXP_RATE_COURSE_700);
				bagLimitAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BAG_LIMIT_NUM_COURSE_700);
				jobExpAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.JOBEXP_RATE_COURSE_700);
				auctionAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.AUCTION_ADD_NUM_COURSE_700);
				tradeAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TRADE_ADD_NUM_COURSE_700);
				appendAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.MAIL_APPEND_ADD_NUM_COURSE_700);
				bagStackAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BAG_ITEM_STACK_ADD_COURSE_700);
				warehouseStackAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.WAREHOUSE_ITEM_STACK_ADD_COURSE_700);
				break;
			case SetShopCourseParameterType.CourseAll:
				dropAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.DROP_RATE_COURSE_ALL);
				expAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.EXP_RATE_COURSE_ALL);
				bagLimitAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BAG_LIMIT_NUM_COURSE_ALL);
				jobExpAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.JOBEXP_RATE_COURSE_ALL);
				auctionAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.AUCTION_ADD_NUM_COURSE_ALL);
				tradeAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TRADE_ADD_NUM_COURSE_ALL);
				appendAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.MAIL_APPEND_ADD_NUM_COURSE_ALL);
				bagStackAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BAG_ITEM_STACK_ADD_COURSE_ALL);
				warehouseStackAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.WAREHOUSE_ITEM_STACK_ADD_COURSE_ALL);
				// This key is given as a string literal, unlike the GameConstants keys above, and
				// is read only for CourseAll.
				shortCutPageAddElement = GlobalResources.GLOBAL_RESOURCES.constData.Find("SHORTCUT_PAGE_ADD_COURSE_ALL");
				break;
			default:
				break;
		}

		SetParameter(_name, 0, _timeAbsEnd, _timeAbsUse);

		// Cleared after the row is set up, so a course row replaces any lines added earlier
		// instead of adding to them.
		m_SpecialEffectList.Clear();

		if (dropAddElement != null)
		{
			// Each entry's first value is parsed as an int, and a value of 0 adds no line.
			// int.Parse throws if the stored text is not an integer.
			int value = int.Parse(dropAddElement.value[0]);
			if (value != 0)
			{
				// The drop-rate text is formatted directly with the value. The other lines append
				// their own coloured suffix to the table text before formatting.
				m_SpecialEffectList.Add(string.Format(StringTable.GetStringTable(StringTable.TableData.MYPAGE_BONUS_DROP_RATE), value));
			}
		}
		if (expAddElement != null)
		{
			int value = int.Parse(expAddElement.value[0]);
			if (value != 0)
			{
				m_SpecialEffectList.Add(string.Format(StringTable.GetStringTable(StringTable.TableData.MYPAGE_BONUS_EXP_RATE) + "<color=white>{0}%</color>", value));
			}
		}
		if (bagLimitAddElement != null)
		{
			int value = int.Parse(bagLimitAddElement.value[0]);
			if (value != 0)
			{
				m_SpecialEffectList.Add(string.Format(StringTable.GetStringTable(StringTable.TableData.MYPAGE_BONUS_BAG_LIMIT) + "<color=white>+{0}</color>スロット", value));
			}
		}
		if (jobExpAddElement != null)
		{
			int value = int.Parse(jobExpAddElement.value[0]);
			if (value != 0)
			{
				m_SpecialEffectList.Add(string.Format(StringTable.GetStringTable(StringTable.TableData.MYPAGE_BONUS_JOBEXP_RATE) + "<color=white>{0}%</color>", value));
			}
		}
		if (auctionAddElement != null)
		{
			int value = int.Parse(auctionAddElement.value[0]);
			if (value != 0)
			{
				m_SpecialEffectList.Add(string.Format(StringTable.GetStringTable(StringTable.TableData.MYPAGE_BONUS_AUCTION_ADD) + "<color=white>{0}</color>", value));
			}
		}
		if (tradeAddElement != null)
		{
			int value = int.Parse(tradeAddElement.value[0]);
			if (value != 0)
			{
				m_SpecialEffectList.Add(string.Format(StringTable.GetStringTable(StringTable.TableData.MYPAGE_BONUS_TRADE_ADD) + "<color=white>{0}</color>", value));
			}
		}
		if (appendAddElement != null)
		{
			int value = int.Parse(appendAddElement.value[0]);
			if (value != 0)
			{
				m_SpecialEffectList.Add(string.Format(StringTable.GetStringTable(StringTable.TableData.MYPAGE_BONUS_MAIL_APPEND_ADD) + "<color=white>{0}</color>", value));
			}
		}
		if (bagStackAddElement != null)
		{
			int value = int.Parse(bagStackAddElement.value[0]);
			if (value != 0)
			{
				m_SpecialEffectList.Add(string.Format(StringTable.GetStringTable(StringTable.TableData.MYPAGE_BONUS_BAG_ITEM_STACK) + "<color=white>+{0}</color>", value));
			}
		}
		if (warehouseStackAddElement != null)
		{
			int value = int.Parse(warehouseStackAddElement.value[0]);
			if (value != 0)
			{
				m_SpecialEffectList.Add(string.Format(StringTable.GetStringTable(StringTable.TableData.MYPAGE_BONUS_WAREHOUSE_ITEM_STACK) + "<color=white>+{0}</color>", value));
			}
		}
		if (shortCutPageAddElement != null)
		{
			// The shortcut bonus is the difference between the entry's second and first values.
			// For example, "3" and "5" give 2, which shows as "+2".
			int value = int.Parse(shortCutPageAddElement.value[1]) - int.Parse(shortCutPageAddElement.value[0]);
			if (value != 0)
			{
				m_SpecialEffectList.Add(string.Format(StringTable.GetStringTable(StringTable.TableData.MYPAGE_BONUS_SHORTCUT_PAGE) + "<color=white>+{0}</color>", value));
			}
		}

		// The all-course line is always added last, after every numeric bonus.
		if (type == SetShopCourseParameterType.CourseAll)
		{
			m_SpecialEffectList.Add(StringTable.GetStringTable(StringTable.TableData.MYPAGE_BONUS_ALL_COURSE));
		}
	}

	/// <summary>
	/// Appends a line for each positive percentage, in the order experience, job experience, drop.
	/// The list is not cleared here, so calling this twice on the same row adds duplicate lines.
	/// Zero or negative values add nothing.
	/// </summary>
	public void SetPartyBonusParameter(int expPercentage, int jobExpPercentage, int dropPercentage)
	{
		if (expPercentage > 0)
		{
			string text = string.Format(StringTable.GetStringTable(StringTable.TableData.MYPAGE_BONUS_EXP_RATE) + "<color=white>{0}%</color>", expPercentage);
            m_SpecialEffectList.Add(text); 
		}
		
		if (jobExpPercentage > 0)
		{
			string text = string.Format(StringTable.GetStringTable(StringTable.TableData.MYPAGE_BONUS_JOBEXP_RATE) + "<color=white>{0}%</color>", jobExpPercentage);
			m_SpecialEffectList.Add(text);
		}

		if (dropPercentage > 0)
		{
			string text = string.Format(StringTable.GetStringTable(StringTable.TableData.MYPAGE_BONUS_DROP_RATE), dropPercentage);
			m_SpecialEffectList.Add(text);
		}
	}

	/// <summary>
	/// Builds on SetPartyBonusParameter, so the rate lines come first. Here the shortcut-page line
	/// comes before the bag and trade lines, while the course method adds it last. Only positive
	/// counts add a line, and the list is not cleared first.
	/// </summary>
	public void SetTotalBonusParameter(
        int expPercentage,
        int jobExpPercentage,
        int dropPercentage,
        int bagCap,
        int auctionCap,
        int trade,
        int mail,
        int bagStack,
        int warehouseStack,
        int shortCutMaxPage,
        bool isAllCourse
        )
	{
		SetPartyBonusParameter(expPercentage, jobExpPercentage, dropPercentage);

		if (shortCutMaxPage > 0)
		{
			m_SpecialEffectList.Add(string.Format(StringTable.GetStringTable(StringTable.TableData.MYPAGE_BONUS_SHORTCUT_PAGE) + "<color=white>+{0}</color>", shortCutMaxPage));
		}
		if (bagCap > 0)
		{
			m_SpecialEffectList.Add(string.Format(StringTable.GetStringTable(StringTable.TableData.MYPAGE_BONUS_BAG_LIMIT) + "<color=white>+{0}</color>スロット", bagCap));
		}
		if (auctionCap > 0)
		{
			m_SpecialEffectList.Add(string.Format(StringTable.GetStringTable(StringTable.TableData.MYPAGE_BONUS_AUCTION_ADD) + "<color=white>{0}</color>", auctionCap));
		}
		if (trade > 0)
		{
			m_SpecialEffectList.Add(string.Format(StringTable.GetStringTable(StringTable.TableData.MYPAGE_BONUS_TRADE_ADD) + "<color=white>{0}</color>", trade));
		}
		if (mail > 0)
		{
			m_SpecialEffectList.Add(string.Format(StringTable.GetStringTable(StringTable.TableData.MYPAGE_BONUS_MAIL_APPEND_ADD) + "<color=white>{0}</color>", mail));
		}
		if (bagStack > 0)
		{
			m_SpecialEffectList.Add(string.Format(StringTable.GetStringTable(StringTable.TableData.MYPAGE_BONUS_BAG_ITEM_STACK) + "<color=white>+{0}</color>", bagStack));
		}
		if (warehouseStack > 0)
		{
			m_SpecialEffectList.Add(string.Format(StringTable.GetStringTable(StringTable.TableData.MYPAGE_BONUS_WAREHOUSE_ITEM_STACK) + "<color=white>+{0}</color>", warehouseStack));
		}
		// Added last, matching where the course method places the all-course line.
		if (isAllCourse)
		{
			m_SpecialEffectList.Add(StringTable.GetStringTable(StringTable.TableData.MYPAGE_BONUS_ALL_COURSE));
		}
	}
}
