/*
 * Loads the player's own guild and, when it belongs to an alliance, the list of allied guilds that
 * the alliance notification cards are built from. UpdateTask resets the shared fields, then runs
 * three server requests in order: own guild info, alliance info, and, only when an alliance number
 * was returned, the alliance guild list. The own guild is put first in that list and marked as
 * must-select. A connection counter is raised for the whole run, and the caller's callback runs
 * only after the counter is lowered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FriendPushNotifications;
using UnityEngine;

namespace GuildPushNotifications
{
	/// <summary>
	/// 同盟関係機能（通知カード回りの制御）
	/// </summary>
	public class AllianceManager
	{
		/// <summary>
		/// Alliance number from the server; 0 means no alliance, and it is reset to 0 at the start
		/// of every update.
		/// </summary>
		private int m_alliance_no = 0;
		private FriendPushNotifications.FriendBar.BarMetaData m_my_guild_info = new FriendPushNotifications.FriendBar.BarMetaData ();
		/// <summary>
		/// Own guild first when an alliance exists, then the other allied guilds; stays empty
		/// without an alliance.
		/// </summary>
		private List<GuildBar.BarMetaData> m_guild_infos = new List<GuildBar.BarMetaData> ();
		private MonoBehaviour m_behaviour;
		
		public AllianceManager (MonoBehaviour behaviour)
		{
			m_behaviour = behaviour;
		}

		/// <summary>
		/// 自分のギルド情報
		/// </summary>
		/// <value>The my guild info.</value>
		public FriendPushNotifications.FriendBar.BarMetaData my_guild_info {
			get {
				return m_my_guild_info;
			}
		}

		/// <summary>
		/// 対象は同盟済みのギルドか
		/// </summary>
		/// <value>The is fromed alliance.</value>
		public bool is_fromed_alliance {
			get {
				return m_alliance_no > 0;
			}
		}
		
		/// <summary>
		/// ギルド情報一覧
		/// </summary>
		/// <value>The guild infos.</value>
		public GuildBar.BarMetaData[] guild_infos {
			get {
				// Returns a new array, so callers cannot change the internal list through it.
				return m_guild_infos.ToArray ();
			}
		}

		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="dst">アライアンスリストUIの処理</param>
		public Coroutine Update (Action dst)
		{
			// The coroutine runs on the MonoBehaviour given to the constructor, so it stops if
			// that object is destroyed or disabled.
			return m_behaviour.StartCoroutine (UpdateTask (dst));
		}
		
		public IEnumerator UpdateTask (Action dst)
		{
			ConnectCounter.GetInstance ().PlusCount ();
			m_alliance_no = 0;
			m_my_guild_info = new FriendPushNotifications.FriendBar.BarMetaData ();
			m_guild_infos.Clear ();
			
			// This must finish before the alliance guild request, because m_my_guild_info.id is
			// used there to skip the own guild.
			yield return CommonApi.GetGuildInfoStart (delegate(GuildInfo guild_info, GuildMemberInfo[] member_infos) {
				m_my_guild_info = new FriendPushNotifications.FriendBar.BarMetaData (){ id = guild_info.guild_no, name = guild_info.name };
			}, 0, false);
			
			yield return CommonApi.SiegeGetAllianceInfo (delegate(AllianceData arg1) {
				m_alliance_no = arg1.alli_no;
			}, 0);
			
			if (m_alliance_no > 0) {
				// Only requested for a positive alliance number, so without an alliance the list
				// stays empty after the reset above.
				yield return CommonApi.SiegeGetAllianceGuild (delegate(AllianceData[] alliance_infos) {
					m_guild_infos.Add (new GuildBar.BarMetaData () {
						id = m_my_guild_info.id,
						name = m_my_guild_info.name,
						is_must_select = true
					});
					
					for (int i = 0; i < alliance_infos.Length; ++i) {
						AllianceData alliance_data = alliance_infos [i];
						// The server list can include the own guild, which was already added first
						// as must-select.
						if (alliance_data.guild_no == m_my_guild_info.id) {
							continue;
						}
						
						GuildBar.BarMetaData bar_data = new GuildBar.BarMetaData ();
						bar_data.id = alliance_data.guild_no;
						bar_data.name = alliance_data.guild_name;
						bar_data.is_must_select = false;
						
						m_guild_infos.Add (bar_data);
					}
				}, m_alliance_no);
			}
			
			ConnectCounter.GetInstance ().MinusCount ();
			
			dst.Invoke ();
		}
	}
}
