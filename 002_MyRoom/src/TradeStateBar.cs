/*
 * Shows one row of a trade-state list. SetInfo fills the labels from the player number, name and
 * receive state, and stores the event receiver, callback name and row index. A click sends that
 * callback through SendMessage with this bar as its argument, and the receiver can then read the
 * row's data through GetState. BackColorCheck switches the background between the selected and
 * unselected looks by comparing the stored index with the selected one.
 */
using UnityEngine;

public class TradeStateBar : MonoBehaviour
{
    [SerializeField] private UILabel PlayerNoLabel;

    [SerializeField] private UILabel NameLabel;

    [SerializeField] private UILabel StateLabel;

    [SerializeField] private UISlicedSprite Background;

    private readonly string NON_SELECT_SPRITE = Module.gxm<string>(1897810331u);

    private readonly string SELECT_SPRITE = Module.gxm<string>(343685140u);

    /// <summary>
    /// Opaque white, used for rows that are not selected.
    /// </summary>
    private readonly Color32 NON_SELECT_COLOR = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);

    /// <summary>
    /// Green at partial alpha (80 of 255), used for the selected row.
    /// </summary>
    private readonly Color32 SELECT_COLOR = new Color32(84, byte.MaxValue, 0, 80);

    private GameObject eventReceiver;

    private string callWhenSelected;

    private TradeReceiveStateWindow.ReceiveState state;

    private int index;

    private int m_playerNo;

    /// <summary>
    /// Passes the stored state, row index, displayed name and player number to the caller's
    /// delegate instead of returning them.
    /// </summary>
    public void GetState(System.Action<TradeReceiveStateWindow.ReceiveState, int, string, int> dst)
    {
        dst(state, index, NameLabel.text, m_playerNo);
    }

    public void SetInfo(GameObject in_eventReceiver, string callName, TradeReceiveStateWindow.ReceiveState in_state,
        string name, int playerNo, int in_index)
    {
        eventReceiver = in_eventReceiver;
        callWhenSelected = callName;
        state = in_state;
        NameLabel.text = name;
        PlayerNoLabel.text =
            string.Format(Module.gxm<string>(3231726970u),
                StringTable.GetStringTable(StringTable.TableData.TRADE_PLAYER_NO), playerNo);
        m_playerNo = playerNo;
        index = in_index;
        // Any state other than the five listed leaves StateLabel with whatever text it already
        // had.
        switch (state)
        {
            case TradeReceiveStateWindow.ReceiveState.Step1:
            case TradeReceiveStateWindow.ReceiveState.Step2:
            case TradeReceiveStateWindow.ReceiveState.Step3:
                // The step number shown is the state's integer value plus one, so a value of 2 is
                // formatted as 3.
                StateLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TRADE_STATE_STEP),
                    (int) state + 1);
                break;
            case TradeReceiveStateWindow.ReceiveState.Complete:
                StateLabel.text = StringTable.GetStringTable(StringTable.TableData.TRADE_STATE_COMPLETE);
                break;
            case TradeReceiveStateWindow.ReceiveState.Interruption:
                StateLabel.text = StringTable.GetStringTable(StringTable.TableData.TRADE_STATE_INTERRUPTION);
                break;
        }
    }

    private void OnClick()
    {
        // SetInfo must run before any click, because eventReceiver is used here.
        // DontRequireReceiver means no error is raised when the receiver has no method with that
        // name.
        eventReceiver.SendMessage(callWhenSelected, this, SendMessageOptions.DontRequireReceiver);
    }

    public void BackColorCheck(int select_index)
    {
        if (index != select_index)
        {
            // The sprite name stands for the current look, so sprite and colour are written
            // together and only when the look changes.
            if (Background.spriteName != NON_SELECT_SPRITE)
            {
                Background.spriteName = NON_SELECT_SPRITE;
                Background.color = NON_SELECT_COLOR;
            }

            return;
        }

        if (Background.spriteName != SELECT_SPRITE)
        {
            Background.spriteName = SELECT_SPRITE;
            Background.color = SELECT_COLOR;
        }
    }
}
