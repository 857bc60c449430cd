/*
 * Loads campaign rows, each with an id, a time window and four float values, and finds a row by
 * id. Dates are text in the exact form yyyy/MM/dd HH:mm:ss. An empty or unmatched start becomes
 * DateTime's minimum, and an unmatched end becomes the latest whole second DateTime can hold. A
 * row missing both dates is therefore open at both ends.
 */
using UnityEngine;
using System;

public class RoutineCampaignData : MasterData<RoutineCampaignElement>
{
	public RoutineCampaignData()
	{
	}

	override protected void Create(FileDataInputStream dis, short version, int element_count)
	{
		RoutineCampaignElement[] arr = elements = new RoutineCampaignElement[element_count];

		string dateStr = null;
		string dateFormat = "yyyy/MM/dd HH:mm:ss";

		for(int i=0; i<element_count; ++i)
		{
			dis.seekElementAt(i);
			var s = arr[i] = new RoutineCampaignElement();

			s.id = dis.readInt();

			//開始日時.
			dateStr = dis.readUtf8Len1();
			// The invariant culture supplies the '/' and ':' separators used
			// when matching these strings.
			if (string.IsNullOrEmpty(dateStr) || !DateTime.TryParseExact(dateStr, dateFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out s.startDate)) {
				// TryParseExact leaves the default value on failure, so the fallback is set
				// explicitly. A single-digit month or day does not match MM or dd and also ends up
				// here.
				s.startDate = new DateTime(1, 1, 1, 0, 0, 0);
			}

			//終了日時.
			dateStr = dis.readUtf8Len1();
			if(string.IsNullOrEmpty(dateStr) || !DateTime.TryParseExact(dateStr, dateFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out s.endDate)) {
				// This fallback differs from the start's: it opens the window to the latest
				// representable second.
				s.endDate = new DateTime(9999, 12, 31, 23, 59, 59);
			}

			s.expMagnification = dis.readFloat();
			s.jexpMagnification = dis.readFloat();
			s.moneyMagnification = dis.readFloat();
			s.dpMagnification = dis.readFloat();
		}
	}

	//対象となるキャンペーンの取得
	public RoutineCampaignElement Find(int id)
	{
		var elementArray = elements;
		// Before anything is loaded this gives null, and an unknown id gives null after a full
		// scan.
		if (elementArray == null) {
			return null;
		}

		for (int i = 0; i < elementArray.Length; i++) {
			if (elementArray [i].id == id) {
				return elementArray [i];
			}
		}

		return null;
	}
}

/// <summary>
/// Debuggers show each row by its id only.
/// </summary>
[System.Diagnostics.DebuggerDisplay("Id = {id}")]
public class RoutineCampaignElement
{
	public int id;
	public DateTime startDate;
	public DateTime endDate;

	public float expMagnification;
	public float jexpMagnification;
	public float moneyMagnification;
	public float dpMagnification;

	public RoutineCampaignElement()
	{
	}
}
