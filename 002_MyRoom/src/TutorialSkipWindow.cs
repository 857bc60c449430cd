/*
 * Records the player's choice from an OK or NG button and then hides the window; a separate
 * coroutine shows a paged message, places it in front, posts a system chat line naming the lobby
 * field and destroys this window.
 */
using UnityEngine;
using System.Collections;

public class TutorialSkipWindow : UiPanelControl {

	/// <summary>
	/// True after OK and false after NG; the window is hidden either way, so other code reads the
	/// choice afterwards.
	/// </summary>
	public bool m_isListen = false;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

	}

    public override void OnChildClick(GameObject component)
    {
        string name = component.name;
        if (name != null && name.Equals("Button_OK"))
        {
            m_isListen = true;

            //チュートリアルスキップ時間差の対応のため
            CommonUtilBase.SetActiveRecursively(this.gameObject, false);

            return;
        }
        if (name != null && name.Equals("Button_NG"))
        {
            m_isListen = false;

            //チュートリアルスキップ時間差の対応のため
            CommonUtilBase.SetActiveRecursively(this.gameObject, false);

            return;
        }
    }

    IEnumerator MsgDisp()
    {
        UGUI.PagedMessageWindow m_win = UGUI.PagedMessageWindow.Create();

        //テキスト初期化
        m_win.SetMessageInfo( StringTable.StringTableGetValue("SkipTutorialWindow1") );

        // Waits frame by frame until the window's Unity bool check turns true, so its transform is
        // only moved once the window is live.
        while ((bool)m_win == false)
        {
            yield return 0;
        }

        //メッセージウィンドウ調整
        m_win.transform.localPosition = new Vector3(m_win.transform.localPosition.x, m_win.transform.localPosition.y, this.transform.localPosition.z - 10.0f);

        //蛍光灯チャット表示
        CommonApi.ChatSay(ChatType.SYSTEM, string.Format(StringTable.StringTableGetValue("SkipTutorialWindow2"), FieldSpecialInfo.SystemFieldLoby.fieldId));

        Destroy(this.gameObject);

        yield break;
    }


}
