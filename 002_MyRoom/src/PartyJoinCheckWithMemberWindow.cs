/*
 * Shows a party-join confirmation window that also lists the target party's current members.
 * Create instantiates the prefab and calls SetInfo, which runs the base setup and then starts a
 * coroutine. The coroutine fetches the members by party number, fills the bar list and the count
 * title, and finally sets focus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// PT加入時の確認ウィンドウ
/// </summary>
public class PartyJoinCheckWithMemberWindow : PartyJoinCheckWindow
{
	[SerializeField]
	private UILabel m_right_title_label;
	[SerializeField]
	private BarListManager m_member_list;
	/// <summary>
	/// Fallback maximum shown in the title; Awake replaces it from constant data when that entry
	/// exists.
	/// </summary>
	private int m_max_member_count = 6;

	/// <summary>
	/// PartyJoinCheckWindowの作成
	/// </summary>
	/// <param name="res"></param>
	/// <param name="info"></param>
	/// <returns></returns>
	public static PartyJoinCheckWithMemberWindow Create( Action<bool> res, PartyAcceptInfo info )
	{
		PartyJoinCheckWithMemberWindow window = CommonApiBase.CreateUi( "Ui/_ETC_/_Custom/Prefab", "PartyJoinCheckWithMemberWindow" ).GetComponent<PartyJoinCheckWithMemberWindow>();
		window.SetInfo( res, info );

		return window;
	}

	protected override void Awake()
	{
		base.Awake();

		join_button.AddComponent<UiComponentControl>().panelControll = this;
		back_button.AddComponent<UiComponentControl>().panelControll = this;
		password_input_button.AddComponent<UiComponentControl>().panelControll = this;

		m_right_title_label.text = string.Empty;

		ConstElement data = GlobalResources.GLOBAL_RESOURCES.constData.Find( "AcceptWindowMaxPartyMemberCount" );
		if( data != null )
		{
			// If the value doesn't parse, TryParse writes 0, so the title then shows 0 as the
			// maximum rather than the default 6.
			int.TryParse( data.value[0], out m_max_member_count );
		}

		// Each member bar gets a command bound to this window.
		m_member_list.bar_command = new PartyJoinCheckMemberBar.FriendProfileDisplayCommand( this );
	}

	protected override void SetInfo( Action<bool> res, PartyAcceptInfo info )
	{
		base.SetInfo( res, info );
		// The member fetch runs asynchronously, so the window appears first and its list fills in
		// once the request finishes.
		StartCoroutine( SetPartyMemberInfoTask( info.party_no ) );
	}

	/// <summary>
	/// パーティメンバーの情報を取得とセットを
	/// </summary>
	/// <param name="party_no"></param>
	/// <returns></returns>
	public IEnumerator SetPartyMemberInfoTask( long party_no )
	{
		int member_count = 0;
		PartyInfoFromPartyNoResponse.MemberInfo[] member_infos = null;
		// The connect dialog stays up for the whole request and is removed before the list is
		// built.
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.GetPartyMemberInfoFromPartyNo( ( result, member_list ) =>
		{
			member_infos = member_list.ToArray();
			member_count = member_list.Count;

		},
		party_no );

		CommonUtilBase.DeleteConnectDialog();

		// If the callback never runs, member_count stays 0, so the array is empty, the loop is
		// skipped and member_infos is never read.
		PartyJoinCheckMemberBar.BarMetaData[] bar_metas = new PartyJoinCheckMemberBar.BarMetaData[member_count];
		for( int i = 0; i < bar_metas.Length; i++ )
		{
			if( i < member_count )
			{
				bar_metas[i] = new PartyJoinCheckMemberBar.BarMetaData( member_infos[i].GetPartyMemberInfo() );
			}
		}

		// The title shows the fetched count against the maximum; for example, 3 members with the
		// default limit passes 3 and 6 to the format string.
		m_right_title_label.text = string.Format( StringTable.GetStringTable( StringTable.TableData.partyPanel_t_8 ), bar_metas.Length, m_max_member_count );
		m_member_list.meta_datas = bar_metas;

		member_infos = null;
		// Focus is set only after the bars exist, so GetFocusObjects can include them.
		SetFocus();
	}

	/// <summary>
	/// フォーカスを当てるGameObject群を取得
	/// </summary>
	/// <returns></returns>
	protected override GameObject[] GetFocusObjects()
	{
		// Join and back come first, followed by whatever focus targets the member list reports.
		List<GameObject> serch_objs = new List<GameObject>() { join_button.gameObject, back_button.gameObject };
		serch_objs.AddRange( m_member_list.GetFocusObjects() );

		return serch_objs.ToArray();
	}
}
