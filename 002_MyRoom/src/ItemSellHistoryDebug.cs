/*
 * Draws a debug panel with Unity's immediate-mode GUI and starts test coroutines that call the
 * item sell-history APIs and post their results to chat. OnGUI_Draw has to run inside a GUI pass.
 * It opens an area, draws the paging buttons, then hands off to Page1 while state is 0. Page1
 * parses the text field into index on every frame. The buyback test first lists the history to
 * find the entry whose historyIndex equals index, then requests a buyback with that entry's unique
 * number and item number.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class ItemSellHistoryDebug : MonoBehaviour
{
    /// <summary>
    /// Zero-based page number, kept in the range 0 to stateMax-1 by wrapping.
    /// </summary>
    int state;
	int index;
    /// <summary>
    /// With a single page, both paging buttons leave state at 0.
    /// </summary>
    int stateMax = 1;
    /// <summary>
    /// Raw text of the field, kept so that invalid or partial input stays visible between frames
    /// while index holds the parsed value.
    /// </summary>
    string inputIndex = "0";

    public void OnGUI_Draw(float cx, float bw, float bm, float bh, float wy)
    {
        const int columnMax = 4;
        // The left edge centres a row of four buttons and three gaps on cx; for example cx 400, bw
        // 100 and bm 10 give 400 - 430/2 = 185.
        Rect _area = new Rect(cx - (bw * columnMax + bm * (columnMax - 1)) / 2, wy, bw * 6, bh * 12);
        GUILayout.BeginArea(_area);

        GUILayout.BeginHorizontal();

        if (GUILayout.Button("PagePrev", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            state--;
            if (state < 0)
                state = stateMax - 1;
        }

        // Drawn as a button only to show the one-based page, so its click is ignored.
        GUILayout.Button("Page" + (state + 1) + "/" + stateMax, GUILayout.Width(bw), GUILayout.Height(bh));

        if (GUILayout.Button("PageNext", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            state++;
            if (state >= stateMax)
                state = 0;
        }

        GUILayout.EndHorizontal();

        int prevState = state;

        if (prevState == 0)
        Page1(cx, bw, bm, bh, wy);

        GUILayout.EndArea();
    }

    private void Page1(float cx, float bw, float bm, float bh, float wy)
    {
        GUILayout.BeginHorizontal();

        if (GUILayout.Button("Test_ListupItemSellHistoryStart", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            CommonUtilBase.StartCoroutine(Test_ListupItemSellHistoryStart());
        }

        // The label shows the index parsed on the previous frame, because parsing happens further
        // down in this method.
        if (GUILayout.Button(string.Format("Test_ItemSellHistoryBuyback[{0}]", index), GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            CommonUtilBase.StartCoroutine(Test_ItemSellHistoryBuybackStart(index));
        }

        GUILayout.Button(string.Format("historyIndex"), GUILayout.Width(bw), GUILayout.Height(bh));

        inputIndex = GUILayout.TextField(inputIndex, GUILayout.Width(bw), GUILayout.Height(bh));
        // Negative numbers clamp to 0, and empty or non-numeric text sets index to 0 while the
        // text stays as typed.
        if (int.TryParse(inputIndex, out index))
        {
			index = UnityEngine.Mathf.Max(0, index);
        }
        else
        {
            index = 0;
        }

        GUILayout.EndHorizontal();
    }

	IEnumerator Test_ListupItemSellHistoryStart() {
		// パケット送信
        object _packet = CommonApi.ListupItemSellHistoryStart((ItemSellHistoryListResponsePacket response)=>
        {
			string _debugStr = string.Empty;
            _debugStr += string.Format("売却履歴\n");
            // Shows the capacity followed by how many entries came back.
            _debugStr += string.Format("{0}/{1}\n", response.capacity, response.dataS.Length);
            Chat.AddMessage("売却履歴結果", _debugStr, ChatType.ANNOUNCE);
            _debugStr = string.Empty;

            var _index = 0;
			while (_index < response.dataS.Length) {
                _debugStr += string.Format ("givenno:{0},itemno:{1},count:{2},historyIndex:{3},date:{4},earnings:{5}\n"
                    , response.dataS [_index].itemUniqueNo, response.dataS [_index].itemNo, response.dataS [_index].itemCount
                    , response.dataS [_index].sellHistoryData.historyIndex, response.dataS[_index].sellHistoryData.sellDate.ToString("G")
                    , response.dataS[_index].sellHistoryData.sellTotalPrice);

                // Sends a chat message after every tenth entry so that no message holds more than
                // ten lines; 23 entries send messages at 10 and 20, and the last 3 go out after
                // the loop.
                if((_index + 1) % 10 == 0)
                {
                    Chat.AddMessage("売却履歴結果一部", _debugStr, ChatType.ANNOUNCE);
					_debugStr = string.Empty;
                }

                _index++;
			}

            // Sends the leftover lines, which are empty when the count is zero or a multiple of
            // ten.
            if(_debugStr != string.Empty)
            {
                Chat.AddMessage("売却履歴結果一部", _debugStr, ChatType.ANNOUNCE);
            }
        });
		yield return _packet;
    }

	IEnumerator Test_ItemSellHistoryBuybackStart(int index) {
        // These locals are captured by the callback below and are set only when a match is found.
        long unqNo = 0;
        int itemNo = 0;
        bool found = false;

        string _debugStr = string.Empty;

        _debugStr += string.Format("下部分にアイテムがない場合は最新の売却履歴番号から1番後ろを指定してください");
		Chat.AddMessage("売却履歴注意", _debugStr, ChatType.ANNOUNCE);

        // 売却履歴を表示してユニークNoを引っ張る
        // パケット送信
        object _packet = CommonApi.ListupItemSellHistoryStart((ItemSellHistoryListResponsePacket response)=>
        {
            var _index = 0;
            // 売却リストを回してユニークNoを確定
            while(_index < response.dataS.Length)
            {
                // The first entry with a matching historyIndex wins, and any later duplicates are
                // ignored.
                if(response.dataS[_index].sellHistoryData.historyIndex == index)
                {
                    unqNo = response.dataS[_index].itemUniqueNo;
                    itemNo = response.dataS[_index].itemNo;

                    found = true;
                    break;
                }
                _index++;
            }
        });
		yield return _packet;

        // When no entry matches, the coroutine ends without sending a buyback request.
        if(!found)
            yield break;

        // パケット送信
        _packet = CommonApi.ItemSellHistoryBuyback((ItemSellHistoryBuybackResponsePacket response)=>
        {
            string _resultStr = string.Empty;

            // The response result is posted to chat without interpretation.
            _resultStr += string.Format("result:{0}", response.result);

            Chat.AddMessage("売却取り出し結果", _resultStr, ChatType.ANNOUNCE);
        }, index, unqNo, itemNo);
		yield return _packet;
    }
}
