/*
 * Counts how many shortening items are held across the bag and warehouse lists, and turns a
 * build's finish time into how many of those items can still help and what the finish time becomes
 * after using some. Each item counts as shorteningItemInfo.generalValue1 minutes.
 * shorteningItemInfo and selectFinishTime must be set before the counting methods are called.
 */
using System;
using System.Collections.Generic;

namespace MyRoom
{
	public class FurnitureBuildManager 
	{
		private List<InventoryListResponsePacket.Bag> _bagList;
		private List<InventoryListResponsePacket.Bag> _warehouseList;
		private DateTime _selectFinishTime;
		private DateTime _usedRemainingTime;

		/// <summary>
		/// Created empty on first read, so callers can fill it without a null check.
		/// </summary>
		public List<InventoryListResponsePacket.Bag> bagList { get { return _bagList ?? ( _bagList = new List<InventoryListResponsePacket.Bag>() ); } }
		
		public List<InventoryListResponsePacket.Bag> warehouseList { get { return _warehouseList ?? ( _warehouseList = new List<InventoryListResponsePacket.Bag>() ); } }
		
		public ItemElement shorteningItemInfo { get; set; }
		
		public int selectSlotIdx { get; set; }
		
		public DateTime selectFinishTime { set { _selectFinishTime = value; } }

		public TimeSpan remainingTime { get { return ( _selectFinishTime - DateTime.Now ); } }

		public DateTime usedRemainingTime { get { return _usedRemainingTime; } }
		
		public int buyUseShorteningAmount { get; set; }
		
		public int GetPossessionShorteningItemNum()
		{
			var result = 0;
			
			result += GetShorteningItemNum( bagList );
			result += GetShorteningItemNum( warehouseList );
			
			return result;
		}
		
		private int GetShorteningItemNum( List<InventoryListResponsePacket.Bag> list )
		{
			var result = 0;
			for( var i = 0; i < list.Count; i++ )
			{
				var baggage = list[ i ];
				
				// Adds up every matching entry's itemCount, so an item split over several entries
				// is counted in full.
				if( baggage.itemNo != shorteningItemInfo.itemNo ){ continue; }
				
				result += baggage.itemCount;
			}
			return result;
		}
		
		public int GetAvailableShorteningItemNum()
		{
			var result = 0;
			
			var time = new TimeSpan( 0, shorteningItemInfo.generalValue1, 0 );
			
			var selectFinishTime = _selectFinishTime;
			// Counts the whole or partial steps before the finish time reaches now. Example:
			// finish 25 minutes ahead with 10 minutes per item gives 25, 15, 5, then -5, so 3. A
			// finish time already past gives 0.
			while( selectFinishTime > DateTime.Now )
			{
				result++;
				selectFinishTime -= time;
			}
			
			return result;
		}
		
		public void SetUseShorteningNum( int num )
		{
			var _time = new TimeSpan( 0, shorteningItemInfo.generalValue1 *  num, 0 );
			// Example: 2 items of 10 minutes move the finish time back 20 minutes.
			_usedRemainingTime = ( _selectFinishTime - _time );
		}
	}
}
