/*
 * A clickable map field marker. It shows the owning force's flag, a battle icon when the field is
 * crowded and a marker when the player is there. It keeps those facts in one MetaData object,
 * which it hands to the click callback.
 */
using System;
using UnityEngine;

namespace WvWMenu
{
	public class MapIcon : ButtonCommandComponent
	{
		private const string kRedForceIconName = "wvw_flag_red";
		private const string kBlueForceIconNane = "wvw_flag_blue";
		private const string kGreenForceIconName = "wvw_flag_green";
		/// <summary>
		/// For example, a player_count of 49 hides the battle icon and 50 shows it.
		/// </summary>
		private const int kShowBattleIconThreshold = 50;


		/// <summary>
		/// Payload passed to the click callback.
		/// </summary>
		public class MetaData
		{
			public FieldInfo field_info;
			public bool in_player;
		}

		[SerializeField]
		private int m_map_no;
		[SerializeField]
		private UISprite m_force_icon;
		[SerializeField]
		private GameObject m_battle_icon;
		[SerializeField]
		private GameObject m_player_icon;

		private System.Action<MetaData> m_click_action;
		/// <summary>
		/// Created in Awake, so SetFieldInfo and SetInPlayer must not run before Awake.
		/// </summary>
		private MetaData m_meta_data;

		public System.Action<MetaData> click_action
		{
			set{m_click_action = value;}
		}

		public int field_no{ get{return m_map_no;} }

		/// <summary>
		/// All icons start hidden until field data arrives.
		/// </summary>
		private void Awake()
		{
			m_meta_data = new MetaData();
			m_force_icon.gameObject.SetActive(false);
			m_battle_icon.gameObject.SetActive(false);
			m_player_icon.gameObject.SetActive(false);
		}

		public void SetFieldInfo(FieldInfo field_info)
		{
			m_meta_data.field_info = field_info;
			int owned_force = field_info.force_no;

			// A force_no above 3 shows the icon but leaves its previous sprite name unchanged. A
			// force_no of 0 or below hides it.
			m_force_icon.gameObject.SetActive(field_info.force_no>0);

			if(owned_force == 1)
			{
				m_force_icon.spriteName = kRedForceIconName;
			}
			else if(owned_force == 2)
			{
				m_force_icon.spriteName = kBlueForceIconNane;
			}
			else if(owned_force == 3)
			{
				m_force_icon.spriteName = kGreenForceIconName;
			}
			m_battle_icon.SetActive(field_info.player_count >= kShowBattleIconThreshold);
		}

		public void SetInPlayer(bool in_player)
		{
			m_meta_data.in_player = in_player;
			m_player_icon.gameObject.SetActive(in_player);
		}

		/// <summary>
		/// Passes the same MetaData instance each time, so the callback sees whatever the latest
		/// SetFieldInfo and SetInPlayer calls stored. With no callback, a click does nothing.
		/// </summary>
		public override void Execute()
		{
			if(m_click_action != null)
				m_click_action(m_meta_data);
		}
	}
}
