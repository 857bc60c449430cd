/*
 * Shows a guild battle countdown and the kill and rank status in a PvP panel. Create builds the
 * prefab and registers it with the main UI. SetRestTime feeds the RestTime holder made in Awake,
 * and Update redraws the time label from it every frame. SetRanking rebuilds the ranking text only
 * when called.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using System;

using System.Text;

namespace AsfGuildBattle 
{
    public class TimerUI : MonoBehaviour
    {
        [SerializeField]
        Text m_time_label = null;
        [SerializeField]
        Text m_ranking_label = null;

        [SerializeField]
        Button _button = null;
        Button button{ get{ return _button; } }
        public UnityEvent button_command
        { get{ return button.onClick; } }

        RestTime m_rest_time = null;

        Action m_button_command = null;

        public static TimerUI Create()
        {
            var timer = UGUI.UIUtil.CreateUI<TimerUI>("AsfGuildBattle/Prefab/Timer", null);
            UIManager.inst.mainUI.RegistPvpPanel(timer.gameObject);
            return timer;
        }

        private void Awake()
        {
            // Created here so SetRestTime and Update have a holder once the component is awake.
            m_rest_time = new RestTime();
        }

        public void SetRestTime(TimeSpan rest_time)
        {
            m_rest_time.SetRestTime(rest_time);
        }

        public void SetRanking(int kill_amount, int rank, string leaderGuildName)
        {
            string kill_str = "";
            // A negative kill count, or a rank of zero or less, leaves its slot in the format
            // blank.
            if(kill_amount >= 0)
            { kill_str = kill_amount.ToString(); }

            string rank_str = "";
            if(rank > 0)
            { rank_str = rank.ToString(); }

            StringBuilder sb = new StringBuilder();

            if (leaderGuildName != string.Empty)
            {
                sb.AppendFormat(StringTable.GetStringTable((StringTable.TableData)5967), leaderGuildName);
                sb.AppendLine();
            }   

            sb.AppendFormat(StringTable.GetStringTable((StringTable.TableData)5965), kill_str, rank_str);

            m_ranking_label.text = sb.ToString();
        }

        public void Update()
        {
            var arg_rest_time = m_rest_time.rest_time;

            // Whole minutes are counted across hours, so 1h 5m 30s shows as 65 and 30.
            m_time_label.text = string.Format(StringTable.GetStringTable((StringTable.TableData)5035), (int)arg_rest_time.TotalMinutes, arg_rest_time.Seconds);
        }
    }
}
