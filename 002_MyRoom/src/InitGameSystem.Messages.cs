/*
 * Shows the start-up error and notice dialogs, and offers coroutines that poll once per frame
 * until a start-up condition holds. Error dialogs end by quitting on Android TV or opening the
 * market page elsewhere. The menu message quits, and the plain message only closes. The instance
 * message methods wait for AllowShowDialog before showing anything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class InitGameSystem : MonoBehaviour {
  static IEnumerator DisplayErrorMessage(string msg, string err_code, string err_text, bool useRetry) {
    var message = msg + "\n(" + StringTable.SystemUI39 + err_code + ")";
    if (GameSystemBase.EnableDebugLog)
      message = message + "\n" + (err_text != null ? err_text : string.Empty);

    // Being static, the method starts its dialog coroutines on a component of the object named
    // Capsule.
    var cb_name = GameObject.Find("Capsule").GetComponent<MonoBehaviour>();
    var retryMessage = StringTable.SystemUI51;
    if (GameSystemBase.IsAndroidTVPlatform())
      retryMessage = StringTable.SystemUI32;

    if (useRetry) {
      // Only a true answer acts; on false the callback returns and nothing else happens.
      yield return cb_name.StartCoroutine(CommonApiBase.YesNoDialogTask((bool obj) => {
        if (!obj)
          return;
        if (GameSystemBase.IsAndroidTVPlatform())
          Application.Quit();
        else
          CommonUtilBase.SpawnBrowser(GameConstants.MarketURL);
      }, StringTable.SystemUI4, message, retryMessage, StringTable.RetryUI1, true, cb_name.gameObject));

      // After the yes/no dialog this coroutine never finishes, so the message box below is reached
      // only when useRetry is false.
      while (true)
        yield return new WaitForSeconds(1f);
    }

    yield return cb_name.StartCoroutine(CommonApiBase.MessageBoxTask(() => {
      if (GameSystemBase.IsAndroidTVPlatform())
        Application.Quit();
      else
        CommonUtilBase.SpawnBrowser(GameConstants.MarketURL);
    }, StringTable.SystemUI4, message, retryMessage, true, cb_name.gameObject, null, true));
  }

  IEnumerator DisplayMessageOnMenu(string msg, string err_text) {
    var text = StringTable.SystemUI4 + "\n" + msg;
    if (GameSystemBase.EnableDebugLog)
      text = text + "\n" + subtask_count + "\n" + (err_text != null ? err_text : string.Empty);

    while (!AllowShowDialog) yield return null;

    text = text + "\n" + StringTable.SystemUI5;
    var restart_gameobj = GameObject.Find("RestartGame");
    yield return CommonApiBase.MessageBoxTask(
      () => { Application.Quit(); },
      string.Empty, text, true, restart_gameobj);
  }

  IEnumerator DisplayMessage(string msg) {
    while (!AllowShowDialog) yield return null;

    var cb_name = GameObject.Find("Command");
    yield return CommonApiBase.MessageBoxTask(
      () => { },
      string.Empty, msg, true, cb_name);
  }

  static IEnumerator WaitForPlayerController() {
    while (PlayerController.inst == null) yield return null;
  }

  /// <summary>
  /// Calls updateProgress once per frame while waiting; if init has already finished, it returns at
  /// once without calling it.
  /// </summary>
  IEnumerator WaitForInitFinished() {
    while (!GameSystemBase.isInitFinished) {
      updateProgress();
      yield return null;
    }
  }
}
