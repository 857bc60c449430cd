/*
 * A shop row that shows a furniture item's name and purchase price, looked up by the id in its
 * metadata.
 */
namespace MyRoom
{
	/// <summary>
	/// 家具購入用の装飾用黒い棒.
	/// </summary>
	public class FurnitureBuyBar : HighlightBarBase
	{
		[UnityEngine.SerializeField] private UILabel m_name_label;
		[UnityEngine.SerializeField] private UILabel m_price_label;

		public override object MetaData
		{
			set
			{
				// Stored before the lookup, so the getter returns the new value even when the
				// labels below are not updated.
				this.m_meta_data = (BarMetaData)value;
				var shopitemdata = GlobalResources.GLOBAL_RESOURCES.myRoomShopItemData.Find( this.m_meta_data.id );

				// If no shop entry or item is found, the labels keep their previous text.
				if( shopitemdata == null ){ return; }

				var item = shopitemdata.item_element;

				if( item == null ){ return; }

				this.m_name_label.text = item.jpName;

				// The price is put into a format string taken from the string table.
				this.m_price_label.text = string.Format( StringTable.GetStringTable( StringTable.TableData.TABLE_CALENDAR ),
				                                         shopitemdata.purchase_price );
			}
			get
			{
				return m_meta_data;
			}
		}

		private BarMetaData m_meta_data;

		public class BarMetaData
		{
			public int  id;

			public BarMetaData()
			{
			}

			public BarMetaData( int id )
			{
				this.id = id;
			}
		}
	}
}
