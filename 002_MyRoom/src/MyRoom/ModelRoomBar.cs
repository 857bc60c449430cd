/*
 * Highlight bar for one model room. Assigning MetaData stores a BarMetaData and copies the
 * matching field's name into the label.
 */
using UnityEngine;

namespace MyRoom
{
	public class ModelRoomBar : HighlightBarBase
	{
		[SerializeField] private UILabel m_name_label = default;
		private BarMetaData m_meta_data = default;

		/// <summary>
		/// メタデータプロパティ
		/// </summary>
		public override object MetaData
		{
			get { return this.m_meta_data; }
			set
			{
				// Any other type throws an InvalidCastException here. If no field matches
				// field_no, the label keeps its previous text.
				this.m_meta_data = (BarMetaData)value;

				var field_element = GlobalResources.GLOBAL_RESOURCES.fieldData.find(this.m_meta_data.field_no);
				if( field_element != null ) {

					m_name_label.text = field_element.field_jname;
				}
			}
		}

		/// <summary>
		/// ハイライトバー用メタデータ
		/// </summary>
		public class BarMetaData
		{
			public int field_no;

			/// <summary>
			/// デフォルトコンストラクタ
			/// </summary>
			public BarMetaData() { }

			/// <summary>
			/// メインのコンストラクタ
			/// </summary>
			public BarMetaData(int field_no)
			{
				this.field_no = field_no;
			}
		}
	}
}
