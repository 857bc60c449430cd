/*
 * A UGUI panel for an event that shows the remaining time, the kill count and rank, a remaining
 * amount capped for display, and a message for losing in a given phase. Create builds the panel
 * and registers it with the main UI's PvP panel. Awake creates the RestTime holder, so it must run
 * before SetRestTime is called. Callers push values through the setters, while Update rebuilds the
 * time label every frame from whatever RestTime reports. All label formats come from the string
 * table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Event201509
{
    public class TimerUI : MonoBehaviour
    {
        [SerializeField]
        private Text m_time_label;
        [SerializeField]
        private Text m_ranking_label;
        [SerializeField]
        private Text m_remaining_label;
        [SerializeField]
        private Text m_lose_label;
        [SerializeField]
        private Button _button;

        private RestTime m_rest_time;
        private Action m_button_command;

        /// <summary>
        /// Amounts at or above this cap are shown with the "over" format and the cap itself instead
        /// of the real amount.
        /// </summary>
        private const int remaining_display_max = 500;

        private Button button
        {
            get { return _button; }
        }

        /// <summary>
        /// Exposes the button's onClick so callers can add their own listeners.
        /// </summary>
        public UnityEvent button_command
        {
            get { return button.onClick; }
        }

        public static TimerUI Create()
        {
            var timer_ui = UGUI.UIUtil.CreateUI<TimerUI>("", null);
            UIManager.inst.mainUI.RegistPvpPanel(timer_ui.gameObject);
            return timer_ui;
        }

        private void Awake()
        {
            m_rest_time = new RestTime();
        }

        public void SetRestTime(TimeSpan rest_time)
        {
            m_rest_time.SetRestTime(rest_time);
        }

        public void SetRanking(int kill_amount, int rank)
        {
            var format = StringTable.GetStringTable(StringTable.TableData.Event201509Ranking);
            // A rank of zero or below leaves the rank slot blank, so rank 0 with 12 kills formats
            // 12 and an empty string.
            var rank_text = rank > 0 ? rank.ToString() : "";
            m_ranking_label.text = string.Format(format, kill_amount, rank_text);
        }

        public void SetRemainingAmount(int amount)
        {
            // For example, 499 shows 499 with the normal format, while 500 or 731 both show 500
            // with the over format.
            if (amount < remaining_display_max)
            {
                m_remaining_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.Event201509Remaining), amount);
            }
            else
            {
                m_remaining_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.Event201509RemainingOver), remaining_display_max);
            }
        }

        public void SetLoseString(int phase_no)
        {
            string lose_string = string.Empty;
            // Starts at 0, so with no phase entries last_phase stays 0 and only phase 0 counts as
            // the last phase.
            int last_phase = 0;

            List<ConstElement> phase_list = GlobalResources.GLOBAL_RESOURCES.constData.FindList("");
            List<ConstElement> lose_info_list = GlobalResources.GLOBAL_RESOURCES.constData.FindList("");

            // 最終フェーズを求める
            for (int i = 0; i < phase_list.Count; i++)
            {
                // Field 0 of each entry is parsed as the phase number, and int.Parse throws on a
                // non-numeric field.
                last_phase = Mathf.Max(last_phase, int.Parse(phase_list[i].value[0]));
            }

            // Losing in the final phase gets a fixed message, since there is no next phase to
            // mention.
            if (phase_no == last_phase)
            {
                lose_string = StringTable.GetStringTable(StringTable.TableData.Event201509LoseLastPhase);
            }
            else
            {
                ConstElement next_info = null;
                if (lose_info_list.Count > 0)
                {
                    // 次のフェーズの情報を探す
                    next_info = lose_info_list.Find(info => int.Parse(info.value[0]) == phase_no + 1);
                }

                // With no entry for phase_no + 1, next_info stays null and the label ends up
                // empty.
                if (next_info != null)
                {
                    // Both branches insert field 2 of the next phase's entry; whether field 1 is
                    // empty decides which format is used.
                    if (next_info.value[1] == "")
                    {
                        lose_string = string.Format(StringTable.GetStringTable(StringTable.TableData.Event201509LoseNextPhaseOther), next_info.value[2]);
                    }
                    else
                    {
                        lose_string = string.Format(StringTable.GetStringTable(StringTable.TableData.Event201509LoseNextPhase), next_info.value[2]);
                    }
                }
            }

            // The label is always assigned, so an earlier message is overwritten even by an empty
            // one.
            m_lose_label.text = lose_string;
        }

        public void Update()
        {
            TimeSpan rest_time = m_rest_time.rest_time;
            // TotalMinutes is truncated, so minutes can exceed 59: 1 h 5 m 7 s shows as 65 and 7.
            m_time_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.Event201509Time), (int)rest_time.TotalMinutes, rest_time.Seconds);
        }
    }
}
