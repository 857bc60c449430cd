/*
 * Runs one step of the control tutorial as a coroutine, chosen by TutorialManager.inst.m_Progress.
 * Start loads the step's texts before starting the coroutine. Only the MOVE step shows an intro,
 * then a skip window. Declining the explanation leads to a yes/no dialog that either removes this
 * manager or shows a final message and moves to the lobby. Otherwise it shows the step's message,
 * advances progress MOVE→ATTACK→SHORTCUT→CONTROL_RE_TUTORIAL, saves and destroys its own object.
 * Each wait polls once per frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialControlManager : MonoBehaviour {

    // 表示するメッセージ
    string m_Msg1;
    /// <summary>
    /// m_Msg1 is set only in the MOVE step, and m_Msg2 in all three steps. Any other progress value
    /// leaves both null.
    /// </summary>
    string m_Msg2;

    TutorialSkipWindow m_SkipWindow;

    // Use this for initialization
    void Start() {
        // Must run before the coroutine starts, because TutorialTask reads m_Msg1 and m_Msg2 on
        // its first frame.
        GetMessage();
        StartCoroutine( TutorialTask() );
    }

    // Update is called once per frame
    void Update() {

    }

    // メッセージの取得
    void GetMessage() {
        // 段階によってメッセージを変え
        TutorialManager.TutorialProgress progress = TutorialManager.inst.m_Progress;
        if ( progress == TutorialManager.TutorialProgress.CONTROL_TUTORIAL_MOVE ) {
            m_Msg1 = GlobalResources.GLOBAL_RESOURCES.tutorialTextData.find( "move_msg1" ).text;
            m_Msg2 = GlobalResources.GLOBAL_RESOURCES.tutorialTextData.find( "move_msg2" ).text;
        } else if ( progress == TutorialManager.TutorialProgress.CONTROL_TUTORIAL_ATTACK ) {
            m_Msg2 = GlobalResources.GLOBAL_RESOURCES.tutorialTextData.find( "attack_msg1" ).text;
        } else if ( progress == TutorialManager.TutorialProgress.CONTROL_TUTORIAL_SHORTCUT ) {
            m_Msg2 = GlobalResources.GLOBAL_RESOURCES.tutorialTextData.find( "shortcut_msg1" ).text;
            // The shortcut step shows two texts as one message, joined with a newline.
            m_Msg2 = m_Msg2 + "\n" + GlobalResources.GLOBAL_RESOURCES.tutorialTextData.find( "shortcut_msg2" ).text;
        }
    }

    // チュートリアルで会話を発生させるタスク
    IEnumerator TutorialTask() {
        // メッセージウィンドウ
        TutorialPagedMessageWindow message_window = null;

        // ATTACK and SHORTCUT skip this branch and go straight to the operation message below.
        if ( TutorialManager.inst.m_Progress == TutorialManager.TutorialProgress.CONTROL_TUTORIAL_MOVE ) {
            // 導入メッセージ
            message_window = TutorialPagedMessageWindow.Create();
            message_window.SetMessage( m_Msg1 );

            // A destroyed Unity object compares as false, so this loop ends once the window object
            // has been destroyed.
            while ( message_window ) {
                yield return null;
            }

            // スキップウィンドウ作成
            var skip_button = CommonApiBase.CreateUi( "TutorialSkipWindow" , "TutorialSkipButton" );
            var skip_window = skip_button.GetComponent<TutorialSkipWindow>();

            // スキップウィンドウが閉じるまで待機
            while ( skip_button.activeSelf ) {
                // The skip window signals that it is done by deactivating its object. m_isListen
                // is read after that and before Destroy.
                yield return null;
            }

            // 説明を聞くかどうか
            bool is_listen = skip_window.m_isListen;

            // スキップ消す
            Destroy( skip_button );

            // The declining path never reaches the progress update below.
            if ( !is_listen ) {
                // 確認ダイアログ
                var first = CommonApiBase.CreateUi( "TutorialYesNoWindow" , "TutorialYesNoWindow" );
                var component = first.AddComponent<YesNoWindow>();

                // モーダルにする
                component.SetModal();

                // やり直すかどうかのメッセージ
                component.SetText( "tutorial_try_sentence_1" , "tutorial_try_bottom" );

                // ボタンのテキストを変更
                component.SetButtonText( "notice_cancel" , "tutorial_try_button" );

                // ダイアログが閉じるまで待機
                while ( first.activeSelf ) {
                    yield return null;
                }

                // 結果を取り出し
                bool first_result = component.m_result;

                // 確認を消す
                Destroy( first );

                // On cancel, progress is neither changed nor saved.
                if ( !first_result ) {
                    // コントロールマネージャを削除
                    Destroy( this.gameObject );

                    yield break;
                }

                // 操作メッセージを手前に表示
                message_window = TutorialPagedMessageWindow.Create();
                message_window.SetMessage( GlobalResources.GLOBAL_RESOURCES.tutorialTextData.find( "tutorial_try_2" ).text );
                // Sets z to 10 less than this manager's local z, keeping x and y, so the message
                // is shown in front.
                message_window.transform.localPosition = new Vector3( message_window.transform.localPosition.x , message_window.transform.localPosition.y , gameObject.transform.localPosition.z - 10 );

                while ( message_window ) {
                    yield return null;
                }

                // ロビーへ
                GameCommandApi.RequestCommand( "FieldMove" , FieldSpecialInfo.SystemFieldLoby.fieldId , -4 , 4 , 40 , 180 );

                // On this path progress is not advanced or saved, and this manager object is not
                // destroyed.
                yield break;
            }
        }

        // 操作メッセージ
        message_window = TutorialPagedMessageWindow.Create();
        message_window.SetMessage( m_Msg2 );

        while ( message_window ) {
            yield return null;
        }

        // 進行度を次の段階へ
        TutorialManager.TutorialProgress progress = TutorialManager.inst.m_Progress;
        // A progress value outside these three stays unchanged but is still saved below.
        if ( progress == TutorialManager.TutorialProgress.CONTROL_TUTORIAL_MOVE ) {
            TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.CONTROL_TUTORIAL_ATTACK;
        } else if ( progress == TutorialManager.TutorialProgress.CONTROL_TUTORIAL_ATTACK ) {
            TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.CONTROL_TUTORIAL_SHORTCUT;
        } else if ( progress == TutorialManager.TutorialProgress.CONTROL_TUTORIAL_SHORTCUT ) {
            TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.CONTROL_RE_TUTORIAL;
        }

        // プレイヤーデータを保存
        TutorialManager.inst.SaveProgress();

        // コントロールマネージャを削除
        Destroy( this.gameObject );
    }
}
