/*
 * List bar for one piece of furniture. Assigning MetaData a BarMetaData sets the name label from
 * the furniture's element and shows the E label when the piece is arranged and E drawing is on.
 * The static comparers and the filter take the same BarMetaData objects, so they work on whatever
 * a bar list holds as metadata.
 */
using UnityEngine.UI;
using UnityEngine;

namespace GuildRoom
{
	/// <summary>
	/// 家具一覧バー
	/// </summary>
	public class FurnitureBar : HighlightBarBase
	{
		public static readonly string kResourcePath = "GuildRoom/FurnitureBar";

		/// <summary>
		/// The MetaData setter and the static comparers cast to this type, so metadata of any other
		/// type throws InvalidCastException.
		/// </summary>
		public class BarMetaData
		{
			public Furniture	furniture = null;
			public bool			is_arranged = false;
		}

		/// <summary>
		/// 名前ラベル
		/// </summary>
		[SerializeField]
		private UILabel m_name_label;
		public string name_label_text
		{
			get { return m_name_label.text; }
		}

		/// <summary>
		/// 配置済み画像ラベル
		/// </summary>
		[SerializeField]
		private UILabel m_e_label;

		/// <summary>
		/// バーのメタデータ
		/// </summary>
		private BarMetaData m_meta_data;

		/// <summary>
		/// バーのメタデータ
		/// </summary>
		public override object MetaData
		{
			set
			{
				m_meta_data = (BarMetaData)value;

				// Name rules: id 0 shows the table's none text. Otherwise a null element leaves
				// the name empty, a non-pattern element uses its own name, and a pattern element
				// is wrapped in the set, hold or set-and-hold format by exact category match.
				FurnitureElement element = m_meta_data.furniture.furniture_element;
				string furniture_name = string.Empty;
				byte category = 0;

				// IDが0の際は専用の文言を表示
				if( m_meta_data.furniture.id == 0 ) 
				{
					furniture_name = StringTable.GetStringTable(StringTable.TableData.KCommonNone);
				}
				else if( element != null )
				{
					if( element.is_pattern )
					{
						// A pattern whose category is none of floor, wall or both leaves the
						// name empty.
						category = element.placement_category;
					
					 	// 配置種別に応じて名前を整形
						if( category == (byte)FurnitureData.PlacementCategory.FLOOR )
						{
							furniture_name = string.Format(
								StringTable.GetStringTable(StringTable.TableData.KCommonSet),
								element.name
							);
						}
						else if( category == (byte)FurnitureData.PlacementCategory.WALL )
						{
							furniture_name = string.Format(
								StringTable.GetStringTable(StringTable.TableData.KCommonHold),
								element.name
							);
						}
						else if( category == (byte)(FurnitureData.PlacementCategory.WALL | FurnitureData.PlacementCategory.FLOOR) )
						{
							furniture_name = string.Format(
								StringTable.GetStringTable(StringTable.TableData.KCommonSetAndHold),
								element.name
							);
						}
					}
					else
					{
						furniture_name = element.name;
					}
				}

				// 反映
				m_name_label.text = furniture_name;

				// E位置更新
				m_e_label.gameObject.SetActive(m_meta_data.is_arranged && m_draw_e_mark);
			}
			get
			{
				return m_meta_data;
			}
		}

		/// <summary>
		/// Eマークを描画するかどうか
		/// </summary>
		private bool m_draw_e_mark = true;
		public bool draw_e_mark
		{
			set
			{
				m_draw_e_mark = value;
				// Before any metadata is set, visibility follows the flag alone; after that it
				// also needs is_arranged.
				m_e_label.gameObject.SetActive(m_meta_data != null ? 
									m_meta_data.is_arranged && m_draw_e_mark :
									m_draw_e_mark );
			}
		}

		/// <summary>
		/// True when the element's category shares any bit with category; for example, a FLOOR|WALL
		/// element passes a FLOOR filter. A null element never passes.
		/// </summary>
		public static bool CategoryFilter(object obj, byte category){
			var data = (BarMetaData)obj;
			var element = data.furniture.furniture_element;
			return element != null && (element.placement_category & category) > 0;
		}

		/// <summary>
		/// 配置済みか、所持数が多い順でソートする
		/// </summary>
		/// <param name="object1">比較するやつ1</param>
		/// <param name="object2">比較するやつ2</param>
		public static int GetOrderSort( System.Object object1, System.Object object2 )
		{
			var data1 = (BarMetaData)object1;
			var data2 = (BarMetaData)object2;

			// Arranged bars come first. Among bars with the same arranged state, the lower
			// furniture uid comes first; for example, uid 3 against uid 5 gives -2.
			if( data1.is_arranged && !data2.is_arranged ){
				return -1;
			}
			else if( !data1.is_arranged && data2.is_arranged ){
				return 1;
			}
			else{
				return (int)(data1.furniture.uid - data2.furniture.uid);
			}
		}

		/// <summary>
		/// 名前が経験値が無い順或いはあいうえお順
		/// </summary>
		/// <param name="object1">比較するやつ1</param>
		/// <param name="object2">比較するやつ2</param>
		public static int NameAZSort( System.Object object1, System.Object object2 )
		{
			var data1 = (BarMetaData)object1;
			var data2 = (BarMetaData)object2;
			var item1 = data1.furniture.item_element;
			var item2 = data2.furniture.item_element;

			if( data1.is_arranged && !data2.is_arranged ){
				return -1;
			}
			else if( !data1.is_arranged && data2.is_arranged ){
				return 1;
			}
			else if( item1 == null || item2 == null){
				return 0;
			}


			// Ordinal comparison of the hurigana readings, so the order follows character code
			// values, not culture rules.
			return string.CompareOrdinal(item1.hurigana, item2.hurigana);
		}

	}
}
