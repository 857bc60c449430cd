/*
 * Shows a skip button during the gacha direction and runs a caller-supplied callback that moves to
 * the result screen. Create builds the panel on the Information canvas layer and stores the
 * callback, Awake hooks the button to OnClickSkip, and the back key takes the same path.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UGUI;

namespace GachaDirection
{
    /// <summary>
    ///     ガチャ演出スキップパネル
    /// </summary>
    public class DirectionSkipPanel : UGUI.UIPanel
    {
        #region Field

        /// <summary>
        ///     スキップボタン
        /// </summary>
        [SerializeField]
        private Button _skipButton;

        #endregion

        #region Property

        /// <summary>
        ///     スキップボタン
        /// </summary>
        private Button skipButton => _skipButton;

        /// <summary>
        ///     結果画面移行実行呼び出し
        /// </summary>
        private Action resultAction { get; set; }

        #endregion

        /// <summary>
        ///     Create
        /// </summary>
        public static DirectionSkipPanel Create(Action resultAct)
        {
            var panel = UIUtil.CreatePanelUI<DirectionSkipPanel>("DirectionSkipPanel",
                CanvasManager.Layer.Information);
            // Set after the panel exists, but the callback is only read when a click happens, so
            // Awake running earlier does not matter.
            panel.resultAction = resultAct;
            return panel;
        }

        /// <summary>
        ///     初期化
        /// </summary>
        private void Awake()
        {
            skipButton.onClick.AddListener(OnClickSkip);
        }

        /// <summary>
        ///     スキップボタン押下
        /// </summary>
        private void OnClickSkip()
        {
            // A null resultAct passed to Create would throw NullReferenceException here.
            resultAction();
        }

        /// <summary>
        ///     バックキー
        /// </summary>
        public override bool OnBackKey()
        {
            // The back key triggers the same result transition as pressing the skip button.
            OnClickSkip();
            return true;
        }
    }
}
