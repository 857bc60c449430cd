/*
 * A list bar that shows one rental frame. Setting MetaData casts the value to BarMetaData. For an
 * open frame, it shows the facility name, remaining time and rank icons, or an expired label when
 * the element is missing or the time has run out on a non-permanent facility. A closed frame shows
 * the extension bar instead. Start places the key sprite to the left of the extension label.
 */
using UnityEngine;

namespace GuildRoom
{
	/// <summary>
	/// 施設を表示するバー.
	/// </summary>
	public class FacilityRentalFrameBar : BarBase
	{
		public static readonly string kResourcePath = Module.gxp<string>(2173123749u);
		
		public class BarMetaData
		{
			/// <summary>
			/// Frame data read both by the MetaData setter and by FacilityRentalFrameBarCommand.
			/// </summary>
			public FacilityPeltaTrofo rental_info;
		}

		[SerializeField] private UILabel m_name_label;
		[SerializeField] private UILabel m_time_label;
		[SerializeField] private RankIconManager m_icons_root;
		[SerializeField] private UILabel m_extension_name_label;
		[SerializeField] private GameObject m_key_sprite;
		[SerializeField] private GameObject m_facility_bar;
		[SerializeField] private GameObject m_extension_bar;

		private BarMetaData m_meta_data;
		
		private void Start()
		{
			m_extension_name_label.text = StringTable.GetStringTable(StringTable.TableData.EXTENSION_FACILITY);
            // 現在のした際の感嘆符の位置調整.
            float width;
            var kanma_origin_size = m_extension_name_label.relativeSize;
            var kanma_current_scale = m_extension_name_label.transform.localScale;
            // Rendered width of the label is its relative size multiplied by its scale.
            width = kanma_origin_size.x * kanma_current_scale.x;
            var key_current_scale = m_key_sprite.transform.localScale;
			// Half of the label width plus the key width gives the offset. Example: label width
			// 100 and key scale 20 put the key 60 units left of the label's position.
			width = (width + key_current_scale.x) * 0.5f;
			m_key_sprite.transform.localPosition = new Vector3(m_extension_name_label.transform.localPosition.x - width, m_extension_name_label.transform.localPosition.y, 0);
		}

		/// <summary>
		/// バーの情報.
		/// 施設の貸し出し情報を保持したオブジェクト.
		/// </summary>
		public override object MetaData
		{
			get
			{
				return m_meta_data;
			}
			set
			{
				// Another object type throws on the cast; a null value passes the cast but fails
				// at the next line.
				m_meta_data = (BarMetaData)value;
				GuildRoomFacilityElement element = null;

				if (m_meta_data.rental_info.is_open)
				{
					element = m_meta_data.rental_info.facility.facility_element;

					// 施設名の更新
					if (element == null || (m_meta_data.rental_info.rest_time.TotalSeconds <= 0 && !element.is_permanent_open))
					{
						m_name_label.text = StringTable.GetStringTable(StringTable.TableData.FACILITY_INFO_EXPIRE);
						m_time_label.gameObject.SetActive(false);
						m_icons_root.SetRank(0);
					}
					else
					{
						m_name_label.text = element.name;

						// 残り時間の更新.
						m_time_label.gameObject.SetActive(m_meta_data.rental_info.rest_time.TotalSeconds > 0 && !element.is_permanent_open);
						m_time_label.text = CommonApi.GetRestTimeText(m_meta_data.rental_info.rest_time, true);

						// バーのアイコンも更新する.
						GuildRoomFarmLevelUpElement level_up_element = null;
						// The rank comes from the experience; with no matching entry the icons
						// show rank 0.
						level_up_element = element.GetLevelUpTableInExp(m_meta_data.rental_info.facility.exp);

						if (level_up_element != null)
						{
							m_icons_root.SetRank(level_up_element.level);
						}
						else
						{
							m_icons_root.SetRank(0);
						}
					}
				}
				
				// 施設時間かどうか.
				m_facility_bar.gameObject.SetActive(m_meta_data.rental_info.is_open);
				m_extension_bar.gameObject.SetActive(!m_facility_bar.activeSelf);
            }
		}
	}
}
