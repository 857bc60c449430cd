using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class PermmisionButton : MonoBehaviour
{
	public bool permmisionFlag;
	void OnClick()
	{
		// Each call flips the flag, so two calls restore its earlier value.
		permmisionFlag = !permmisionFlag;
	}

}

public class GuildMenuExec : MonoBehaviour
{
    public GuildInfoExec guildInfo = null;  //ギルド情報コンポーネント
    public GuildStatusExec guildStatus = null;  //ギルド状態コンポーネント
    public GuildLevelUpInfoExec guildLvUpInfo = null;  //ギルド昇格情報コンポーネント
    public GuildLevelUpExec guildLvUp = null;  //ギルド昇格コンポーネント
	public GuildStyleListDetail guildStyleListDetail = null;			//ギルドバッジ詳細リストUI用

	public GuildInfo m_guildInfo;   //ギルドデータ
    public bool m_masterFlag  = false;  //マスター権限フラグ
    public GuildMemberInfo[] m_member_infos = null;  //ギルドメンバーデータ
    public bool m_subMasterFlag = false;  //副マスター権限フラグ
    public int m_subMasterCount = 0;  //副マスターの数
    public FriendInfo[] m_friendInfo = null;  //フレンドリストデータ


    /// <summary>
    /// Coroutine: shows the connecting dialog, waits for the guild request, whose callback stores
    /// the guild data and member list, then removes the dialog.
    /// </summary>
    IEnumerator Start()
    {
        CommonUtilBase.CreateConnectDialog();
        object ret = CommonApi.GetGuildInfoStart((GuildInfo info, GuildMemberInfo[] member) => {
                m_guildInfo = info;
				m_member_infos = member;
        }, 0, true);
        yield return ret;
        CommonUtilBase.DeleteConnectDialog();

        // With no positive leader number, a notice is shown, this menu is destroyed and the main
        // UI stays hidden until the notice's close callback makes it visible again.
        if (m_guildInfo.leader_no <= 0)
        {
			System.Action<bool> callBackClose = res => {UIManager.MainUIVisible = true;};
				
			OkWindowExec.Create(callBackClose, StringTable.GetStringTable(StringTable.TableData.GUIDETYLE_AUTODELTET_TITLE), StringTable.GetStringTable(StringTable.TableData.GUIDETYLE_AUTODELTET_COMMENT));

            DestroyImmediate(this.gameObject);
            UIManager.MainUIVisible = false;
            yield break;
        }
        // Waits one frame before the five windows are created under the UI root.
        yield return null;

        guildInfo = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "GuildInfoWin").GetComponent<GuildInfoExec>();
        guildStatus = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "GuildStatusWin").GetComponent<GuildStatusExec>();
        guildLvUpInfo = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "GuildLevelUpInfo").GetComponent<GuildLevelUpInfoExec>();
        guildLvUp = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "GuildLevelUp").GetComponent<GuildLevelUpExec>();
		guildStyleListDetail = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "GuildStyleWindow").GetComponent<GuildStyleListDetail>();

        // The main UI stays hidden while these windows are open; AllDelete makes it visible again.
        UIManager.MainUIVisible = false;
    }
    /// <summary>
    /// Tears down the menu: shows the main UI again, then destroys the five windows created in
    /// Start and finally this object. It needs Start to have created every window first.
    /// </summary>
    public void AllDelete()
    {
        UIManager.MainUIVisible = true;
        DestroyImmediate(guildInfo.gameObject);
        DestroyImmediate(guildStatus.gameObject);
        DestroyImmediate(guildLvUpInfo.gameObject);
        DestroyImmediate(guildLvUp.gameObject);
		DestroyImmediate(guildStyleListDetail.gameObject);
        DestroyImmediate(this.gameObject);
    }
}
