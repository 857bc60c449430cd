/*
 * Provides the exit button for the layout map and the confirmation that follows a press. Create
 * builds the host object, and Awake registers OnExitButton with UIManager. A press hides the main
 * UI and opens a modal yes/no window, setting SceneManager.invalidGamePlay while it is open. Yes
 * moves to the guild room, while No restores the main UI. Destroying the object removes the
 * button.
 */
using UnityEngine;

namespace GuildRoomEdit
{
    /// <summary>
    /// レイアウトマップ終了ボタン管理クラス
    /// </summary>
    public class LayoutMapExitButtonManager : UiPanelControl
    {
        /// <summary> 終了ボタン </summary>
        GameObject exitButton;

        #region 生成、破棄

        /// <summary>
        /// ゲームオブジェクトからこのクラスのインスタンスを作成する
        /// </summary>
        /// <returns>
        /// このクラスのインスタンス
        /// </returns>
        public static GameObject Create()
        {
            // The object name comes from a Module.gxm lookup. AddComponent runs Awake at once, so
            // the button exists before Create returns.
            var gameObject = new GameObject( Module.gxm<string>(2685001110u) );
            gameObject.AddComponent<LayoutMapExitButtonManager>();

            return gameObject;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        override protected void Awake()
        {
            // The base Awake runs before the button is created.
            base.Awake();

            // 終了ボタンを生成
              UIManager.CreateExitButton( OnExitButton, null );
        }
        #endregion

        #region　独自メソッド

        /// <summary>
        /// 終了ボタンを押した
        /// </summary>
        protected virtual void OnExitButton()
        {
            UIManager.MainUIVisible = false;

            // The callback clears invalidGamePlay on both answers, since the flag is set for as
            // long as the window is open. Only the No branch turns the main UI back on.
            YesNoWindow window = YesNoWindow.Create(
                (res) =>
                {
                    if( res )
                    {
                        SceneManager.invalidGamePlay = false;

                        GoGuildRoomManager gmg = new GoGuildRoomManager();
                        gmg.GoGuildRoom();
                    }
                    else
                    {
                        SceneManager.invalidGamePlay = false;
                        UIManager.MainUIVisible = true;
                    }
                }
            );
            window.SetModal();
            window.SetText(StringTable.GetStringTable(StringTable.TableData.YESNO_ROOM_EDITOR), StringTable.GetStringTable(StringTable.TableData.BACK_ROOM_EDITOR) );
            window.SetButtonText(StringTable.GetStringTable(StringTable.TableData.COMMON_YES), StringTable.GetStringTable(StringTable.TableData.COMMON_NO) );

            // Set after the window is built and filled in. The answer arrives later through the
            // callback, which clears it again.
            SceneManager.invalidGamePlay = true;
        }
        #endregion

        void OnDestroy()
        {
            // Removes the button created in Awake, so it does not outlive this object.
            UIManager.DestroyExitButton();
        }
    }
}
