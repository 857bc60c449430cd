/*
 * Shows one evolution dungeon entry in a scroll list as a tag icon, a name line, a DP cost and a
 * remaining-time label. The RoomInfo setter fills the labels from a room, looking up its dungeon
 * by mission number. The DungeonInfo setter fills them from a dungeon alone, leaving the join
 * counts blank. Both setters clear the time label, which UpdateRemainingTime then fills from the
 * dungeon that only DungeonInfo stores. BarInfoReset clears the bar before a redraw, and
 * SetNoneBar shows the no-event text and hides the tag.
 */
using System;
using UnityEngine;

/// <summary>
/// 進化ダンジョンメニュー
/// </summary>
public class EvolutionDungeonMenuBar : ScrollBarBase
{
    [SerializeField]
    private UISprite m_tagSprite = null;// タグアイコン

    [SerializeField]
    private UILabel m_DPLabel = null;// 使用DP

    [SerializeField]
    private UILabel m_TimeLabel = null;// 進化ダンジョン開催時間

    /// <summary>
    /// Begins as an empty room, and BarInfoReset replaces it with a fresh one whose room_uid is 0.
    /// </summary>
    private PvpRoomInfo m_RoomInfo = new PvpRoomInfo();// Pvpルーム情報

    private EvolutionDungeonElement m_EvoDunInfo = null;// エボルミッション情報

    private int m_BarIdx = 0;// ドロワーのID

    #region method
    /// <summary>
    /// 開始処理
    /// </summary>
    private void Start()
    {
        this.GetPanelRange();
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    private void Update()
    {

    }

    /// <summary>
    /// 再描画するときにどかす処理
    /// </summary>
    public void BarInfoReset()
    {
        // Replaces the room rather than clearing fields, so the bar keeps no data from the
        // previous room.
        m_RoomInfo = new PvpRoomInfo();
        this.m_RoomInfo.room_uid = 0;

        m_DPLabel.text = string.Empty;
        m_TimeLabel.text = string.Empty;

        // With no dungeon, UpdateRemainingTime leaves the time label empty until DungeonInfo is
        // set again.
        m_EvoDunInfo = null;
    }

    /// <summary>
    /// ルームが存在しない場合のバーの初期処理
    /// </summary>
    public void SetNoneBar()
    {
        NameLabel.text = StringTable.GetStringTable(StringTable.TableData.SITE_TITLE_EVENT_NONE);

        m_DPLabel.text = string.Empty;
        m_TimeLabel.text = string.Empty;

        m_tagSprite.enabled = false;
    }

    /// <summary>
    /// 進化ダンジョンの開催時間を更新する処理
    /// </summary>
    public void UpdateRemainingTime(DateTime NowTime)
    {
        // Clearing first means every early return below leaves the label empty.
        m_TimeLabel.text = string.Empty;

        if (m_EvoDunInfo == null) { return; }
        
        DateTime EndTime = new DateTime();

        if (!string.IsNullOrEmpty(m_EvoDunInfo.end_time))
        {
            // A date with no hour-minute is read as that date at 00:00.
            string EndHourMinute = string.IsNullOrEmpty(m_EvoDunInfo.end_time_hm) ? "00:00" : m_EvoDunInfo.end_time_hm;

            // ParseExact throws a FormatException if the joined text does not match "yyyy-MM-dd
            // HH:mm".
            EndTime = DateTime.ParseExact(m_EvoDunInfo.end_time + " " + EndHourMinute, "yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
        }
        else
        {
            if(string.IsNullOrEmpty(m_EvoDunInfo.end_time_hm))
            {
                return;
            }

            // With only an hour-minute, the end is taken as that time on NowTime's calendar date.
            string Today = string.Format("{0:D4}-{1:D2}-{2:D2} {3}", NowTime.Year, NowTime.Month, NowTime.Day, m_EvoDunInfo.end_time_hm);

            EndTime = DateTime.ParseExact(Today, "yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
        }

        TimeSpan DiffTime = (EndTime - NowTime);

        // Shows nothing when more than 20 whole days remain.
        if(DiffTime.Days > 20)
        {
            return;
        }

        // TimeSpan parts are truncated, so 1 day 3 hours shows the day text with 1, 5 hours 40
        // minutes shows the hour text with 5, and 42 minutes shows the minute text with 42.
        if (DiffTime.Days < 1)
        {
            if (DiffTime.Hours < 1)
            {
                m_TimeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.BOOKING_MINUTE), DiffTime.Minutes);
            }
            else
            {
                m_TimeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.BOOKING_HOUR), DiffTime.Hours);
            }
        }
        else
        {
            m_TimeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.BOOKING_DAY), DiffTime.Days);
        }
    }

    /// <summary>
    /// タグアイコンの切り替え
    /// </summary>
    public bool SetCategoryTag(EvolutionDungeonElement.Tag tag)
    {
        // The returned flag tells the callers whether to put a leading space before the dungeon
        // name.
        switch (tag)
        {
            case EvolutionDungeonElement.Tag.Normal:
                this.m_tagSprite.spriteName = StringTable.GetStringTable(StringTable.TableData.BOOKING_TAG_NORMAL);
                break;

            case EvolutionDungeonElement.Tag.Unusual:
                this.m_tagSprite.spriteName = StringTable.GetStringTable(StringTable.TableData.BOOKING_TAG_STRANGE);
                break;

            case EvolutionDungeonElement.Tag.Chance:
                this.m_tagSprite.spriteName = StringTable.GetStringTable(StringTable.TableData.BOOKING_TAG_CHANCE);
                break;

            // Any other tag value hides the icon.
            default:
                this.m_tagSprite.enabled = false;
                return false;
        }

        this.m_tagSprite.enabled = true;

        return true;
    }
    #endregion //method

    #region accessor
    public PvpRoomInfo RoomInfo
    {
        get { return m_RoomInfo; }

        set
        {
            m_RoomInfo = value;

            // The room carries only a mission number, so the dungeon's tag, name and DP come from
            // the global dungeon data.
            EvolutionDungeonElement evoDunInfo =
                GlobalResources.GLOBAL_RESOURCES.evoDungeonData.find(value.mission_no);

            bool hasTag = this.SetCategoryTag(evoDunInfo.tag);

            // The format arguments are a space if a tag is shown, the dungeon name, the current
            // join count and the maximum join count.
            this.NameLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.EVO_MENU_BAR_INFO), (hasTag ? " " : string.Empty), evoDunInfo.dungeon_name, value.current_join, value.maximum_join);
            this.m_DPLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.EVO_MENU_BAR_DP), evoDunInfo.use_dp);

            // m_EvoDunInfo is not changed here, so UpdateRemainingTime keeps using the dungeon
            // last given through DungeonInfo.
            this.m_TimeLabel.text = string.Empty;
        }
    }

    public EvolutionDungeonElement DungeonInfo
    {
        get { return m_EvoDunInfo; }

        set
        {
            m_EvoDunInfo = value;

            bool hasTag = SetCategoryTag(value.tag);

            // There is no room here, so both join-count slots are filled with empty strings.
            this.NameLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.EVO_MENU_BAR_INFO), hasTag ? " " : string.Empty, value.dungeon_name, string.Empty, string.Empty);
            m_DPLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.EVO_MENU_BAR_DP), value.use_dp);

            m_TimeLabel.text = string.Empty;
        }
    }

    public int BarIdx
    {
        get { return m_BarIdx; }

        set
        {
            m_BarIdx = value;
        }
    }
    #endregion //accessor
}
