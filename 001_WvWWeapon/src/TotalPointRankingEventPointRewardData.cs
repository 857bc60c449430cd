/*
 * Reads point reward rows for total-point ranking events from a stream handed over by the
 * MasterData base. Each row has an event id, a reward id, a point threshold, a shop coin amount
 * and four item and count pairs. findArray collects an event's rows in file order. findNext scans
 * them for the first threshold above a given point total.
 */
using Torrelix;
using System.Collections.Generic;
using UnityEngine;

/**
 *	@file		TotalPointRankingEventPointRewardData.cs
 *	@brief		総合順位戦ランキングイベントポイント報酬データ
 *	@version	2015/07/06
 */

/// <summary>
/// 総合順位戦ランキングイベントポイント報酬データ.
/// </summary>
public class TotalPointRankingEventPointRewardData : MasterData<TotalPointRankingEventPointRewardElement>
{
	/*=============================================================*
	 *	public
	 *=============================================================*/
	#region public

	public TotalPointRankingEventPointRewardData() { }

	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		var _elements = elements = new TotalPointRankingEventPointRewardElement[element_count];

		for(int i=0;i<element_count;i++)
		{
			dis.seekElementAt(i);

			var element = _elements[i] = new TotalPointRankingEventPointRewardElement();
			element.eventID    	= dis.readInt();
			element.pointRewardID = dis.readInt();
			element.rewardPoint	= dis.readInt();
			element.rewardShopCoin	= dis.readInt();
            // Always four slots, each read as an int item followed by an int count.
            element.rewardItem     = new int[4];
            element.rewardItemNum  = new int[4];
            for (int ibox = 0; ibox < 4; ibox++)
            {
                element.rewardItem[ibox]          = dis.readInt();
                element.rewardItemNum[ibox]       = dis.readInt();
			}
		}
	}

	/// <summary>
	/// Returns the first row with the reward id, or null.
	/// </summary>
	public TotalPointRankingEventPointRewardElement find(int pointRewardID)
	{
		var _elements = elements;
		if (null == _elements) return null;
		
		for(int i=0,imax=_elements.Length;i<imax;++i)
		{
			if (_elements[i].pointRewardID == pointRewardID)
			{
				return _elements[i];
			}
		}
		
		return null;
	}

	/// <summary>
	/// 対象のイベントポイント報酬要素データを返す.
	/// </summary>
	/// <returns>配列</returns>
	/// <param name="eventID">イベントID.</param>
	public TotalPointRankingEventPointRewardElement[] findArray(int eventID)
	{
		var _elements = elements;
		// Null means no table is loaded; an empty array means the event has no rows.
		if (null == _elements) return null;

		var retList = new List<TotalPointRankingEventPointRewardElement>();

		for(int i=0,imax=_elements.Length;i<imax;++i)
		{
			if (_elements[i].eventID == eventID)
			{
				retList.Add(_elements[i]);
			}
		}
		
		return retList.ToArray();
	}

	/// <summary>
	/// 対象のイベントポイント報酬要素データの次のデータを返す.
	/// </summary>
	/// <returns>イベントポイント報酬データ</returns>
	/// <param name="point">ポイント</param>
	/// <param name="eventID">イベントID</param>
	public TotalPointRankingEventPointRewardElement findNext(int point, int eventID)
	{
		// This local array hides the field of the same name and holds only the rows of the given
		// event.
		TotalPointRankingEventPointRewardElement[] elements = findArray(eventID);
		
		if( elements == null || elements.Length <= 0 )
		{
			return null;
		}

		for(int i=0,imax=elements.Length;i<imax;++i)
		{
			// The comparison is strict and returns the first such row in file order. With
			// thresholds 100, 300 and 500, a point of 300 returns the 500 row and a point of 500
			// returns null. This is the next step only if rows are stored in ascending
			// rewardPoint.
			if( elements[i].rewardPoint > point )
			{
				return elements[i];
			}
		}
		
		return null;
	}

	#endregion	// public
}


/// <summary>
/// 総合順位戦ランキングイベント要素.
/// </summary>
public class TotalPointRankingEventPointRewardElement
{
	/*=============================================================*
	 *	public
	 *=============================================================*/
	#region public	

	public int		eventID;
	public int		pointRewardID;
	public int		rewardPoint;
	public int		rewardShopCoin;
	/// <summary>
	/// Null until Create sets both arrays to four entries.
	/// </summary>
	public int[]	rewardItem;
	public int[]	rewardItemNum;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public TotalPointRankingEventPointRewardElement()
	{
        eventID				= 0;
        pointRewardID		= 0;
        rewardPoint			= 0;
        rewardShopCoin		= 0;
        rewardItem			= null;
        rewardItemNum		= null;
	}

	/// <summary>
	/// Each slot is written as "[item:num]"; the item part is empty when either array is null.
	/// </summary>
	public override string ToString() {

		string rewardItemStr = string.Empty;
		if (rewardItem != null && rewardItemNum != null)
		{
			for(int i=0;i<rewardItem.Length;i++)
			{
				rewardItemStr += string.Format("[{0}:{1}]", rewardItem[i], rewardItemNum[i]);
			}
		}

        return string.Format("eventID:{0} pointRewardID:{1} rewardPoint:{2} shopCoin:{3} item:{4}\n", this.eventID, this.pointRewardID, this.rewardPoint, this.rewardShopCoin, rewardItemStr);
	}
	
	#endregion	// public	
}
