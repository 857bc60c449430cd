/*
 * A guild row in a selectable list built on the friend bar, whose metadata can mark a guild as
 * must-select. Such a row always reports itself as selected, and any attempt to clear the
 * selection is turned into true.
 */
using FriendPushNotifications;
using UnityEngine;

namespace GuildPushNotifications
{
	/// <summary>
	/// ギルド情報作成
	/// </summary>
	public class GuildBar : FriendPushNotifications.FriendBar
	{
		/// <summary>
		/// ギルドステータスバーデータ
		/// </summary>
		public class BarMetaData : FriendPushNotifications.FriendBar.BarMetaData
		{
			public bool is_must_select = false;
		}
		
		private BarMetaData m_meta_data;
		
		public GuildBar ()
		{
		}
		
		public override object MetaData {
			get {
				return m_meta_data;
			}
			set {
				base.MetaData = value;
				// The value must be a GuildBar.BarMetaData, since the cast throws for any other
				// type.
				m_meta_data = (BarMetaData)value;
			}
		}

		/// <summary>
		/// 表示ギルドかどうか
		/// </summary>
		/// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
		public override bool IsSelected {
			get {
				return m_meta_data.is_must_select || base.IsSelected;
			}
			set {
				if (m_meta_data.is_must_select) {
					// A must-select guild, such as the player's own guild, cannot be deselected,
					// and the indent below follows this forced value.
					value = true;
				}
				base.IsSelected = value;
				indent.SetIndentEnabled (value);
			}
		}
	}
}
