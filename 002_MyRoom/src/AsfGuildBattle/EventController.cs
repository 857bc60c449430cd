/*
 * Runs the guild battle event HUD. On creation it registers itself with GameSystem, turns on the
 * PvP panel and builds a timer UI. It keeps the timer's ranking and remaining time in step with
 * the score API, polling once in Start and again whenever the local RestTime is used up. The
 * timer's button fetches the final result and opens a ResultWindow while the main UI is hidden.
 * Closing that window, or destroying this controller, shows the main UI again and destroys the
 * window.
 */
using UnityEngine;
using UGUI;
using System;

namespace AsfGuildBattle
{
    //イベントに使用するシステム
    public class EventController : MonoBehaviour
    {
        //制限時間変動処理
        private TimerUI m_timer;
        private ResultWindow m_resultWindow;   
        private RestTime m_update_rest_time = new RestTime();
        /// <summary>
        /// Wait between score polls. Update stores it back into m_update_rest_time after each
        /// request, so polls are spaced about five seconds apart.
        /// </summary>
        private TimeSpan m_interval = new TimeSpan(0, 0, 5);

        public static EventController Create()
        {
            GameObject object_ = new GameObject("EventController");
            // The controller lives on its own new GameObject, so destroying that object runs
            // OnDestroy and removes any open result window.
            return object_.AddComponent<EventController>();
        }

        private void Awake()
        {
            GameSystem.inst.asfGuildBattleEventController = this;
            UIManager.pvpPanelActive = true;
            m_timer = TimerUI.Create();
        }

        private void Start()
        {
            if(m_timer)
            {
                m_timer.button_command.AddListener(delegate {
                    UIManager.MainUIVisible = false;
                    CommonUtilBase.CreateConnectDialog();
                    // The main UI stays hidden and the connect dialog stays up until the response
                    // arrives. The close listener added here is what later shows the main UI
                    // again, through DestroyWindow.
                    CommonApi.AsfGuildBattleGetResultStart((AsfGuildBattleGetResultResponsePacket response) => {
                        CommonUtilBase.DeleteConnectDialog();
                        m_resultWindow = ResultWindow.Create(response);
                        m_resultWindow.onClickClose.AddListener(OnClickCloseButton);
                    });
                });
            }

            CommonApi.AsfGuildBattleGetScoreStart((AsfGuildBattleGetScoreResponsePacket response) => {
                // Unity's == reports a destroyed TimerUI as null, so a response that arrives after
                // the timer is gone is dropped.
                if(null == m_timer) return;

                m_timer.SetRanking(response.totalCoreKill, response.rank, response.leaderGuildName);
                // A positive startRestTime wins over restTime. For example, startRestTime 30 s
                // with restTime 600 s shows 30 s, while startRestTime 0 shows the 600 s.
                m_timer.SetRestTime((0.0f < response.startRestTime.TotalSeconds)? response.startRestTime: response.restTime);
            });
        }

        private void Update()
        {
            // Polls only when the stored rest time is zero or below. The interval is set right
            // after the request is started, without waiting for its response.
            if(0.0f >= m_update_rest_time.rest_time.TotalSeconds)
            {
                CommonApi.AsfGuildBattleGetScoreStart((AsfGuildBattleGetScoreResponsePacket response) => {
                    if(null == m_timer) return;

                    m_timer.SetRanking(response.totalCoreKill, response.rank, response.leaderGuildName);
                    m_timer.SetRestTime((0.0f < response.startRestTime.TotalSeconds)? response.startRestTime: response.restTime);
                });

                m_update_rest_time.SetRestTime(m_interval);
            }
        }

        private void OnDestroy()
        {
            // Destroying the controller also closes an open result window and shows the main UI
            // again.
            DestroyWindow();
        }

        //イベント開始演出
        public void CreateStartEffect()
        {
            //イベントにより、演出の変更も考えられるため、共通処理は使わない
            var effect = UIUtil.CreateUI(ResourcePathData.GetPath(ScriptablePath.ASF_GUILD_BATTLE, I18nText.EVENT_START_EFFECT_PATH), CanvasManager.Layer.PopUpFront);

            //プレハブ中に再生終了後に消去処理を組み込んでいないため、演出開始して1秒後に破棄する
            Destroy(effect, 1.0f);
        }

        //イベント終了演出
        public void CreateFinishEffect()
        {
            //イベントにより、演出の変更も考えられるため、共通処理は使わない
            var effect = UIUtil.CreateUI(ResourcePathData.GetPath(ScriptablePath.ASF_GUILD_BATTLE, I18nText.EVENT_FINISH_EFFECT_PATH), CanvasManager.Layer.PopUpFront);

            //プレハブ中に再生終了後に消去処理を組み込んでいないため、演出開始して1秒後に破棄する
            Destroy(effect, 1.0f);
        }

        //ウィンドウ破棄
        private void DestroyWindow()
        {
            if (m_resultWindow)
            {
                UIManager.MainUIVisible = true;
                m_resultWindow.onClickClose.RemoveListener(OnClickCloseButton);
                Destroy(m_resultWindow.gameObject);
            }
        }

        //閉じるボタン通知処理
        private void OnClickCloseButton()
        {
            DestroyWindow();
        }
    }
}
