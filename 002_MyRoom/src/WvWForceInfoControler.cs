/*
 * Caches the data of the three WvW forces and offers static helpers that map a force number to its
 * display name and icon sprite name. UpdateForceInfo is a coroutine that rebuilds the whole cache
 * from the server response, so the instance getters only see data once it has finished; a null
 * response leaves the cache empty.
 */
using UnityEngine;
using System.Collections;

//各軍の情報を管理
public class WvWForceInfoControler
{
	/// <summary>
	/// Keyed by force_no from the server; the eGroupKind overloads reach it by casting the enum to
	/// int.
	/// </summary>
	private CompactDictionary<int, WvWForceInfo> m_ForceInfos;

	//Accessor
	public CompactDictionary<int, WvWForceInfo> ForceInfos{get{ return m_ForceInfos;}}
	public WvWForceInfo RedForce{get{ return GetForceInfo (WvWPrepareWindow.eGroupKind.Red);}}
	public WvWForceInfo BlueForce{get{ return GetForceInfo (WvWPrepareWindow.eGroupKind.Blue);}}
	public WvWForceInfo GreenForce{get{ return GetForceInfo (WvWPrepareWindow.eGroupKind.Green);}}
	public static string RedName{get{ return GetForceName(WvWPrepareWindow.eGroupKind.Red);}}
	public static string BlueName{get{ return GetForceName(WvWPrepareWindow.eGroupKind.Blue);}}
	public static string GreenName{get{ return GetForceName(WvWPrepareWindow.eGroupKind.Green);}}

	public WvWForceInfoControler()
	{
		m_ForceInfos = new CompactDictionary<int, WvWForceInfo> ();
	}

	public WvWForceInfo GetForceInfo(int forceNo)
	{
		return m_ForceInfos[forceNo];
	}
	public WvWForceInfo GetForceInfo(WvWPrepareWindow.eGroupKind forceNo)
	{
		return GetForceInfo ((int)forceNo);
	}

	public IEnumerator UpdateForceInfo()
	{
		yield return CommonApi.WvWGetforceInfo (dst => {
			//更新
			m_ForceInfos.Clear();
			if (dst != null)
			{
				foreach (var info in dst)
				{
					m_ForceInfos.Add (info.force_no, info);
				}
			}
		});
	}

	//-------------------
	//static function

	//陣営名を取得
	public static string GetForceName(int forceNo)
	{
		switch (forceNo) 
		{
		case 1:
			//赤
			return StringTable.GetStringTable(StringTable.TableData.ST_WVW_RED_FORCE);
		case 2:
			//青
			return StringTable.GetStringTable(StringTable.TableData.ST_WVW_BLUE_FORCE);
		case 3:
			//緑
			return StringTable.GetStringTable(StringTable.TableData.ST_WVW_GREEN_FORCE);
		default:
			// Numbers other than 1 to 3 give an empty name rather than an error.
			return string.Empty;
		}
	}
	public static string GetForceName(WvWPrepareWindow.eGroupKind forceNo)
	{
		return GetForceName ((int)forceNo);
	}

	//陣営分のアイコンのスプライト名を取得
	public static string GetForceIconName (int forceNo, int rank_id = 0)
	{
		// Undefined numbers return empty instead of being cast to an out-of-range enum value.
		if (System.Enum.IsDefined (typeof(WvWPrepareWindow.eGroupKind), forceNo)) 
		{
			return GetForceIconName((WvWPrepareWindow.eGroupKind)forceNo, rank_id);
		}
		else 
		{
			return string.Empty;
		}
	}
	public static string GetForceIconName(WvWPrepareWindow.eGroupKind forceType, int rank_id = 0)
	{
		string icon_name = string.Empty;

		var wvw_rank = GlobalResources.GLOBAL_RESOURCES.wvwRankData;
		// Example: rank_id 3 that exists and is not default gives the prefix Rank02, so with Blue
		// the result is Rank02Blue; a missing or default rank gives the Zero prefix, such as
		// ZeroBlue.
		if (wvw_rank.IsExist (rank_id) && !wvw_rank.IsDefault (rank_id)) 
		{
			icon_name += string.Format ("Rank0{0}", rank_id - 1);
		}
		else 
		{
			icon_name += "Zero";
		}

		// A force outside the three cases leaves only the rank prefix.
		switch (forceType) 
		{
		case WvWPrepareWindow.eGroupKind.Red:
			icon_name += "Red";
			break;
		case WvWPrepareWindow.eGroupKind.Blue:
			icon_name += "Blue";
			break;
		case WvWPrepareWindow.eGroupKind.Green:
			icon_name += "Green";
			break;
		}

		return icon_name;
	}
	public static string GetForceIconName(WvWPrepareWindow.eGroupKind forceNo)
	{
		// Rank 0 gives the Zero prefix unless rank 0 exists in the rank data and is not default.
		return GetForceIconName ((int)forceNo, 0);
	}
}
