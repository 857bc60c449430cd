/*
 * Loads recycle-shop products from a versioned binary master file and answers lookups by product,
 * sale flag, end time and purchasability. Create chooses a reader for the file version, then fills
 * one RecycleShopElement per row. A version 1 row holds everything a version 0 row does, followed
 * by a language CSV. Start and end times arrive as text, and ReadDateTime turns them into
 * DateTime. An empty string keeps the element's default year 1, and that year keeps isLimitedTime
 * false. findArray combines CheckBuy's time window with the locale permission check.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RecycleShopData : MasterData<RecycleShopElement>
{
	public RecycleShopData()
	{
	}

	override protected void Create(FileDataInputStream dis, short version, int element_count)
	{
		RecycleShopElement[] arr = elements = new RecycleShopElement[element_count];

		// Every version other than 1, including unknown ones, uses the version 0 reader.
		ReadExec readExec = GetVersionReadExec(version);

		RecycleShopElement item;
		for(int i=0; i<element_count; ++i)
		{
			// The stream is repositioned for row i before that row's fields are read.
			dis.seekElementAt(i);
			readExec(arr[i] = item = new RecycleShopElement(), dis);
		}
	}

	override protected ReadExec GetVersionReadExec(short version)
	{
		switch (version) 
		{
		case 0: return ReadExecVer0;
		case 1: return ReadExecVer1;
		}

		return ReadExecVer0;
	}

	/// <summary>
	/// Expects a "date time" pair separated by a space, with the date split on '/' and the time on
	/// ':'. A missing or empty part becomes 1, so "5/6/7 8:9" gives year 5, month 6, day 7,
	/// 08:09:01. Text with no space gives 0001-01-01 12:00:00, whose year keeps isLimitedTime
	/// false. int.Parse throws on a part that is not a number.
	/// </summary>
	System.DateTime ReadDateTime(ref string readTarget)
	{
		string[] tokens = readTarget.Split(' ');

		if(tokens.Length > 1)
		{
			string[] dateToken = tokens[0].Split('/');

			int year	= dateToken.Length > 0 && dateToken[0] != string.Empty ? int.Parse(dateToken[0]) : 1;
			int month	= dateToken.Length > 1 && dateToken[1] != string.Empty ? int.Parse(dateToken[1]) : 1;
			int day		= dateToken.Length > 2 && dateToken[2] != string.Empty ? int.Parse(dateToken[2]) : 1;

			string[] timeToken = tokens[1].Split(':');

			int hour	= timeToken.Length > 0 && timeToken[0] != string.Empty ? int.Parse(timeToken[0]) : 1;
			int minutes	= timeToken.Length > 1 && timeToken[1] != string.Empty ? int.Parse(timeToken[1]) : 1;
			int second	= timeToken.Length > 2 && timeToken[2] != string.Empty ? int.Parse(timeToken[2]) : 1;

			return new System.DateTime(year, month, day, hour, minutes, second);
		}

		return new System.DateTime(1, 1, 1, 12, 0, 0);
	}

	void ReadExecVer0(RecycleShopElement element, FileDataInputStream dis)
	{
		//商品ID
		element.productID = dis.readInt();
		//アイテムID
		element.itemID = dis.readInt();
		//交換に必要なレアポイント
		element.needPoint = dis.readInt();
		//開始時間(電子文字列)
		string dateTime = dis.readUtf8Len1();
		// An empty string skips parsing and leaves the constructor's default DateTime, which is
		// year 1.
		if(string.IsNullOrEmpty(dateTime) == false)
		{
			element.startDateTime = ReadDateTime(ref dateTime);
		}

		//終了時間(電子文字列)
		dateTime = dis.readUtf8Len1();
		if(string.IsNullOrEmpty(dateTime) == false)
		{
			element.endDateTime = ReadDateTime(ref dateTime);
		}

		//販売中かどうか
		element.isSale = dis.readBool();
	}

	/// <summary>
	/// A row read as version 0 leaves permitLangCSV null, because the constructor never sets it.
	/// </summary>
	void ReadExecVer1(RecycleShopElement element, FileDataInputStream dis)
	{
		ReadExecVer0(element, dis);
		element.permitLangCSV = dis.readUtf8Len1();
	}

	public RecycleShopElement find(int productID)
	{
		RecycleShopElement ele = null;
		// The result is captured by the hit callback, and ele stays null unless the base calls it.
		Find(hitsElement => ele = hitsElement, check => check.productID == productID);
		return ele;
	}

	public RecycleShopElement[] findSaleArray()
	{
		List<RecycleShopElement> list = null;
		// Only the sale flag is checked here; the start and end times are ignored.
		FindList(hitList => list = hitList, check => check.isSale);
		return list.ToArray();
	}

	public RecycleShopElement[] findLimitedTimeArray(System.DateTime date)
	{
		List<RecycleShopElement> list = null;
		// A row with no end time has year 1, so it is never after any real date and is left out.
		FindList(hitList => list = hitList, check => check.endDateTime > date);
		return list.ToArray();
	}

	public RecycleShopElement[] findArray(System.DateTime date)
	{
		List<RecycleShopElement> list = null;
		// A row is listed only when date falls inside its window by CheckBuy and isPermitLocal
		// accepts its language CSV.
		FindList(hitList => list = hitList, check => { return check.CheckBuy(ref date) && check.isPermitLocal;});
		return list.ToArray();
	}
}

/// <summary>
/// One exchange product: the item it gives, the point cost, an optional sale window, a sale flag
/// and an optional language CSV.
/// </summary>
public class RecycleShopElement
{
	//商品ID
	public int productID;
	//アイテムID
	public int itemID;
	//交換に必要なレアポイント
	public int needPoint;
	//開始時間(電子文字列)
	public System.DateTime startDateTime;
	//終了時間(電子文字列)
	public System.DateTime endDateTime;
	//販売中かどうか
	public bool isSale;

	/// <summary>
	/// 表示が許可されている言語のCSV
	/// 有償コインの消費は人目を憚る名目があるので国別の表示制限を行う機会を設けておく
	/// </summary>
	public string permitLangCSV;

	/// <summary>
	/// permitLangCSV is not set here; it stays null until a version 1 reader fills it.
	/// </summary>
	public RecycleShopElement()
	{
		productID		= 0;
		itemID			= 0;
		needPoint		= 0;
		startDateTime	= default(System.DateTime);
		endDateTime		= default(System.DateTime);
		isSale			= false;
	}

	/// <summary>
	/// 許可された地域かどうか？
	/// </summary>
	public bool isPermitLocal
	{
		get { return CommonUtilBase.CheckPermitLocale(permitLangCSV); }
	}

	public override string ToString()
	{
		return string.Format("productID : {0} itemID :{1} needPoint : {2} startDateTime : {3} endDateTime : {4} isSale: {5}", productID, itemID, needPoint, startDateTime, endDateTime, isSale);
	}

	/// <summary>
	/// 購入の有無チェックと現在時刻をDateTimeで渡して計算を行う
	/// </summary>
	public bool CheckBuy(ref System.DateTime time)
	{
		//最終販売日時のチェック
		if(isLimitedTime)
		{
			// Only rows with a real end time get an upper bound, and the end instant is already
			// closed: an end of 10:00 checked at 10:00 gives false.
			if(endDateTime <= time)
			{
				return false;
			}
		}

		//販売開始時間のチェック
		if(startDateTime >= time)
		{
			// The start instant is excluded too, so buying needs start < time. An unset start
			// (year 1) passes for any later time.
			return false;
		}

		return true;
	}

	public bool isLimitedTime
	{
		get
		{
			// Both an unset end and ReadDateTime's fallback have year 1, so both count as
			// unlimited; any end year of 3 or more counts as limited.
			return endDateTime.Year > 2;
		}
	}
}
