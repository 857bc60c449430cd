/*
 * Shows the player's name change history as a self-contained task. StartTask creates a bare
 * GameObject to host this component. Its coroutine requests the history behind a connect dialog,
 * then opens either an OK window for an empty history or a NameChangeHistoryWindow. It waits until
 * that window deactivates itself, destroys it, calls dest and finally destroys its own host
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 名前変更履歴
/// </summary>
public class NameChangeHistory : MonoBehaviour
{
    /// <summary>生成して開始/// </summary>
    public static Coroutine StartTask(System.Action dest, int playerNo)
    {
        GameObject gameObject = new GameObject();
        NameChangeHistory component = gameObject.AddComponent<NameChangeHistory>();
        return component.ShowNameChangeHistory(dest, playerNo);
    }

    /// <summary>
    /// 名前変更履歴(呼び出される)
    /// </summary>
    protected virtual Coroutine ShowNameChangeHistory(System.Action dest, int playerNo)
    {
        return StartCoroutine(ShowNameChangeHistoryInternal(dest, playerNo));
    }

    /// <summary>
    /// 名前変更履歴
    /// </summary>
    protected virtual IEnumerator ShowNameChangeHistoryInternal(System.Action dest, int playerNo)
    {
        // A null dest becomes a no-op, so the final call needs no check.
        if (dest == null) dest = () => { };

        ChangeNameGetHistoryResponse response = null;

        CommonUtilBase.CreateConnectDialog();
        // The yield waits for the request; response is set only through the callback.
        yield return Torrelix.ServerAPI.ChangeNameGetHistory((res) => response = res, playerNo);
        CommonUtilBase.DeleteConnectDialog();

        if (response.count <= 0)
        {
            OKWindow okWindow = OKWindow.Create();
            okWindow.SetText(StringTable.GetStringTable(StringTable.TableData.CHANGE_NAME_HISTORY_TITLE), StringTable.GetStringTable(StringTable.TableData.CHANGE_NAME_NULL_TEXT));
            yield return new WaitUntil(() => !okWindow.gameObject.activeSelf);
            Destroy(okWindow.gameObject);
        }
        else
        {
            var historyWindow = NameChangeHistoryWindow.Create(response);
            yield return new WaitUntil(() => !historyWindow.gameObject.activeSelf);
            Destroy(historyWindow.gameObject);
        }

        dest();

        //自身を削除
        Destroy(gameObject);
    }
}
