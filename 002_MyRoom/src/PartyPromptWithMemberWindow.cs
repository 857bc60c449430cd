/*
 * A party join prompt that also lists the party's current members. Create runs the base Setup and
 * then loads the members in a coroutine, filling the member bar list and the "count / max" title.
 * Focus covers the three buttons followed by the member bars.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PartyPromptWithMemberWindow : FriendPromptExec
{
	[SerializeField]
	private UILabel m_right_title_label;

	[SerializeField]
	private BarListManager m_member_list;

	/// <summary>
	/// This default of 6 is used if no MEMBER_COUNT constant is found.
	/// </summary>
	private int m_max_member_count = 6;

	public static PartyPromptWithMemberWindow Create(System.Action<GameConstants.WindowResult> res, int in_plNo, string in_name, string in_message, ApplyCheckExec.BarKind in_kind, long party_no)
	{
		var window = CommonApi.CreateUi( GameConstants.UI_ROOT_PATH, "PartyJoinPromptPanel").GetComponent<PartyPromptWithMemberWindow>();
		window.Setup(res, in_plNo, in_name, in_message, in_kind);
		window.SetMemberStart(party_no);
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		yes_button .AddComponent<UiComponentControl>().panelControll = this;
		no_button	.AddComponent<UiComponentControl>().panelControll = this;
		reserve_button	.AddComponent<UiComponentControl>().panelControll = this;
		m_member_list.bar_command = new PartyJoinCheckMemberBar.FriendProfileDisplayCommand(this);
		m_right_title_label.text = string.Empty;
		{
			var const_element = GlobalResources.GLOBAL_RESOURCES.constData.Find("MEMBER_COUNT");
			if (const_element != null)
			{
				// If parsing fails, TryParse sets the maximum to 0.
				int.TryParse(const_element.value[0], out m_max_member_count);
			}
		}
	}

	public void SetMemberStart(long party_no)
	{
		StartCoroutine(SetMemberTask(party_no));
	}

	public IEnumerator SetMemberTask(long party_no)
	{
		PartyInfoFromPartyNoResponse.MemberInfo[] member_infos = null;
		int member_count = 0;
		object request = CommonApi.GetPartyMemberInfoFromPartyNo((ServerApiResult result, List<PartyInfoFromPartyNoResponse.MemberInfo> member_list) =>
		{
			member_infos = member_list.ToArray();
			member_count = member_list.Count;
		}, party_no);
		// The connect dialog stays up while the request is pending.
		CommonUtilBase.CreateConnectDialog();
		yield return request;
		CommonUtilBase.DeleteConnectDialog();
		// If the callback never ran, member_count is still 0 and the list is left empty.
		var meta_datas = new PartyJoinCheckMemberBar.BarMetaData[member_count];
		for(int i = 0; i < member_count; ++i)
		{
			meta_datas[i] = new PartyJoinCheckMemberBar.BarMetaData(member_infos[i].GetPartyMemberInfo());
		}
		m_member_list.meta_datas = meta_datas;
		// For example, with 3 members and a maximum of 6 the title shows the counts 3 and 6 in the
		// localized pattern.
		m_right_title_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.PARTY_MEMBER_COUNT), meta_datas.Length, m_max_member_count);
		SetFocus();
	}

	public override List<GameObject> GetFocusObjList()
	{
		// The buttons come first and the member bars after them, and this order is what the focus
		// list uses.
		var result = new List<GameObject>(new GameObject[] { yes_button, no_button, reserve_button });
		result.AddRange(m_member_list.GetFocusObjects());
		return result;
	}
}
