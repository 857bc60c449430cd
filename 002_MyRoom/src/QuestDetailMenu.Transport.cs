/*
 * Coroutines on the quest detail panel that contact the server and move the player into quest
 * instances. WorldBossQuestInfo loads the world boss room list and puts one line per room in front
 * of the detail text. TransferStart and TransportStart create or reserve an instance, then either
 * hide the panel and quest list or show a failure path. AllworldTransportStart finds the room for
 * the current quest and hands off to the guerrilla matching wait, to TransportStart, or to a new
 * world boss map. Each must run as a coroutine, because results are read from locals that the
 * callbacks set during the yielded call.
 */
using System.Collections;
using UnityEngine;

public partial class QuestDetailMenu : UiPanelControl
{
    public IEnumerator WorldBossQuestInfo()
    {
        PvpRoomInfo[] _roomInfoS = null;
        yield return CommonApi.WorldBossQuestListRoomStart(delegate (long _reserve_map_uid, PvpRoomInfo[] _infoS)
        {
            _roomInfoS = _infoS;
        }, 0);
        // The label is filled with the normal detail text first so the room block can be put in
        // front of it. For example, two rooms give roundString, two roomString lines, senteString,
        // then the old detail text.
        m_questDetailLabel.text = QuestUtil.ConvertQuestDetailString(m_questElement, m_category, m_acceptQuestInfo, Bag, EqInfo, m_roomInfo, campaignElement);
        string detailString = Pvp.roundString;
        foreach (PvpRoomInfo info in _roomInfoS)
        {
            detailString += string.Format(Pvp.roomString, info.room_uid, info.mission_no, info.current_join, info.maximum_join);
        }
        detailString += Pvp.senteString;
        m_questDetailLabel.text = detailString + m_questDetailLabel.text;
    }

    public IEnumerator TransferStart()
    {
        bool success = false;
        yield return QuestUtil.MakeInstanceMap((_result) =>
        {
            // success stays false unless the callback reports GAMEAPIRESULT_OK, so a missing
            // callback counts as failure.
            success = _result == ServerApiResult.GAMEAPIRESULT_OK;
        }, m_questElement);

        if(success)
        {
            WindowOFF();
            QuestListMenu.instance.WindowOFF();
        }
        else
        {
            WindowON();
            QuestListMenu.instance.WindowON();
        }
    }

    public IEnumerator TransportStart()
    {
        // The panel is hidden before the request. On failure it is not reopened: the dialog's OK
        // action removes all quest menus instead.
        WindowOFF();
        bool success = false;

        yield return CommonApi.PvpReserveStart((serverAPiResult) =>
        {
            success = serverAPiResult == ServerApiResult.GAMEAPIRESULT_OK;
        }, m_roomInfo.Value.room_uid);

        if (success)
        {
            // m_roomInfo is nullable and .Value is read here and above, so a room must be stored
            // before this coroutine starts.
            yield return QuestUtil.EnterInstanceMap(m_roomInfo.Value.room_uid);
            QuestUtil.ForceAllDeleteQuestMenu();//クエストに行けるのでメニューは消す
        }
        else
        {
            string title = StringTable.GetStringTable(StringTable.TableData.PVP_RESERVE_FAILED_TITLE);
            string message = StringTable.GetStringTable(StringTable.TableData.PVP_RESERVE_FAILED_MESSAGE);

            OpenOkDialog(title, message, () =>
            {
                QuestUtil.ForceAllDeleteQuestMenu();
            });
        }
    }

    public IEnumerator AllworldTransportStart()
    {
        // メイン受注後だと前の画面に戻されてしまうので、メイン受注前に行くのと同じようなフローにする
        WindowOFF();

        PvpRoomInfo[] _roomInfoS = null;

        yield return CommonApi.WorldBossQuestListRoomStart(delegate (long _reserve_map_uid, PvpRoomInfo[] _infoS)
        {
            _roomInfoS = _infoS;
        }, 0);

        // Only the first room whose mission_no equals the quest id is used, because every path
        // inside the match ends with break. If no room matches, nothing reopens the panel hidden
        // above.
        for (int i = 0; i < _roomInfoS.Length; i++)
        {
            var roomInfo = _roomInfoS[i];
            if (roomInfo.mission_no == m_questElement.quest_id)
            {
                m_roomInfo = roomInfo;

                if (m_questElement.isGuerrillaRaidLimitQuest)
                {
                    // Guerrilla raid quests skip map creation and wait for matching in a separate
                    // coroutine, so this loop ends at once.
                    StartCoroutine(MatchingWaitGraidBossMap());
                    QuestListMenu.instance.WindowOFF();
                    break;
                }

                bool success = false;
                // result keeps Success unless the callback overwrites it.
                MapApiResult result = MapApiResult.Success;
                yield return QuestUtil.MakeInstanceWorldBossMap((_result, _map) =>
                {
                    success = _result == ServerApiResult.GAMEAPIRESULT_OK;
                    result = _map;
                }, m_questElement);

                if (success)
                {
                    // A room that still has free places is joined through TransportStart
                    // instead of entering a new map, and the stored room is cleared afterwards.
                    if (m_roomInfo.HasValue && roomInfo.current_join < roomInfo.maximum_join)
                    {
                        yield return TransportStart();
                        m_roomInfo = null;
                    }
                    else
                    {
                        yield return QuestUtil.EnterInstanceWorldBossMap();
                        QuestUtil.ForceAllDeleteQuestMenu();
                    }
                }
                else
                {
                    // A closed room also stops a running auto guide, wrapped in the connect
                    // dialog. Either failure reopens the panel and quest list.
                    if (result == MapApiResult.ROOM_IS_CLOSED)
                    {
                        CommonUtilBase.CreateConnectDialog();
                        if (PlayerController.inst.autoGuideController.IsRunning)
                        {
                            PlayerController.inst.autoGuideController.StopNodeForced();
                        }
                        CommonUtilBase.DeleteConnectDialog();
                    }
                    WindowON();
                    QuestListMenu.instance.WindowON();
                }
                break;
            }
        }
    }

    public IEnumerator MatchingWaitGraidBossMap()
    { 
        var match = OpenQuestGraidLimitMapMatchDialog();
        bool success = false;
        // Polls once per frame while the dialog object exists. A destroyed Unity object tests
        // false, so destroying it on MatchSuccess ends the loop. If the dialog closes any other
        // way, success stays false and the menus reopen.
        while (match)
        {
            if (match.MatchSuccess)
            {
                success = true;
                Destroy(match.gameObject);
            }
            yield return null;
        }

        if (success)
        {
            yield return QuestUtil.EnterInstanceWorldBossMap();
            QuestUtil.ForceAllDeleteQuestMenu();
        }
        else
        {
            WindowON();
            QuestListMenu.instance.WindowON();
        }
    }
}
