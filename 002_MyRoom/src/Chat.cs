/*
 * Records chat messages and labels the chat-history tabs. AddSystemMessage and AddMessage clean
 * the text, show announcements in the inform window, reclassify some GM senders, and then store
 * every message in GameSystem.inst.chatDatas. SetLabelButtonList and SetlabelButton share a static
 * name-to-type dictionary that is built on first use. OpenDetail applies a chain of guards, hides
 * the main UI and opens a chat-log window whose close callback restores it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Chat
{
    // システム通知
    static public readonly string SystemName = Module.gxn<string>(1232303373u);

    private static Dictionary<string, int> chatTypeList;

    public static void AddSystemMessage(string message)
    {
        // Forwards with the fixed system sender name and the SYSTEM type, so the GM and announce
        // branches in AddMessage never apply here.
        Chat.AddMessage(Chat.SystemName, message, ChatType.SYSTEM);
    }
    public static void AddMessage(string in_name, string in_message, ChatType in_chatType, int in_charaNo = 0, bool in_isGm = false, int in_targetCharaNo = 0)
    {
        // When GameSystem.inst does not evaluate true, the message is dropped without error.
        if (GameSystem.inst)
        {
            // The text is cleaned first, so the inform window and the stored chat data both get
            // the same text.
            in_message = CommonUtilBase.ReplaceInvalidChars(in_message);

            if (in_chatType == ChatType.ANNOUNCE)
            {
                // Announcements are shown in the window and then also stored below, because the
                // branch does not return.
                UGUI.InformTextWindow.ShowText(string.Format(Module.gxl<string>(3542431905u), in_name, in_message), false, Color.yellow);
            }
            else if (in_isGm)
            {
                // Only GM senders whose name starts with one of the two prefixes become
                // GAME_MASTER. Other GM messages keep the type they were sent with.
                if (in_name.StartsWith(Module.gxl<string>(123878362u)) || in_name.StartsWith(Module.gxo<string>(1582406089u)))
                {
                    in_chatType = ChatType.GAME_MASTER;
                }
            }

            GameSystem.inst.chatDatas.AddTextMessage(in_name, in_message, in_chatType, in_charaNo, in_isGm, in_targetCharaNo);
        }
    }

    // チャット履歴でのラベル登録
    public static void SetLabelButtonList(UILabel[] labels)
    {
        // A null array is ignored.
        if (labels != null)
        {
            for (int i = 0; i < labels.Length; i++)
            {
                SetlabelButton(labels[i]);
            }
        }
    }
    // ラベル設定
    public static void SetlabelButton(UILabel labelCom)
    {
        // The lookup key is the name of the label's parent object, not of the label itself.
        string name = labelCom.transform.parent.name;
        
        if (name != null)
        {
            // The dictionary is static and filled once with nine entries. Its keys must be
            // distinct, because Dictionary.Add throws on a duplicate key.
            if(chatTypeList == null)
            {
                chatTypeList = new Dictionary<string, int>(9);

                // 固定のところ
                chatTypeList.Add(Module.gxl<string>(4101005652u), (int)ChatType.SHOUT);
                chatTypeList.Add(Module.gxp<string>(341246150u), (int)ChatType.WHIS);
                chatTypeList.Add(Module.gxl<string>(2323781387u), (int)ChatType.PARTY);
                chatTypeList.Add(Module.gxp<string>(468084949u), (int)ChatType.GUILD);
                chatTypeList.Add(Module.gxp<string>(1221595513u), (int)ChatType.WVWTEAMAll);
                chatTypeList.Add(Module.gxm<string>(3374383254u), (int)ChatType.ALLIANCE);
                chatTypeList.Add(Module.gxm<string>(2421754522u), (int)ChatType.GAME_MASTER);
                chatTypeList.Add(Module.gxm<string>(2189693028u), (int)ChatType.ANNOUNCE);
                chatTypeList.Add(Module.gxp<string>(539963882u), (int)ChatType.SYSTEM);
            }


            int type;
            // Parent names that are not in the table leave the label text unchanged.
            if (chatTypeList.TryGetValue(name, out type))
            {
                switch (type)
                {
                   case (int)ChatType.SHOUT:
                        labelCom.text = StringTable.GetStringTable(StringTable.TableData.TABLE_CHATMENU_GLOBALCHT);
                       break;
                    case (int)ChatType.WHIS:
                        labelCom.text = StringTable.GetStringTable(StringTable.TableData.TABLE_CHATMENU_PRIVCHT);
                        break;
                    case (int)ChatType.PARTY:
                        labelCom.text = StringTable.GetStringTable(StringTable.TableData.TABLE_CHATMENU_PARTYCHT);
                        break;
                    case (int)ChatType.GUILD:
                        labelCom.text = StringTable.GetStringTable(StringTable.TableData.TABLE_CHATMENU_GUILDCHT);
                        break;
                    case (int)ChatType.WVWTEAMAll:
                        labelCom.text = StringTable.GetStringTable(StringTable.TableData.TABLE_CHATMENU_BATTLECHT);
                        break;
                    case (int)ChatType.ALLIANCE:
                        labelCom.text = StringTable.GetStringTable(StringTable.TableData.TABLE_CHATMENU_GROUPCHAT);
                        break;
                    case (int)ChatType.GAME_MASTER:
                        labelCom.text = StringTable.GetStringTable(StringTable.TableData.TABLE_CHATMENU_GMCHAT);
                        break;
                    // The ANNOUNCE tab uses the SYSTEM string, while the SYSTEM tab below uses the
                    // INFO string.
                    case (int)ChatType.ANNOUNCE:
                        labelCom.text = StringTable.GetStringTable(StringTable.TableData.TABLE_CHATMENU_SYSTEM);
                        break;
                    case (int)ChatType.SYSTEM:
                        labelCom.text = StringTable.GetStringTable(StringTable.TableData.TABLE_CHATMENU_INFOCHT);
                        break;
                }
            }
        }
    }
    public static void OpenDetail(ChatElement data)
    {
        // The guards stop the window for a dead player, when log clicks are turned off, for
        // messages with no sender id (0), for the player's own messages and for GM messages.
        if (PlayerController.inst.IsDead)
            return;

        if (!GameSystem.inst.mainUISetting.isLogClickEnable)
            return;

        if (data.character_id == 0)
            return;

        if (data.character_id == PlayerController.inst.fieldPlayer.playerNo)
            return;

        if (data.is_gm)
            return;

        // The main UI is hidden while the chat-log window is open. The close callback passed to
        // Init turns it back on.
        UIManager.MainUIVisible = false;

        var chatlog = CommonApiBase.CreateUi(Module.gxn<string>(3760077192u), Module.gxn<string>(410296296u));
        var w = chatlog.GetComponent<ChatLogMenuWindow>();
        w.Init(data.character_id, data.name, data.message, () =>
        {
            UIManager.MainUIVisible = true;
            // The loop keeps assigning false until the property reads false.
            while (SceneManager.invalidGamePlay)
                SceneManager.invalidGamePlay = false;
        });
    }
}
