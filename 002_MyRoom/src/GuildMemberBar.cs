/*
 * Displays one guild member's row and manages its join-permission toggle. SetInfo fills the labels
 * from a GuildMemberInfo and decides whether the toggle is clickable. Update polls the
 * PermmisionButton that Awake attaches, and relabels the toggle when its flag changes. Clicks on
 * the bar go to a caller-chosen receiver through SendMessage. Callers can use IsPermmisionChanged
 * to detect an edit and run the SendPermmision coroutine to submit it. SetInfo writes to the
 * component added in Awake, so it must run after Awake.
 */
using UnityEngine;
using System.Collections;

public class GuildMemberBar : MonoBehaviour
{
	private const int WINDOW_HALF_SIZE = 155;
	private	const string	MASTER_ICON_NAME = "CrownIcon";
	private const string SUB_MASTER_ICON_NAME = "StarIcon";

    [SerializeField]
    UILabel     m_playerNoLabel;
    [SerializeField]
    UILabel     nameLabel;
    [SerializeField]
    UILabel     levelLabel;
    [SerializeField]
    UILabel     jobLabel;
    [SerializeField]
    UILabel     onlineLabel;
    [SerializeField]
    GameObject  joinButton;
    [SerializeField]
    UISlicedSprite joinBack;
    [SerializeField]
    UILabel  joinLabel;
    /// <summary>
    /// マスターマーク
    /// </summary>
    [SerializeField]
    UISprite masterMark;
    /// <summary>
    /// ログイン日付
    /// </summary>
    [SerializeField]
    UILabel loginDateLabel;


    GuildMemberInfo m_info;
    /// <summary>
    /// Caller-supplied flag. Together with m_subMasterFlag it gates whether the toggle may be
    /// enabled; it is separate from m_member_master, which describes the listed member.
    /// </summary>
    bool            m_masterFlag;

	UIPanel	m_panel;
	Transform	parent;
	GameObject	eventReceiver;
	string		callWhenSelected;

	/// <summary>
	/// Added at runtime in Awake; its permmisionFlag holds the toggle state that Update polls.
	/// </summary>
	PermmisionButton joinPermmision;

	/// <summary>
	/// Permission value currently shown on joinLabel; SetInfo seeds it from m_info and Update then
	/// follows the button.
	/// </summary>
	bool	joinFlag;
    /// <summary>
    /// サブマスターフラグ
    /// </summary>
    bool m_subMasterFlag;
    /// <summary>
    /// メンバーの中でサブマスター（character_list.sub_leader_flg == 1）
    /// </summary>
    bool m_member_sub_master;
    /// <summary>
    /// メンバーの中でマスター
    /// </summary>
    bool m_member_master;

    public GuildMemberBar()
    {
    }

    public GuildMemberInfo GetMemberInfo()
    {
        return m_info;
    }

    public bool GetMasterFlag()
    {
        return m_masterFlag;
    }

    /// <summary>
    /// サブマスターフラグを取得
    /// </summary>
    public bool GetSubMasterFlag()
    {
        return m_subMasterFlag;
    }

	void Awake()
	{
		// joinButton must be assigned before Awake, or AddComponent throws.
		joinPermmision = joinButton.AddComponent<PermmisionButton>();
	}

    void Start()
    {
        parent = transform.parent;
        // Expects the bar two levels below a UIPanel; if the grandparent has none, m_panel is
        // null.
        m_panel = parent.parent.GetComponent<UIPanel>();
    }

	void Update()
	{
		// Only when either caller flag is set does Update track the toggle; otherwise joinFlag
		// keeps the value from SetInfo.
		if( m_masterFlag == true || m_subMasterFlag == true )
		{
			if( joinPermmision.permmisionFlag != joinFlag )
			{
				if(joinPermmision.permmisionFlag == false)
				{
					joinLabel.text	= StringTable.GetStringTable(StringTable.TableData.GUILD_PERMISSION_NOGOOD);
				}
				else
				{
					joinLabel.text	= StringTable.GetStringTable(StringTable.TableData.GUILD_PERMISSION_OK);
				}

				joinFlag	= joinPermmision.permmisionFlag;

				// Once permission is granted to a master or sub-master member, the toggle is
				// locked; nothing here re-enables it.
				if( joinFlag == true && (m_member_master == true || m_member_sub_master == true) )
				{
					joinButton.GetComponent<Collider>().enabled	= false;
					joinBack.enabled    = false;
				}
			}
		}
    }



