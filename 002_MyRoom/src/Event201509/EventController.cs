/*
 * Runs the event's timer panel. Create makes a GameObject that carries this component, and Awake
 * registers it with GameSystem, turns on the PVP panel and creates a TimerUI. Start wires the
 * timer's button to fetch the results and open the result window, reads a configured finish time
 * against the server clock, then requests the score once. Update repeats the score request every
 * ten seconds, timed by a RestTime countdown. Each score response refreshes the ranking, remaining
 * players, phase text and countdown, and OnDestroy removes the timer object.
 */
using System;
using System.Collections;
using UnityEngine;
using UGUI;
using UnityEngine.Events;

namespace Event201509
{
    public class EventController : MonoBehaviour
    {
        /// <summary>
        /// Countdown to the next score poll. Its default finish time lies in the past, so rest_time
        /// reads zero and the first Update polls at once.
        /// </summary>
        private RestTime m_update_rest_time = new RestTime();
        /// <summary>
        /// Time left until the finish time read from constant data, mapped onto the local clock in
        /// Start.
        /// </summary>
        private RestTime m_timer_not_enabled_time = new RestTime();
        /// <summary>
        /// Polling period for Update: 0 hours, 0 minutes, 10 seconds.
        /// </summary>
        private System.TimeSpan m_interval = new System.TimeSpan(0, 0, 10);
        private TimerUI m_timer;

        //-------------------------------------------------------------------------
        /// コンストラクタ
        public EventController()
        {
        }

        //-------------------------------------------------------------------------
        /// 作成
        public static EventController Create()
        {
            // A new GameObject is active, so AddComponent runs Awake before returning and the
            // registration and timer already exist when Create returns.
            GameObject game_object = new GameObject(Module.gxn<string>(3624279940u));
            return game_object.AddComponent<EventController>();
        }

        //-------------------------------------------------------------------------
        /// 初期化
        void Awake()
        {
            // Registers this instance globally so other code can reach the running controller.
            GameSystem.inst.battleRoyaleEventController = this;

            UIManager.pvpPanelActive = true;

            // The timer is its own object, so OnDestroy has to remove it explicitly.
            m_timer = TimerUI.Create();
        }

        //-------------------------------------------------------------------------
        /// 開始処理
        IEnumerator Start()
        {
            // Unity's bool conversion is false for a destroyed object, so the listener is only
            // added to a live timer.
            if (m_timer)
            {
                m_timer.button_command.AddListener(() =>
                    {
                        // The main UI stays hidden until the result window's close command sets it
                        // visible again.
                        UIManager.MainUIVisible = false;
                        CommonUtilBase.CreateConnectDialog();
                        CommonApi.Event201509GetResultStart(response =>
                            {
                                CommonUtilBase.DeleteConnectDialog();
                                // The director calls the builder steps in order, filling the
                                // window from this response.
                                ResultWindowDirector director = new ResultWindowDirector();
                                director.CreateWindow(new ResultWindowBuilderInEvent201509GetResultResponse(response));
                            });
                    });
            }

            // The first score request below runs only after this yield resumes, so it follows the
            // server-time request.
            yield return CommonApi.GetServerTime(new System.Action<DateTime>((DateTime now_time) =>
                {
                    DateTime finish_time = new System.DateTime();
                    ConstElement const_element;

                    const_element = GlobalResources.GLOBAL_RESOURCES.constData.Find(Module.gxn<string>(1335894003u));
                    if (const_element != null)
                    {
                        // The constant's first value is parsed with an exact format; if parsing
                        // fails, finish_time stays at its default value.
                        DateTime.TryParseExact(const_element.value[0], Module.gxp<string>(3948076277u), null, System.Globalization.DateTimeStyles.None, out finish_time);
                        // Passing server now rather than the device clock keeps the countdown
                        // correct even if the device clock differs from the server.
                        this.m_timer_not_enabled_time.SetRestTime(finish_time, now_time);
                    }
                }));

            CommonApi.Event201509GetScoreStart(score =>
                {
                    // Score responses arrive asynchronously and may come after the timer is
                    // destroyed; in that case the response is dropped.
                    if (m_timer == false)
                    {
                        return;
                    }

                    m_timer.SetRanking(score.info.kill_cnt, score.info.rank);
                    m_timer.SetRemainingAmount(score.info.rest_player_num);
                    m_timer.SetLoseString(score.info.now_phase);

                    // While the start countdown is still running it is shown; once it reaches zero
                    // or below, the next-phase countdown replaces it. For example, StartRestTime 0
                    // s with NextPhaseRestTime 90 s shows 90 s.
                    m_timer.SetRestTime(score.StartRestTime);
                    if (score.StartRestTime.TotalSeconds <= 0)
                    {
                        m_timer.SetRestTime(score.NextPhaseRestTime);
                    }
                });
        }

        //-------------------------------------------------------------------------
        /// 更新
        void Update()
        {
            // rest_time is clamped to zero, so this is true once the ten-second interval has
            // passed.
            if (this.m_update_rest_time.rest_time.TotalSeconds <= 0)
            {
                // The countdown is reset before the request is sent, so polls stay 10 s apart no
                // matter how long a response takes.
                this.m_update_rest_time.SetRestTime(this.m_interval);

                CommonApi.Event201509GetScoreStart(score =>
                    {
                        if (m_timer == false)
                        {
                            return;
                        }

                        m_timer.SetRanking(score.info.kill_cnt, score.info.rank);
                        m_timer.SetRemainingAmount(score.info.rest_player_num);
                        m_timer.SetLoseString(score.info.now_phase);

                        m_timer.SetRestTime(score.StartRestTime);
                        if (score.StartRestTime.TotalSeconds <= 0)
                        {
                            m_timer.SetRestTime(score.NextPhaseRestTime);
                        }
                    });
            }
        }

        //-------------------------------------------------------------------------
        /// 終了処理
        void OnDestroy()
        {
            // Unity's null check is also true for a destroyed timer, so Destroy is not called on
            // an object that is already gone.
            if (m_timer != null)
            {
                Destroy(m_timer.gameObject);
            }
        }

        //-------------------------------------------------------------------------
        public void CreateStartEffect()
        {
            GameObject effect = UIUtil.CreateUI(Module.gxp<string>(3851574851u), CanvasManager.Layer.PVP_EFFECT);
            // The effect is removed one second after it is created.
            Destroy(effect, 1);
        }

        //-------------------------------------------------------------------------
        public void CreateFinishEffect()
        {
            GameObject effect = UIUtil.CreateUI(Module.gxn<string>(2698848524u), CanvasManager.Layer.PVP_EFFECT);
            Destroy(effect, 1);
        }
    };
};
