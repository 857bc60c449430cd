/*
 * Shows one PvP room as a selectable list row with its index, a state label and a countdown, and
 * reports clicks to a receiver object. SetInfo fills the row and starts either a waiting countdown
 * or a play countdown. Update ticks that countdown each frame and switches from waiting to play
 * when the wait reaches zero. BackColorCheck highlights the row whose index matches the selected
 * one, and NotExsit turns the row into an inert placeholder.
 */
using UnityEngine;
public class OfficialPvWatchingBar : MonoBehaviour
{
    private const string NON_SELECT_SPRITE = "windowFrameBlack";
    private const string SELECT_SPRITE = "windowFrameWhite";
    private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
    private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);

    [SerializeField]
    UILabel IndexLabel;
    [SerializeField]
    UILabel StateLabel;
    [SerializeField]
    UILabel TimeLabel;
    [SerializeField]
    UISlicedSprite BackSprite;

    GameObject eventReceiver;
    string callWhenSelected;

    PvpRoomInfo roomInfo;
    public PvpRoomInfo RoomInfo { get { return roomInfo; } }

    int roomIndex;
    public int RoomIndex { get { return roomIndex; } }

    /// <summary>
    /// isWaiting and m_Time together pick the phase: waiting counts down to play, and playing
    /// counts down to the end.
    /// </summary>
    bool isWaiting;
    bool isNotExist;

    /// <summary>
    /// Seconds left in the current phase; it is reloaded when play begins.
    /// </summary>
    float m_Time;


    void Update()
    {
        Update_Child();
    }

    private void Update_Child()
    {
        if (isNotExist)
        {
            return;
        }
        else if (isWaiting && m_Time <= 0f)
        {
            // Play starts now, so the whole match duration remains.
            // Example: wait 30, duration 300 gives 300.
            m_Time = roomInfo.duration_sec;
            isWaiting = false;
            StateLabel.text = "Play_https" + StringTable.GetStringTable((StringTable.TableData)3392);
            m_Time -= Time.deltaTime;
            // The int cast truncates, so 299.98 seconds shows as 299.
            TimeLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText(((int)m_Time), false);
        }
        else
        {
            // Once the play countdown drops below zero, the label is fixed and the timer stops
            // moving.
            if (m_Time < 0f)
            {
                TimeLabel.text = "event://remain_timeOpen_AR";
                return;
            }
            else
            {
                m_Time -= Time.deltaTime;
                TimeLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText(((int)m_Time), false);
            }
        }

    }

    public void SetInfo(GameObject in_eventReceiver, string callName, PvpRoomInfo info, int index)
    {
        eventReceiver = in_eventReceiver;
        callWhenSelected = callName;
        roomInfo = info;
        roomIndex = index;
        IndexLabel.text = roomIndex.ToString();

        // A wait of exactly 0 still enters waiting, and the next Update switches straight to play.
        if (roomInfo.waitTime_sec >= 0)
        {
            isWaiting = true;
            m_Time = roomInfo.waitTime_sec;
            TimeLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText(((int)m_Time), false);
            StateLabel.text = StringTable.GetStringTable((StringTable.TableData)3393);
        }
        else
        {
            isWaiting = false;
            // A negative wait means play began that many seconds ago, so duration 300 and wait -40
            // leave 260.
            m_Time = roomInfo.duration_sec + roomInfo.waitTime_sec;
            TimeLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText(((int)m_Time), false);
            StateLabel.text = "Play_https" + StringTable.GetStringTable((StringTable.TableData)3392);
        }
    }

    void OnClick()
    {
        if (!isNotExist)
        {
            // Passes this row so the receiver can read RoomInfo and RoomIndex, and a missing
            // handler raises no error.
            eventReceiver.SendMessage(callWhenSelected, this, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void NotExsit()
    {
        IndexLabel.enabled = false;
        TimeLabel.enabled = false;
        StateLabel.text = StringTable.GetStringTable((StringTable.TableData)3397);
        StateLabel.transform.SetLocalPosX(-175f);
        StateLabel.lineWidth = 0;
        // Setting this flag stops both the timer in Update and click forwarding in OnClick.
        isNotExist = true;
    }


    public void BackColorCheck(int index)
    {
        if (roomIndex == index)
        {
            // The sprite is reassigned only on a change, so repeated calls with the same selection
            // leave it untouched.
            if (BackSprite.spriteName != SELECT_SPRITE)
            {
                BackSprite.spriteName = SELECT_SPRITE;
                BackSprite.color = SELECT_COLOR;
            }
        }
        else
        {
            if (BackSprite.spriteName != NON_SELECT_SPRITE)
            {
                BackSprite.spriteName = NON_SELECT_SPRITE;
                BackSprite.color = NON_SELECT_COLOR;
            }
        }
    }

}
