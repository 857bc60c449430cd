/*
 * Decides whether the given player may manage the guild room: true when they are the guild leader
 * or a sub-leader in the member list. Update starts the request, and authority keeps its old
 * value, initially false, until the callback runs.
 */
using UnityEngine;

namespace GuildRoom
{
	// 権限管理クラス.
	public class AuthorityManager: IAuthorityManager
	{
		// IAuthorityManager として公開している分には垂直統合にならない.


		// コンストラクタ.
		public AuthorityManager(int player_no)
		{
			m_player_no = player_no;
		}
		private int m_player_no;


		// 更新.
		public Coroutine Update()
		{
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.GetGuildInfoStart((global::GuildInfo guild_info, GuildMemberInfo[] member_infos) =>
			{
				ConnectCounter.GetInstance().MinusCount();

				// サブリーダー以上かを判定.
				m_authority = guild_info.leader_no == m_player_no;
				foreach (var member_info in member_infos)
				{
					if (member_info.charactor_no == m_player_no)
					{
						// The |= keeps the leader result from the line above, and break stops at
						// the player's own entry.
						m_authority |= member_info.sub_leader_flg > 0;
						break;
					}
				}
			}, 0, true, true, true);
		}


		// 権限.
		public bool authority
		{
			get
			{
				return m_authority;
			}
		}
		private bool m_authority;
	}
}
