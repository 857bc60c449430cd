/*
 * Reads total-point ranking events from a stream handed over by the MasterData base. Each event
 * has an id, a name, start and end timestamps and a list of bonus items. Empty or unparsable
 * timestamps become year 1. The bonus string is split on ';' into entries, and each entry is split
 * on a space into item number and rate. find returns the first event with a given id, and
 * findFromTime returns the first event whose half-open window contains the given time.
 */
using Torrelix;
using System;
using System.Collections.Generic;
using UnityEngine;

/**
 *	@file		TotalPointRankingEventData.cs
 *	@brief		総合順位戦ランキングイベントデータ
 *	@version	2015/11/13
 */

/// <summary>
/// 総合順位戦ランキングイベントデータ.
/// </summary>
public class TotalPointRankingEventData : MasterData<TotalPointRankingEventElement>
{
	/*=============================================================*
	 *	public
	 *=============================================================*/
	#region public

	public TotalPointRankingEventData()
	{
	}

	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		// The new array is stored in the base field and also kept in a local alias for the loop.
		var _elements = elements = new TotalPointRankingEventElement[element_count];

		for(int i=0;i<element_count;i++)
		{
			dis.seekElementAt(i);

			var element = _elements[i] = new TotalPointRankingEventElement();
			element.eventID   	= dis.readInt();
			element.eventName 	= dis.readUtf8Len1();
			element.startDate   = new DateTime(1,1,1,0,0,0);
			string startDateStr = dis.readUtf8Len1();
			if(startDateStr != string.Empty) {
				if(!DateTime.TryParseExact(startDateStr, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out element.startDate )){
					element.startDate = new DateTime(1,1,1,0,0,0);
				}
			}
			// An empty or bad end date stays at year 1, so findFromTime can never select that
			// event.
			element.endDate   	= new DateTime(1,1,1,0,0,0);
			string endDateStr	= dis.readUtf8Len1();
			if(endDateStr != string.Empty) {
				if(!DateTime.TryParseExact(endDateStr, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out element.endDate)){
					element.endDate = new DateTime(1,1,1,0,0,0);
				}
			}	

			// ; : item no、半角空白、レート、;
			string bonusItemDataStr = dis.readUtf8Len1();
			// "101 1.5;202 0.5;" gives three pieces, and the empty last piece is skipped below. An
			// empty string therefore yields an empty bonus array, not null.
			string[] bonusItemDataStrList = bonusItemDataStr.Split(';');

			if(bonusItemDataStrList != null && bonusItemDataStrList.Length > 0)
			{
				var bonusItemList = new List<TotalPointRankingEventElement.BonusItemData>();

				for(int j=0;j<bonusItemDataStrList.Length;++j)
				{
					var itemStr = bonusItemDataStrList[j];
					// The split is on a single space, so "101  1.5" gives ["101", "", "1.5"]. The
					// empty second part then fails to parse and the rate becomes 0.
					string[] valueStr = itemStr.Split(' ');

					if(valueStr != null && valueStr.Length > 1)
					{
						// スペース前から収斂
						int itemNo = 0;
						// A non-numeric item number becomes 0, but the entry is still added.
						if(!int.TryParse(valueStr[0], out itemNo))
						{
							itemNo = 0;
						}
						// スペース後から収斂
						float rate = 0.0f;
						// float.TryParse uses the invariant culture, so the decimal separator
						// does not depend on the device locale.
						if(!float.TryParse(valueStr[1], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out rate))
						{
							rate = 0.0f;
						}

						// データ作成
						TotalPointRankingEventElement.BonusItemData bidata = new TotalPointRankingEventElement.BonusItemData();
						bidata.itemNo = itemNo;
						bidata.bonusRate = rate;
						bonusItemList.Add(bidata);
					}
				}
				// 配列として格納
				element.bonusItemDataList = bonusItemList.ToArray();
			}

			//多言語対応 ここから
			if (StringTable.languageType != LanguageType.Japanese)
			{
				string inputWord;
				if(StringTable.XlsDataDictionary.TryGetValue("TotalPointRankingEvent" + element.eventID + "_1",out inputWord))
				{ //イベント名
					element.eventName = inputWord;
				}
			}
			//多言語対応 ここまで
		}
	}


	/// <summary>
	/// Linear scan that returns the first matching id, or null when nothing is loaded or nothing
	/// matches.
	/// </summary>
	public TotalPointRankingEventElement find(int eventID)
	{
		var _elements = elements;
		if (null == _elements) return null;

		for(int i=0,imax=_elements.Length;i<imax;++i)
		{
			if (_elements[i].eventID == eventID)
			{
				return _elements[i];
			}
		}

		return null;
	}

	/// <summary>
	/// The start is inclusive and the end exclusive; when windows overlap, the earlier row in the
	/// array wins.
	/// </summary>
	public TotalPointRankingEventElement findFromTime(DateTime nowTime)
	{
		var _elements = elements;
		if (null == _elements) return null;

		for(int i=0,imax=_elements.Length;i<imax;++i)
		{
			if( nowTime >= _elements[i].startDate && nowTime < _elements[i].endDate)
			{
				return _elements[i];
			}
		}

		return null;
	}

	#endregion	// public

}


/// <summary>
/// 総合順位戦ランキングイベント要素.
/// </summary>
public class TotalPointRankingEventElement
{
	/*=============================================================*
	 *	public
	 *=============================================================*/
	#region public

	/// <summary>
	/// イベントボーナスアイテムデータ.
	/// </summary>
	public class BonusItemData
	{
		/// <summary>
		/// アイテムNo.
		/// </summary>
		public int 		itemNo;
		/// <summary>
		/// ボーナス割合.
		/// </summary>
		public float 	bonusRate;
	}

	public int						eventID;
	public string					eventName;
	public DateTime					startDate;
	public DateTime					endDate;
	/// <summary>
	/// Create always sets this, possibly to an empty array. It stays null only for elements built
	/// elsewhere.
	/// </summary>
	public BonusItemData[]			bonusItemDataList;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public TotalPointRankingEventElement()
	{
		eventID					= 0;
		eventName				= string.Empty;
		startDate				= new DateTime( 1, 1, 1, 0, 0, 0 );
		endDate					= new DateTime( 1, 1, 1, 0, 0, 0 );
		bonusItemDataList		= null;
	}

	/// <summary>
	/// Bonus items are written as "no:rate," inside brackets, so each entry, including the last,
	/// ends with a comma.
	/// </summary>
	public override string ToString() {

		string bonusItemStr = "[";
		if(bonusItemDataList != null && bonusItemDataList.Length > 0)
		{
			for(int i=0;i<bonusItemDataList.Length;i++)
			{
				bonusItemStr += string.Format( "{0}:{1},", bonusItemDataList[i].itemNo, bonusItemDataList[i].bonusRate );
			}
		}
		bonusItemStr += "]";

		return string.Format( "eventID:{0} eventName:{1} startDate:{2} endDate:{3} bonusItem:{4}\n", this.eventID, this.eventName, this.startDate, this.endDate, bonusItemStr );
	}

	#endregion	// public
}
