/*
 * Drives guild UI windows and a small amount of guild state for the local player. Awake registers
 * the singleton and reads the member cap from constant data, and each Create method instantiates a
 * prefab under a UI root and caches or returns its component. A per-player PlayerPrefs flag marks
 * a pending join application. guildApplyCheck checks that flag against the server, shows the
 * outcome once and then clears it. getGuildPermmision loads the player's guild and stores the
 * scout permission in a static flag, while the Task coroutines open OK or Yes/No windows and wait
 * until the window object is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildManager : MonoBehaviour
{
    /// <summary>
    /// Only a prefix: the player number is appended to it, so each player on the device has a
    /// separate flag, e.g. player 12 reads and writes "GUILD_APPLY_FLAG12".
    /// </summary>
    private static readonly String GUILD_APPLY_FLAG_KEY = "GUILD_APPLY_FLAG";

    //ギルド概要メニュー
    public GuildNpcMenu guildNpcMenu;
    //ギルドメニュー
    public GuildMenuExec guildMenu;
    //ギルド掲示板
    public GuildBoardMenu guildBoardMenu;

    /// <summary>
    /// Static and shared by all instances; it keeps 10 unless Awake finds the constant entry and
    /// overwrites it.
    /// </summary>
    public static int DefaultMemberMax = 10;
    public enum Result : int
    {
        Close = 0,  //閉じる
        Update = 1,
        Back = 2,   //戻る
    }

    //ギルドスカウトの権限フラグ
    public static bool permmisionFlag = false;

	/// <summary>
	/// Set in Awake, so it stays null until an instance has awakened; a later instance replaces the
	/// earlier reference.
	/// </summary>
	public static GuildManager m_inst = null;

	void Awake()
	{
		m_inst = this;

        //プレイヤーリストの表示上限値をConstから設定する
        ConstElement e = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUILD_DEFAULT_MAX_MEMBER_CONST_NAME);
        if( e != null )
        {
            // Only the first value of the entry is used, and int.Parse throws if that text is not
            // an integer.
            DefaultMemberMax = int.Parse(e.value[0]);
        }
    }

    public GameObject GuildNpcMenuCreate()
    {
        // Each call creates a new window and replaces the cached reference, so an earlier window
        // is no longer tracked here.
        GameObject window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "GuildNpcMenu");

        guildNpcMenu = window.GetComponent<GuildNpcMenu>();

        return guildNpcMenu.gameObject;
    }

    public GameObject GuildMenuCreate()
    {
        GameObject window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Guild");

        guildMenu = window.GetComponent<GuildMenuExec>();

        return guildMenu.gameObject;
    }

    public GameObject GuildBoardMenuCreate()
    {
        GameObject window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "GuildBoard");

        guildBoardMenu = window.GetComponent<GuildBoardMenu>();

        return guildBoardMenu.gameObject;
    }

    //ギルド参加申請状態取得
    public static void SaveGuildApplyFlag(Int32 value)
    {
        // Needs PlayerController.inst.fieldPlayer to be set, because the key depends on its player
        // number.
        PlayerPrefs.SetInt(GUILD_APPLY_FLAG_KEY + PlayerController.inst.fieldPlayer.playerNo, value);
    }
    public static Int32 LoadGuildApplyFlag()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so a player with no saved flag counts as
        // having no pending application.
        return PlayerPrefs.GetInt(GUILD_APPLY_FLAG_KEY + PlayerController.inst.fieldPlayer.playerNo);
    }

    //他プレイヤーのOPC(OtherPlayerController)にあるギルド加入時のギルドネームアップデート
    //もしすでにプレイヤーにOPCが存在しなかったら何もしない
    //in  join_player_name  加入したプレイヤーのプレイヤ名
    //out なし
    public void JoinMemberGuildNameUpdate( string join_player_name )
    {
        FieldPlayerController opc = OPCManager.inst.GetOPCByPlayerName( join_player_name );
        if( opc == null )
        {
            return;
        }

        opc.GuildInfoUpdate();
    }

    public void GuildApplyOkTask(string guildName)
    {
        // Clearing the flag means a later guildApplyCheck will not query this application again.
        SaveGuildApplyFlag(0);
        PlayerController.inst.guildName = guildName;
        PlayerController.inst.LifeBarUpdate(true, true);
    }

    public Coroutine GuildApplyCheck()
    {
        return this.StartCoroutine(this.guildApplyCheck());
    }

    IEnumerator guildApplyCheck()
    {
        Int32 status = LoadGuildApplyFlag();

        // Only a positive flag triggers the server queries; 0, the value every clearing call
        // writes, skips straight to the end.
        if (status > 0)
        {
            bool enable = false;
            Int32 guildNo = 0;
            bool? result = null;
            // The callback copies its values into locals that the rest of the coroutine reads
            // after the yield. result stays null if the callback does not supply a value.
            yield return CommonApi.GetGuildApplicationStart((_enable, _no, _result) =>
            {
                enable = _enable;
                guildNo = _no;
                result = _result;
            });

            // The outcome is reported only when enable is false and result holds a value; in any
            // other case the flag is left set and the check repeats on a later call.
            if (!enable && result != null)
            {
                // Started with an empty callback and not yielded on, so the coroutine moves on
                // without waiting for it to finish.
                CommonApi.CancelGuildApplicationStart((res) => { });

                // If the info callback never runs, the message is formatted with an empty guild
                // name.
                string guildName = string.Empty;
                yield return CommonApi.GetGuildInfoStart((info, member) =>
                {
                    guildName = info.name;
                }, guildNo, false);

                GameObject window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "OkWindow");
                OkWindowExec okWin = window.GetComponent<OkWindowExec>();

                // Both branches fill the same window with different title and body strings, and
                // only the true branch refreshes the player's guild info.
                if (result == true)
                {
                    okWin.SetLabel(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_UI_GUILD_615),
                            string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_UI_GUILD_616), guildName));

                    PlayerController.inst.GuildInfoUpdate();
                }
                else
                {
                    okWin.SetLabel(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_UI_GUILD_617),
                            string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_UI_GUILD_618), guildName));
                }

                // Clearing the flag after the window is shown makes sure the outcome is displayed
                // only once.
                SaveGuildApplyFlag(0);
            }
        }

        yield break;
    }

    public Coroutine GetGuildPermmision()
    {
        return this.StartCoroutine(this.getGuildPermmision());
    }

    public IEnumerator getGuildPermmision()
    {
        // Nullable, so a fetch whose callback never runs can be told apart and the coroutine can
        // stop early.
        GuildInfo? guildInfo = null;
        GuildMemberInfo[] memberInfoArray = null;
        yield return CommonApi.GetGuildInfoStart((info, memberInfo) =>
        {
            guildInfo = info;
            memberInfoArray = memberInfo;
        }, 0, false);
        if (guildInfo == null)
        {
            yield break;
        }

        // A negative guild_no skips the permission query and leaves permmisionFlag at its previous
        // value.
        if (guildInfo.Value.guild_no >= 0)
        {
            PlayerController.inst.guildName = guildInfo.Value.name;

            Int32 player_no = PlayerController.inst.fieldPlayer.playerNo;
            var obj = CommonApi.GetGuildPermmisionStart((g_no,scout,garage) =>
            {
                // Only the scout flag is kept; the guild number and garage values from the
                // callback are ignored.
                permmisionFlag = scout;
            }, player_no);
            yield return obj;
        }
        yield break;
    }

    public Coroutine createOkWindowTask(string title, string text)
    {
        return this.StartCoroutine(GuildManager.CreateOkWindowTask(title, text));
    }

    public static IEnumerator CreateOkWindowTask(string title, string text)
    {
        // Unity's overloaded bool test on the GameObject becomes false once the window is
        // destroyed, so the loop yields one frame at a time until the window closes.
        GameObject okCont = GuildManager.CreateOkWindow(title, text);
        while(okCont) yield return null;
        yield break;
    }
    public static IEnumerator CreateOkWindowTask(string title, string text, Vector3 pos)
    {
        GameObject okCont = GuildManager.CreateOkWindow(title, text);
        // Sets the position relative to the window's parent after creation, which overrides the
        // prefab's placement.
        okCont.transform.localPosition = pos;
        while(okCont) yield return null;
        yield break;
    }

    public static GameObject CreateOkWindow(string title, string text)
    {
        GameObject window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "OkWindow");
        OkWindowExec okWin = window.GetComponent<OkWindowExec>();
        okWin.SetLabel(title, text);
        return okWin.gameObject;
    }

    public static GameObject CreateOkWindow(string title, string text, UIWidget.Pivot pivot, Vector3 messagePos)
    {
        // Uses the "OkWindowMsg" prefab, which takes a pivot and message position, rather than the
        // plain "OkWindow".
        GameObject window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "OkWindowMsg");
        OkWindowExec okWin = window.GetComponent<OkWindowExec>();
        okWin.SetLabel(title, text, pivot, messagePos);
        return okWin.gameObject;
    }

    public static IEnumerator CreateOkWindow2Task(string title, string text1, string text2)
    {
        // Waits like CreateOkWindowTask, but for the two-text window.
        GameObject okCont = GuildManager.CreateOkWindow2(title, text1, text2);
        while(okCont) yield return null;
        yield break;
    }

    public static GameObject CreateOkWindow2(string title, string text1, string text2)
    {
        GameObject window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "OkWindow2");
        OkWindowExec2 okWin = window.GetComponent<OkWindowExec2>();
        okWin.SetLabel(title, text1, text2);
        return okWin.gameObject;
    }


    public static IEnumerator CreateYesNoWindowTask(Action<Boolean> flag, string title, string text)
    {
        GameObject yes_noCont = CreateYesNoWindow(flag, title, text);
        // Waits until the window is destroyed; the caller gets the answer through the flag
        // callback, not through this coroutine.
        while( yes_noCont )
            yield return null;
    }

    public static IEnumerator CreateYesNoWindowTask(Action<Boolean> flag, string title, string text,String parentPath)
    {
        GameObject yes_noCont = GuildManager.CreateYesNoWindow(flag, title, text, parentPath);
        while (yes_noCont)
            yield return null;
    }

    public static IEnumerator CreateJoinApplyWindowTask(Action<sbyte> res, string title, string text)
    {
        GameObject yes_noCont = CreateJoinApplyWindow(res, title, text);
        while (yes_noCont)
            yield return null;
    }

    public static GameObject CreateYesNoWindow(Action<Boolean> flag, string title, string text)
    {
        GameObject window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "YesNo");
        YesNoExec yes_no = window.GetComponent<YesNoExec>();
        // The caller's callback is passed to the window component, and the window receives the
        // Boolean choice through it.
        yes_no.yes_noFlag = flag;
        yes_no.SetLabel(title, text);

        return yes_no.gameObject;
    }

    //Yes,No以外の表示も設定できる
    public static GameObject CreateYesNoWindow(Action<Boolean> flag, string title, string text, string yesLabel, string noLabel)
    {
        // Same prefab as the basic overload; only the button captions differ.
        GameObject window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "YesNo");
        YesNoExec yes_no = window.GetComponent<YesNoExec>();
        yes_no.yes_noFlag = flag;
        yes_no.SetLabel(title, text, yesLabel, noLabel);

        return yes_no.gameObject;
    }


    public static GameObject CreateYesNoWindow(Action<Boolean> flag, string title, string text, string yesLabel, string noLabel, UIWidget.Pivot pivot)
    {
        GameObject window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "YesNo");
        YesNoExec yes_no = window.GetComponent<YesNoExec>();
        yes_no.yes_noFlag = flag;
        yes_no.SetLabel(title, text, yesLabel, noLabel, pivot);

        return yes_no.gameObject;
    }

    public static GameObject CreateYesNoWindow(Action<Boolean> flag, string title, string text, string yesLabel, string noLabel, UIWidget.Pivot pivot, Vector3 messagePos)
    {
        // The overload with a message position switches to the "YesNoMsg" prefab.
        GameObject window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "YesNoMsg");
        YesNoExec yes_no = window.GetComponent<YesNoExec>();
        yes_no.yes_noFlag = flag;
        yes_no.SetLabel(title, text, yesLabel, noLabel, pivot, messagePos);

        return yes_no.gameObject;
    }

    public static GameObject CreateYesNoWindow(Action<Boolean> flag, string title, string text, String parentPath)
    {
        // Creates the window under parentPath instead of the shared UI root, using the "YesNoMsg"
        // prefab.
        GameObject window = CommonApiBase.CreateUi(parentPath, "YesNoMsg");
        YesNoExec yes_no = window.GetComponent<YesNoExec>();
        yes_no.yes_noFlag = flag;
        yes_no.SetLabel(title, text);

        return yes_no.gameObject;
    }

    public static GameObject CreateJoinApplyWindow(Action<sbyte> res, string title, string text)
    {
        // Builds a three-button window whose sbyte result goes to res. The buttons are labelled
        // with the common yes and no strings plus a guild-specific third label.
        var window = YesNoWindowWithButton.CreateWithButton2(res);
        window.SetMsgLabel(title, text);
        window.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_COMMON_YES),
            StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_COMMON_NO),
            StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_UI_GUILD_619));
        return window.gameObject;
    }
}
