/*
 * Wraps the prefab-built sale notice icon: its sprite, its countdown label and its button click
 * event, plus the limit time and notice type that decide how the label is refreshed.
 */
using UnityEngine.UI;
using UnityEngine;
using UGUI;
using System;

public class NoticeSaleIcon : UiPanelControl
{
	[SerializeField]
	private AtlasImage _iconSprite;
    public AtlasImage iconSprite
    {
        get
        {
			return _iconSprite;
        }
    }

	[SerializeField]
	private Text _limitTimeLabel;
	public Text limitTimeLabel
    {
        get
        {
			return _limitTimeLabel;
        }
    }

	[SerializeField]
	private Button _button;

	private Button button
    {
        get
        {
			return _button;
        }
    }

	/// <summary>
	/// Instantiates the NoticeSaleIcon UI prefab and returns its component of this type.
	/// </summary>
	public static NoticeSaleIcon Create()
    {
		return UIUtil.CreateUI("NoticeSaleIcon").GetComponent<NoticeSaleIcon>();
    }

	public DateTime? limitTime { get; set; }

	public Button.ButtonClickedEvent clickEvent
    {
        get
        {
			return button.onClick;
        }
    }

	public NoticeSaleManager.NoticeType type { get; set; }

	/// <summary>
	/// Returns false only when a non-event icon's limit is already past; a null limit or EVENT type
	/// returns true and leaves the label unchanged.
	/// </summary>
	public bool UpdateLabel(DateTime nowTime)
    {
		DateTime? limitTime = this.limitTime;

        if (limitTime == null)
        {
            return true;
        }

        if (type == NoticeSaleManager.NoticeType.EVENT)
        {
            return true;
        }

        if (limitTime.Value < nowTime)
        {
            return false;
        }

        TimeSpan elapsedTime = limitTime.Value - nowTime;

		// Picks the largest nonzero unit: 2 days 5 hours shows 2 days, 3 hours 40 minutes shows 3
		// hours, and under a minute still shows 1 minute.
		limitTimeLabel.text = elapsedTime.Days > 0 ? string.Format(StringTable.GetStringTable(StringTable.TableData.SALE_REMAIN_DAYS), elapsedTime.Days) : elapsedTime.Hours > 0 ? string.Format(StringTable.GetStringTable(StringTable.TableData.SALE_REMAIN_HOURS), elapsedTime.Hours) : elapsedTime.Minutes > 0 ? string.Format(StringTable.GetStringTable(StringTable.TableData.SALE_REMAIN_MINUTES), elapsedTime.Minutes) : string.Format(StringTable.GetStringTable(StringTable.TableData.SALE_REMAIN_MINUTES), 1);

		return true;
	}
}
