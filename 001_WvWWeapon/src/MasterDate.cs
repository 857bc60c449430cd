using System;
using System.Globalization;

/// <summary>
/// Dates in the tables: "yyyyMMddHHmm" (or "yyyyMMdd"); an empty or unreadable cell is no date.
/// </summary>
public static class MasterDate
{
	public static DateTime? Parse(string text)
	{
		DateTime date;
		if (DateTime.TryParseExact(text, new string[] { "yyyyMMddHHmm", "yyyyMMdd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
		{
			return date;
		}
		return null;
	}

	/// <summary>
	/// True when now lies in [start, end); a missing bound is open.
	/// </summary>
	public static bool InPeriod(DateTime? start, DateTime? end, DateTime now)
	{
		return (!start.HasValue || start.Value <= now) && (!end.HasValue || now < end.Value);
	}
}
