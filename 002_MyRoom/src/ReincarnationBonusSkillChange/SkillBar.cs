/*
 * Shows one skill in a highlightable bar. Assigning MetaData looks up the skill item by id in the
 * global resources and fills the name label, the SP label and the icon from it. The nested
 * BarMetaData carries only that id, and it is what the bar list and the selection window pass
 * around.
 */
using UnityEngine;

namespace ReincarnationBonusSkillChange
{
	/// <summary>
	/// スキルバー.
	/// </summary>
	public class SkillBar : HighlightBarBase
	{
		#region MEMBER

		/// <summary>
		/// 名前ラベル.
		/// </summary>
		[SerializeField]
		private UILabel m_name_label;

		/// <summary>
		/// SPラベル.
		/// </summary>
		[SerializeField]
		private UILabel m_sp_label;

		/// <summary>
		/// アイコン.
		/// </summary>
		[SerializeField]
		private UISprite m_icon;

		/// <summary>
		/// メタデータ.
		/// </summary>
		private BarMetaData m_meta_data;

		#endregion // MEMBER
		#region PROP

		/// <summary>
		/// メタデータを得る/設定する.
		/// </summary>
		/// <value>メタデータ</value>
		public override object MetaData
		{
			get { return this.m_meta_data; }
			set
			{
				// 得る.
				this.m_meta_data = (BarMetaData)value;
				// The metadata is stored before the lookup, so the getter returns it even when the
				// id matches no skill item.
				var skill_item =
					GlobalResources.GLOBAL_RESOURCES.skillItemData.find(
						this.m_meta_data.skill_item_id);
				if (skill_item == null)
				{
					// For an unknown id, the labels and icon keep whatever an earlier assignment
					// put there.
					return;
				}

				this.m_name_label.text = skill_item.japanese_name;
				// SPを表示する
				this.m_sp_label.text = string.Empty;
				// The SP label was cleared just above. An item whose charge-0 normal skill is not
				// found therefore shows an empty SP text rather than a previous bar's value.
				var cast_skill = 
					GlobalResources.GLOBAL_RESOURCES.skillData.find(
					skill_item.charge0_normal_skill_id);
				if (cast_skill != null)
				{
					this.m_sp_label.text =
						string.Format(StringTable.GetStringTable(
							StringTable.TableData.kSkillSp),
										  cast_skill.consume_skill_point);
				}
				// スキルアイコン画像の設定
				AtlasResources.inst.SetSkillSpriteAtlas(
					this.m_icon, skill_item.icon_texture_name);
			}
		}

		#endregion // PROP

		#region CLASS

		/// <summary>
		/// バーのメタデータ.
		/// </summary>
		public class BarMetaData
		{
			/// <summary>
			/// スキルアイテムのid.
			/// </summary>
			public int skill_item_id;

			/// <summary>
			/// コンストラクタ.
			/// </summary>
			public BarMetaData()
			{
			}

			/// <summary>
			/// コンストラクタ.
			/// </summary>
			/// <param name="skill_item_id">スキルアイテムのid</param>
			public BarMetaData(int skill_item_id)
			{
				this.skill_item_id = skill_item_id;
			}
		}

		#endregion // CLASS
	}

}
