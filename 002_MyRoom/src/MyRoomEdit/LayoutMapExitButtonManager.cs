/*
 * Replaces the guild layout map's exit behaviour with a confirmation dialog. Create makes a
 * GameObject carrying this component. Pressing exit hides the main UI, suspends game play and asks
 * whether to move to the guild area. The answer callback moves there only on yes, and on either
 * answer it restores the UI and game play.
 */
using System;
using UnityEngine;

namespace MyRoomEdit
{
    /// <summary>
    /// ギルド区画レイアウトマップの終了ボタン管理.
    /// </summary>
    public class LayoutMapExitButtonManager : GuildRoomEdit.LayoutMapExitButtonManager
    {
        /// <summary>
        /// ギルド区画へ移動するか？の結果処理.
        /// </summary>
        static private Action<bool> OnYesNo;

        /// <summary>
        /// 生成する.
        /// </summary>
        /// <returns>生成物.</returns>
        new public static GameObject Create()
        {
            // Because of new, this hides the base Create; a call through the base type still makes
            // the base component.
            var obj = new GameObject("LayoutMapExitButtonManager");
            obj.AddComponent<LayoutMapExitButtonManager>();
            return obj;
        }

        /// <summary>
        /// 閉じるボタンを押した時の挙動.
        /// </summary>
        protected override void OnExitButton()
        {
            UIManager.MainUIVisible = false;

            // ゲーム処理を無効にする.
            SceneManager.invalidGamePlay = true;

            // The callback is built once and kept in a static field, so every instance and every
            // press reuse it; it captures no instance state.
            if (OnYesNo == null)
            {
                OnYesNo = (bool res) =>
                {
                    if (res)
                    {
                        // ギルド区画へ移動.
                        var goMyRoomManager = new GoMyRoomManager();
                        goMyRoomManager.GoGuildRoom();
                    }

                    UIManager.MainUIVisible = true;

                    // ゲーム処理を有効にする.
                    SceneManager.invalidGamePlay = false;
                };
            }

            // 確認ダイアログを表示.
            var yesNo = YesNoWindow.Create(OnYesNo);
            // Modal, so input outside the dialog is blocked until the player answers.
            yesNo.SetModal();
            yesNo.SetText(StringTable.GetStringTable(StringTable.TableData.GUILD_GO), StringTable.GetStringTable(StringTable.TableData.GUILD_GO_MSG));
            yesNo.SetButtonText(StringTable.GetStringTable(StringTable.TableData.YES), StringTable.GetStringTable(StringTable.TableData.NO));

        }
    }
}
