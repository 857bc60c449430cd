/*
 * Fills one player row in the result list and keeps it clickable only while it is near the visible
 * part of the scrolling list. SetInfo is the standard fill; the two league variants widen the row,
 * hide the level, and show kills and deaths or rank points instead.
 */
using UnityEngine;

public class PvResultPlayerBar : MonoBehaviour
{
    [SerializeField]
    private UILabel nameLabel;
    [SerializeField]
    private UILabel levelLabel;
    [SerializeField]
    private UILabel recordLabel;
    [SerializeField]
    private UISprite killMark;
    [SerializeField]
    private UILabel levelTitleLabel;
    [SerializeField]
    private UISprite back;

    private UIPanel m_panel;
    private float windowSize = 160.0f;

    private void Start()
    {
        // The UIPanel is expected two levels up: the bar, then its list parent, then the clipping
        // panel.
        m_panel = transform.parent.parent.GetComponent<UIPanel>();
    }

    // Update is called once per frame
    void Update()
    {
        // The panel's clip centre is shifted by the list's scroll offset and compared with this
        // bar's y. The collider stays on only within 160 of it. For example, with both offsets at
        // 0, a bar at -100 is enabled, while a bar at -300 fails the first test (0 > -140) and is
        // disabled.
        if (m_panel.clipRange.y - transform.parent.localPosition.y > this.transform.localPosition.y + windowSize ||
            m_panel.clipRange.y - transform.parent.localPosition.y < this.transform.localPosition.y - windowSize)
        {
            GetComponent<Collider>().enabled = false;
        }
        else
        {
            GetComponent<Collider>().enabled = true;
        }
    }

    public void SetInfo(PvpRoomPalyerInfo info, FieldVsRule in_rule)
    {
        nameLabel.text = info.name;
        levelLabel.text = info.base_lv.ToString();

        // SCORE shows the score with a score suffix. Subjugation and TEAM show the score, then the
        // kill wording, then deaths. Every other rule shows kills, then the kill wording, then
        // deaths.
        if (in_rule == FieldVsRule.SCORE)
        {
            recordLabel.text = info.score + StringTable.GetString(StringTable.TableData.PVP_ROOM_MEMBER_SCORE);
        }
        else if (in_rule.IsSubjugation() || in_rule == FieldVsRule.TEAM)
        {
            recordLabel.text = info.score + StringTable.GetString(StringTable.TableData.PVP_ROOM_MEMBER_KILL) + info.all_dead_count;
        }
        else
        {
            recordLabel.text = info.all_kill_count + StringTable.GetString(StringTable.TableData.PVP_ROOM_MEMBER_KILL) + info.all_dead_count;
        }
        bool isKil = false;
        // The kill mark appears only under the Hunt rule, and only for a player with a positive
        // score.
        if (in_rule == FieldVsRule.Hunt)
        {
            isKil = info.score > 0;
        }
        killMark.enabled = isKil;
    }

    public void SetLeagueTeamInfo(PvpRoomPalyerInfo info, FieldVsRule in_rule)
    {
        // The league layout widens the background to 450 by 60, moves the record to x 100 and
        // clears the level text and its title.
        this.back.transform.localScale = new Vector3(450f, 60f, 1f);
        this.recordLabel.transform.localPosition = new Vector3(100f, 0f, -1f);
        this.nameLabel.text = info.name;
        this.levelLabel.text = string.Empty;
        this.recordLabel.text = info.all_kill_count + "/" + info.all_dead_count;
        this.killMark.enabled = false;
        this.levelTitleLabel.enabled = false;
    }
    public void SetLeagueTeamInfoForInspector(PvpRoomPalyerInfo info, FieldVsRule in_rule,int rank_point)
    {
        this.back.transform.localScale = new Vector3(450f, 60f, 1f);
        this.recordLabel.transform.localPosition = new Vector3(100f, 0f, -1f);
        this.nameLabel.text = info.name;
        this.levelLabel.text = string.Empty;
        // Same layout as SetLeagueTeamInfo, but the record shows the given rank points through the
        // table's format string.
        this.recordLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.PVP_RANK_POINT_FORMAT), rank_point);
        this.killMark.enabled = false;
        this.levelTitleLabel.enabled = false;
    }
}