    public void SetInfo(GameObject in_eventReceiver, string callName, GuildMemberInfo in_info, bool in_masterFlag, bool in_subMasterFlag)
    {
        eventReceiver = in_eventReceiver;
        callWhenSelected = callName;
        m_info = in_info;

        m_masterFlag = in_masterFlag;
        m_subMasterFlag = in_subMasterFlag;

        m_member_master = GuildManager.m_inst.guildMenu.m_guildInfo.leader_no == m_info.charactor_no;
        m_member_sub_master = m_info.sub_leader_flg == 1;

        m_playerNoLabel.text = string.Format("{0}{1}", StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_GUILD_CHARACTOR_NO), m_info.charactor_no);

		nameLabel.text		= m_info.name;
		levelLabel.text		= m_info.lv.ToString();

        jobLabel.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(m_info.job_no);

        // Online members show the auto-hunt text or an empty label; offline members show their
        // last login time.
        if (m_info.login_active)
        {
            if (m_info.autohunt_flag == 1)
            {
                loginDateLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_MEMBER_AUTO_HUNT);
            }
            else
            {
                loginDateLabel.text = "";
            }
        }
        else
        {
            loginDateLabel.text = GuildUtil.GetLastLoginTimeString(m_info.login_date);
        }

        if (m_info.login_active)
        {
            onlineLabel.text = m_info.login_channel + "";
        }
        else
        {
            onlineLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_INVITE_OFFLINE);
        }

        // The leader check runs first, so a leader who also has sub_leader_flg 1 still gets the
        // crown icon.
        if (GuildManager.m_inst.guildMenu.m_guildInfo.leader_no == m_info.charactor_no)
        {
            masterMark.enabled = true;
            masterMark.spriteName = MASTER_ICON_NAME;
        }
        else if (m_member_sub_master == true)
        {
            masterMark.enabled = true;
            masterMark.spriteName = SUB_MASTER_ICON_NAME;
        }
        else
        {
            masterMark.enabled = false;
        }

		if(m_info.permission_scout == false)
		{
			joinLabel.text	= StringTable.GetStringTable(StringTable.TableData.GUILD_PERMISSION_NOGOOD);
		}
		else
		{
			joinLabel.text	= StringTable.GetStringTable(StringTable.TableData.GUILD_PERMISSION_OK);
		}

		joinFlag	= m_info.permission_scout;
		// Seeding the button with the same value means Update sees no change until the user
		// toggles it.
		joinPermmision.permmisionFlag	= joinFlag;

		// The player's own row is locked whenever permission is already granted, whatever the
		// caller flags say.
		if(PlayerController.inst.fieldPlayer.playerNo == m_info.charactor_no && joinFlag == true)
		{
			joinButton.GetComponent<Collider>().enabled	= false;
            joinBack.enabled = false;
		}
		else if(m_masterFlag == true || m_subMasterFlag == true)
		{
			if(joinFlag == true && (m_member_master == true || m_member_sub_master == true))
			{
				joinButton.GetComponent<Collider>().enabled	= false;
				joinBack.enabled = false;
			}
			else
			{
				joinButton.GetComponent<Collider>().enabled	= true;
				joinBack.enabled = true;
			}
		}
		else
		{
			joinButton.GetComponent<Collider>().enabled	= false;
            joinBack.enabled = false;
		}

		if(PlayerController.inst.fieldPlayer.playerNo == m_info.charactor_no)
		{
			// Mirrors the player's own permission into the static GuildManager flag.
			GuildManager.permmisionFlag = m_info.permission_scout;
		}
    }


	void OnClick()
	{
		// DontRequireReceiver suppresses the error when no method matches, but a null
		// eventReceiver still throws.
		eventReceiver.SendMessage(callWhenSelected, this, SendMessageOptions.DontRequireReceiver);
	}

    public IEnumerator SendPermmision(System.Action<ServerApiResult> res)
	{
		// Submits the local joinFlag, not m_info.permission_scout. m_info is not updated here, so
		// IsPermmisionChanged stays true after sending unless SetInfo runs again.
		yield return CommonApi.SetGuildPermmisionStart(obj => res(obj), m_info.charactor_no, joinFlag, false);
	}

	public bool IsPermmisionChanged()
	{
		// True when the toggle differs from the value loaded in SetInfo; for example, loaded false
		// and toggled to true returns true.
		return m_info.permission_scout != joinFlag;
	}
}
