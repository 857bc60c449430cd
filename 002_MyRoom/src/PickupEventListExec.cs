/*
 * Decides whether to show a list of pickup events to the player and shows it. IsCreateField gates
 * creation by server group and by a comma-separated list of field numbers held in a constant.
 * Create builds a single shared instance. On Start the instance filters the global event list by
 * locale, display period, player level and gacha availability, and sorts it newest event number
 * first. If nothing remains, the object destroys itself; otherwise it may add a clickable icon in
 * MyRoom and opens the window automatically at most once per display period, recording the server
 * time in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PickupEventListExec : MonoBehaviour
{
    public static PickupEventListExec Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Returns false on a WvW server group, with no current field, when the constant is missing or
    /// has no values, or when the current field number appears in the constant's first value. For
    /// example, "3,7" blocks fields 3 and 7, and non-numeric entries are skipped.
    /// </summary>
    public static bool IsCreateField()
    {
        if (ServerInfo.currentServerInfo != null && GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo))
        {
            return false;
        }

        var currentField = SceneManager.currentField;
        if (currentField == null)
        {
            return false;
        }

        ConstElement constEle = GlobalResources.GLOBAL_RESOURCES.constData.Find(PERMIT_CONST_NAME);
        if (constEle != null && constEle.value.Length > 0)
        {
            var splitTypeStr = constEle.value[0].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            int typeValue = 0;
            for (int i = 0; i < splitTypeStr.Length; i++)
            {
                if (int.TryParse(splitTypeStr[i], out typeValue))
                {
                    if (typeValue == currentField.field_no)
                    {
                        return false;
                    }
                }
            }
        }
        else
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reuses the existing instance if there is one. The instance is cleared again in OnDestroy, so
    /// a later call builds a fresh one.
    /// </summary>
    public static PickupEventListExec Create()
    {
        if (instance == null)
        {
            instance = new GameObject().AddComponent<PickupEventListExec>();
            instance.name = OBJECT_NAME;
        }
        return instance;
    }

    private void Start()
    {
        // The level is cached before filtering because IsDispLevel reads playerLv.
        playerLv = PlayerController.inst.playerStatus.level;

        var eventList = GetDispEvent();
        // With no displayable events the component removes itself, and OnDestroy clears the static
        // instance.
        if (eventList == null || eventList.Count <= 0)
        {
            Destroy(gameObject);
            return;
        }

        if (IsCreateIcon())
        {
            eventIcon = PickupEventListIcon.Create();
            // The click handler captures the filtered eventList from this Start call, so the
            // window shows the list as it was when the object started.
            eventIcon.OnCllickFunc.AddListener(() =>
            {
                var window = PickupEventListWindow.Create();
                window.SetEventInfo(eventList);
            });

            UIManager.inst.mainUI.RegistEventIcon(UGUI.EventIconGridType.Sale, eventIcon.gameObject);
        }

        // Automatic display is separate from the icon and can happen outside MyRoom. Saving the
        // time afterwards suppresses it until the next period.
        if (IsElapsedDisplayableTime())
        {
            var window = PickupEventListWindow.Create();
            window.SetEventInfo(eventList);

            SaveDisplayDateTime();
        }
    }

    bool IsCreateIcon()
    {
        var currentField = SceneManager.currentField;
        if (currentField.field_type == FieldType.MyRoom && !SceneManager.inst.isRoomEdit)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true when nothing has been saved. Otherwise it returns true once the server date has
    /// changed, or within the same day when the hour crosses 4. For example, 03:30 then 05:00 gives
    /// true, but 05:00 then 23:00 the same day gives false. A server time at or before the saved
    /// one gives false.
    /// </summary>
    public static bool IsElapsedDisplayableTime()
    {
        var lastTime = PlayerPrefs.GetString(PICKUP_DISPLAY_DATE_KEY, null);

        if (!string.IsNullOrEmpty(lastTime))
        {
            // Reads back the Int64 text written by SaveDisplayDateTime; DateTime.FromBinary also
            // restores the Kind.
            var lastDateTime = DateTime.FromBinary(Convert.ToInt64(lastTime));
            var serverTime = SceneManager.serverTimeManager.SeverTime;

            if (serverTime > lastDateTime)
            {
                var terms = serverTime - lastDateTime;
                if (terms.Days < 1)
                {
                    if (lastDateTime.Hour < 4 && 4 <= serverTime.Hour)
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
                var days = serverTime.Date - lastDateTime.Date;
                if (days.Days >= 1)
                {
                    return true;
                }
            }
            return false;
        }
        return true;
    }

    void SaveDisplayDateTime()
    {
        var serverTime = SceneManager.serverTimeManager.SeverTime;
        // Stored as the ToBinary value in text form because PlayerPrefs has no long or DateTime
        // setter.
        PlayerPrefs.SetString(PICKUP_DISPLAY_DATE_KEY, serverTime.ToBinary().ToString());
    }

    /// <summary>
    /// Returns null for a missing or empty source list. A non-empty source may still yield an empty
    /// filtered list, which Start handles the same way.
    /// </summary>
    List<PickupEventElement> GetDispEvent()
    {
        var eventList = GlobalResources.GLOBAL_RESOURCES.pickupEventData.eventLists;
        if (eventList == null)
        {
            return null;
        }
        else if (0 < eventList.Count)
        {
            return AdjustEventList(eventList);
        }
        return null;
    }

    /// <summary>
    /// Keeps an event only if all four checks pass, in the order locale, period, level, gacha; each
    /// later check runs only while the earlier ones passed. The sort puts higher eventNo first,
    /// e.g. 12, 9, 3.
    /// </summary>
    List<PickupEventElement> AdjustEventList(List<PickupEventElement> eventList)
    {
        bool isDispEvt = false;
        var dispEvtList = new List<PickupEventElement>();

        var eventLang = CommonUtilBase.GetTerminalLocale();
        var locCode = CommonUtilBase.GetLocaleCode(eventLang);

        for (int i = 0; i < eventList.Count; i++)
        {
            isDispEvt = true;
            if (eventList[i].locale != locCode)
            {
                isDispEvt = false;
            }
            if (isDispEvt && !IsEventTerm(eventList[i]))
            {
                isDispEvt = false;
            }
            if (isDispEvt && !IsDispLevel(eventList[i]))
            {
                isDispEvt = false;
            }
            if (isDispEvt && !IsDispGacha(eventList[i]))
            {
                isDispEvt = false;
            }
            if (isDispEvt)
            {
                dispEvtList.Add(eventList[i]);
            }
        }
        dispEvtList.Sort((a, b) =>
        {
            return b.eventNo - a.eventNo;
        });

        return dispEvtList;
    }

    /// <summary>
    /// Falls back to startDate/endDate when the display dates are empty, writing them back into the
    /// element. Both ends are inclusive, and an unparsable date excludes the event.
    /// </summary>
    bool IsEventTerm(PickupEventElement eventItem)
    {
        var serverTime = SceneManager.serverTimeManager.SeverTime;

        DateTime startDate;
        DateTime endDate;

        bool isStartTerm = false;
        bool isEndTerm = false;

        if (string.IsNullOrEmpty(eventItem.dispStartDate))
        {
            eventItem.dispStartDate = eventItem.startDate;
        }
        if (string.IsNullOrEmpty(eventItem.dispEndDate))
        {
            eventItem.dispEndDate = eventItem.endDate;
        }

        if (DateTime.TryParse(eventItem.dispStartDate, out startDate))
        {
            isStartTerm = startDate <= serverTime;
        }
        else
        {
            return false;
        }

        if (DateTime.TryParse(eventItem.dispEndDate, out endDate))
        {
            isEndTerm = endDate >= serverTime;
        }
        else
        {
            return false;
        }
        return isStartTerm && isEndTerm;
    }

    /// <summary>
    /// A bound of 0 means no limit, while a negative bound leaves its flag false so the event is
    /// never shown. For example, min 10 and max 0 shows the event to level 10 and above.
    /// </summary>
    bool IsDispLevel(PickupEventElement eventItem)
    {
        bool isMinLv = false;
        bool isMaxLv = false;

        if (0 < eventItem.dispMinLv)
        {
            if (eventItem.dispMinLv <= playerLv)
            {
                isMinLv = true;
            }
        }
        else if (eventItem.dispMinLv == 0)
        {
            isMinLv = true;
        }

        if (0 < eventItem.dispMaxLv)
        {
            if(playerLv <= eventItem.dispMaxLv)
            {
                isMaxLv = true;
            }
        }
        else if (eventItem.dispMaxLv == 0)
        {
            isMaxLv = true;
        }

        return isMinLv && isMaxLv;
    }

    /// <summary>
    /// Events without a gacha id always pass. Otherwise the gacha must be in the sale manager's
    /// list, and a null list hides the event.
    /// </summary>
    bool IsDispGacha(PickupEventElement eventItem)
    {
        if (eventItem.gachaId <= 0)
        {
            return true;
        }

        if(SceneManager.noticeSaleExec.manager.allGachaInfoList == null)
        {
            return false;
        }
        return SceneManager.noticeSaleExec.manager.allGachaInfoList.Exists(gacha => gacha.gacha_id == eventItem.gachaId);
    }

    public bool IsCraetedIcon()
    {
        // Uses UnityEngine.Object's implicit bool conversion, so a destroyed icon reports false.
        return eventIcon;
    }

    public void SetIconVisible(bool isVisible)
    {
        if (eventIcon)
        {
            eventIcon.gameObject.SetActive(isVisible);
        }
    }

    private void OnDestroy()
    {
        // Clearing the static lets Create make a new instance. The icon is a separate GameObject,
        // so it is destroyed here along with its owner.
        instance = null;

        if (eventIcon)
        {
            Destroy(eventIcon.gameObject);
        }
    }

    private static readonly string OBJECT_NAME = Module.gxo<string>(236086516u);
    private static PickupEventListExec instance;
    private static readonly string PERMIT_CONST_NAME = Module.gxl<string>(1582016217u);
    private PickupEventListIcon eventIcon;
    private static readonly string PICKUP_DISPLAY_DATE_KEY = Module.gxo<string>(3128059624u);
    private short playerLv;
}
