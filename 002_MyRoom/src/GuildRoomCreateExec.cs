/*
 * Shows a guild-room creation panel that fetches the player's guild info and checks it against a
 * rank threshold, a guild-point threshold and a leader or sub-leader requirement. If any check
 * fails, the create button is disabled. Create instantiates the panel and stores the result
 * callback. Awake fills the fixed labels, hides every label and starts Initialize, which shows
 * them again only after the guild request returns and the fetched values are written. Clicks go
 * through OnChildClick to OnClickTask, which either runs the creation request or reports Back, and
 * the back key also reports Back. Each exit reports a result through the callback before the panel
 * object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildRoomCreateExec : UiPanelControl
{
    [SerializeField] private GameObject m_createButton;
    [SerializeField] private UISlicedSprite m_createButtonBack;
    [SerializeField] private GameObject m_BackButton;

    [SerializeField] private UILabel[] m_wordingLabels;
    /// <summary>
    /// Indices into m_wordingLabels, so the inspector array must hold its labels in this order.
    /// </summary>
    private enum LABEL_NAME
    {
        WINDOW_TITLE,
        EXPLANATION_1_,
        EXPLANATION_2_,
        EXPLANATION_3_,
        CONDITIONS_1_,
        CONDITIONS_2_,
        CONDITIONS_3_,
        CONDITIONS_CONTENT_1_,
        CONDITIONS_CONTENT_2_,
        CONDITIONS_CONTENT_3_,
        CREATE,
        CANCEL,

        MAX
    }

    private string m_guildName = string.Empty;

    private readonly Color32 OFF_BUTTON_COLOR = new Color32(141, 141, 141, 255);
    /// <summary>
    /// Colour tag put in front of a label's text to grey out a value that fails its threshold.
    /// </summary>
    private readonly string OFF_LABEL_COLOR = "[8d8d8d]";


    /// <summary>
    /// Set by Create and called directly on every exit path, so the panel must be built through
    /// Create.
    /// </summary>
    private System.Action<GuildManager.Result> m_result = null;

    public static GuildRoomCreateExec Create(System.Action<GuildManager.Result> result)
    {
        GuildRoomCreateExec guildRoomCreateUi = CommonApiBase.CreateUi("GuildRoom/GuildCreate_Panel", "GuildCreate_Panel_UI").GetComponent<GuildRoomCreateExec>();
        guildRoomCreateUi.transform.localPosition = Vector3.zero;
        guildRoomCreateUi.transform.AddLocalPosZ(-3f);
        guildRoomCreateUi.m_result = result;
        return guildRoomCreateUi;
    }

    protected override void Awake()
    {
        base.Awake();

        // EXPLANATION_2_ and the condition contents are skipped here because they need configured
        // thresholds or fetched guild values, which Initialize supplies.
        m_wordingLabels[(int)LABEL_NAME.WINDOW_TITLE].text = StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_CREATE_HEADER_TITLE);
        m_wordingLabels[(int)LABEL_NAME.EXPLANATION_1_].text = StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_CREATE_EXPLANATION_1);
        m_wordingLabels[(int)LABEL_NAME.EXPLANATION_3_].text = StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_CREATE_EXPLANATION_3);
        m_wordingLabels[(int)LABEL_NAME.CONDITIONS_1_].text = StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_CREATE_CONDITION_RANK);
        m_wordingLabels[(int)LABEL_NAME.CONDITIONS_2_].text = StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_CREATE_CONDITION_POINT);
        m_wordingLabels[(int)LABEL_NAME.CONDITIONS_3_].text = StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_CREATE_CONDITION_LEADER);
        m_wordingLabels[(int)LABEL_NAME.CREATE].text = StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_CREATE_BUTTON_YES);
        m_wordingLabels[(int)LABEL_NAME.CANCEL].text = StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_CREATE_BUTTON_CANCEL);

        // All labels stay hidden until Initialize has written the fetched values and turns them
        // back on.
        for (int i = 0; i < m_wordingLabels.Length; i++)
        {
            m_wordingLabels[i].enabled = false;
        }

        StartCoroutine(Initialize());
    }

    // 初期化
    private IEnumerator Initialize()
    {
        int guildRank = 0;
        long guildPoint = 0;
        bool bLeader = false;
        PlayerStatus status = PlayerController.inst.playerStatus;

        // Runs when the guild request completes and writes the locals it captures, so those values
        // hold only after the yield on GetGuildInfoStart. The player counts as a leader if they
        // are the guild master or if any member entry with their chara number has sub_leader_flg
        // equal to 1.
        System.Action<GuildInfo, GuildMemberInfo[]> getGuildFunc = (GuildInfo info, GuildMemberInfo[] member) =>
        {
            // ギルド名の取得
            m_guildName = info.name;

            // ギルドランクの取得
            guildRank = info.lv;

            // ギルドポイントの取得
            guildPoint = info.deliveryPoint;

            // ギルドマスターかどうか
            if (info.leader_no == status.charaNo)
            {
                bLeader = true;
            }
            else
            {
                // サブリーダーかどうか
                for (int i = 0; i < member.Length; i++)
                {
                    if ( ( member[i].charactor_no == status.charaNo ) && ( member[i].sub_leader_flg == 1 ))
                    {
                        bLeader = true;
                        break;
                    }
                }
            }
        };

        // ランク制限
        int RANK_PROHIBITION_VALUE = 999;

        // The defaults of 999 and 99999 stay in force when the constant table has no entry;
        // otherwise the first value string is parsed as the threshold.
        ConstElement prohibitionRank = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUILD_ROOM_CREATE_RANK);
        if (prohibitionRank != null)
        {
            RANK_PROHIBITION_VALUE = int.Parse(prohibitionRank.value[0]);
        }

        // ギルドポイント
        int GUILD_POINT_PROHIBITION_VALUE = 99999;
        ConstElement prohibitionGp = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUILD_ROOM_CREATE_GP);
        if (prohibitionGp != null)
        {
            GUILD_POINT_PROHIBITION_VALUE = int.Parse(prohibitionGp.value[0]);
        }

        CommonUtilBase.CreateConnectDialog();

        // The connect dialog covers this wait and is removed once the request returns.
        yield return CommonApi.GetGuildInfoStart(getGuildFunc, 0, true);

        CommonUtilBase.DeleteConnectDialog();

        bool bCreate = true;
        if (!bLeader)
        {
            bCreate = false;
        }

        // 表示
        // ランク制限
        m_wordingLabels[(int)LABEL_NAME.EXPLANATION_2_].text = string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_CREATE_EXPLANATION_2), RANK_PROHIBITION_VALUE);
        // For example, a threshold of 5 against a guild rank of 3 blocks creation and shows
        // "[8d8d8d]3"; a rank equal to the threshold passes.
        if (RANK_PROHIBITION_VALUE > guildRank)
        {
            bCreate = false;
            m_wordingLabels[(int)LABEL_NAME.CONDITIONS_CONTENT_1_].text = OFF_LABEL_COLOR + guildRank.ToString();
        }
        else
        {
            m_wordingLabels[(int)LABEL_NAME.CONDITIONS_CONTENT_1_].text = guildRank.ToString();
        }

        // ギルドポイント
        m_wordingLabels[(int)LABEL_NAME.CONDITIONS_CONTENT_2_].text = string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_CREATE_GPINFO_GPNUM), GUILD_POINT_PROHIBITION_VALUE);
        // CONDITIONS_CONTENT_2_ shows the required points and CONDITIONS_CONTENT_3_ the guild's
        // current points, which are greyed out when below the threshold.
        if (GUILD_POINT_PROHIBITION_VALUE > guildPoint)
        {
            bCreate = false;
            m_wordingLabels[(int)LABEL_NAME.CONDITIONS_CONTENT_3_].text = OFF_LABEL_COLOR + string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_CREATE_GPINFO_GPNUM), guildPoint);
        }
        else
        {
            m_wordingLabels[(int)LABEL_NAME.CONDITIONS_CONTENT_3_].text = string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_CREATE_GPINFO_GPNUM), guildPoint);
        }

        if (!bCreate)
        {
            // Disabling the collider is what stops clicks from reaching OnChildClick; the colour
            // changes only show the state.
            m_createButton.GetComponent<Collider>().enabled = false;
            m_createButtonBack.color = OFF_BUTTON_COLOR;
            m_wordingLabels[(int)LABEL_NAME.CREATE].color = OFF_BUTTON_COLOR;
        }

        for (int i = 0; i < m_wordingLabels.Length; i++)
        {
            m_wordingLabels[i].enabled = true;
        }

        // Focus is built only after the checks, over the create and back buttons.
        SetFocus();
    }

    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    private IEnumerator OnClickTask(GameObject component)
    {
        string objName = component.name;
        if (objName != null)
        {
            // Buttons are matched by object name, so the create and back buttons need different
            // names.
            if (objName == m_createButton.name)
            {
                yield return GuildRoomCreateTask();
            }
            else if (objName == m_BackButton.name)
            {
                m_result(GuildManager.Result.Back);
                // The callback runs while the panel still exists, and the panel is destroyed
                // afterwards.
                DestroyImmediate(gameObject);
            }
        }
    }

    //Android Back Button Event
    public override void OnBackKey()
    {
        m_result(GuildManager.Result.Back);
        DestroyImmediate(this.gameObject);
    }

    public IEnumerator GuildRoomCreateTask()
    {
        CommonUtilBase.CreateConnectDialog();

        // The request is started without waiting on it; the panel then hides itself, reports Close
        // and destroys itself straight away.
        CommonApi.GuildRoomOpenStart();

        GameObject BaseObject = this.gameObject;
        CommonUtilBase.SetActiveRecursively(BaseObject, false);

        m_result(GuildManager.Result.Close);

        DestroyImmediate(gameObject);
        yield break;
    }

    private void SetFocus()
    {
        focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }

    private UIFocusableComponent focus;
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> ret = new List<GameObject>();
        ret.Add(m_createButton);
        ret.Add(m_BackButton);

        return ret;
    }

}
