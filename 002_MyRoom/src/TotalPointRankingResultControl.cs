/*
 * Fetches the total point ranking event result and shows it in a result window. Init stores the
 * close callback and room element, then starts a coroutine that shows a connect dialog while the
 * request runs, removes it, builds the window and passes it the response. Closing the window
 * destroys it and reports Close through the callback; OnDestroy also tears the window down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TotalPointRankingResultControl : MonoBehaviour
{
    public enum ResultType
    {
        None = 0,
        Close,
    }
    /// <summary>
    /// Virtual so a subclass can supply its own window, Create and DestroyWindow.
    /// </summary>
    protected virtual TotalPointRankingResultWindow window { get; set; }

    private System.Action<ResultType> resultAction { get; set; }
    private TotalPointRankingEventRoomElement roomElement { get; set; }

    public void Init(System.Action<ResultType> resultAct, TotalPointRankingEventRoomElement roomele)
    {
        resultAction = resultAct;
        roomElement = roomele;

        StartCoroutine(StartTask());
    }

    private IEnumerator StartTask()
    {
        TotalPointRankingEventResultResponsePacket resultRes = null;
        CommonUtilBase.CreateConnectDialog();
        // If the request never invokes this callback, resultRes stays null and window.Init returns
        // early, leaving all result labels hidden.
        yield return CommonApi.TotalPointRankingEventResultGetStart((res) => {
            resultRes = res;
        });

        CommonUtilBase.DeleteConnectDialog();


        // The window is built only after the request finishes and the connect dialog is gone.
        Create();

        window.Init(roomElement, resultRes);
        resultRes = null;


        yield return null;
    }

    private void OnDestroy()
    {
        DestroyWindow();
    }

    protected virtual void Create()
    {
        var winobj = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "TotalPointRankingResultWindow", true);
        window = winobj.GetComponent<TotalPointRankingResultWindow>();
        window.onClickClose.AddListener(OnClickCloseButton);
    }

    /// <summary>
    /// Both the close handler and OnDestroy call this; the Unity null check on window makes the
    /// second call do nothing once the window object is destroyed.
    /// </summary>
    protected virtual void DestroyWindow()
    {
        if (window)
        {
            window.onClickClose.RemoveListener(OnClickCloseButton);
            Destroy(window.gameObject);
        }
    }


    private void OnClickCloseButton()
    {
        DestroyWindow();

        // The window is removed before the callback runs, so the caller handles Close with no
        // window left open.
        resultAction(ResultType.Close);
    }
}
