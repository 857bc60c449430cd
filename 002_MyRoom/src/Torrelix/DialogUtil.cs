/*
 * Coroutine that shows a game-close confirmation window whose callback quits the application
 * whatever result it receives; it ends once the window object is destroyed.
 */
using System.Collections;
using UnityEngine;

namespace Torrelix {
    public static class DialogUtil {
        public static IEnumerator ApplicationCloseDialog() {

            OkWindowExec okw = null;
            okw = OkWindowExec.Create(result => {
                Application.Quit();
            }, StringTable.GetStringTable(StringTable.TableData.MESSAGE_GAME_CLOSE), StringTable.GetStringTable(StringTable.TableData.MESSAGE_CANCEL));

            okw.SetButtonLabelText(StringTable.GetStringTable(StringTable.TableData.GENERAL_OK));

            yield return new WaitWhile(() => okw);
        }
    }
}
