/*
 * Reads ranking reward rows for total-point ranking events from a stream handed over by the
 * MasterData base. Each row has an event id, a minimum and maximum rank, a shop coin amount and
 * four item and count pairs. findArray returns all rows of one event in file order.
 */
using Torrelix;
using System.Collections.Generic;
using UnityEngine;

/**
 *	@file		TotalPointRankingEventRankingRewardData.cs
 *	@brief		総合順位戦ランキングイベントランキング報酬データ
 *	@version	2015/07/06
 */

/// <summary>
/// 総合順位戦ランキングイベントランキング報酬データ.
/// </summary>
public class TotalPointRankingEventRankingRewardData : MasterData<TotalPointRankingEventRankingRewardElement>
{
	/*=============================================================*
	 *	public
	 *=============================================================*/
	#region public

	public TotalPointRankingEventRankingRewardData() { }

	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		var _elements = elements = new TotalPointRankingEventRankingRewardElement[element_count];

		for(int i=0;i<element_count;i++)
		{
			dis.seekElementAt(i);

			var element = _elements[i] = new TotalPointRankingEventRankingRewardElement();
			element.eventID    	= dis.readInt();
			element.rewardMinRank = dis.readInt();
			element.rewardMaxRank = dis.readInt();
			element.rewardShopCoin = dis.readInt();
            // Always four slots, each read as an int item followed by an int count.
            element.rewardItem	= new int[4];
			element.rewardItemNum = new int[4];
            for (int i2 = 0; i2 < 4; i2++)
            {
                element.rewardItem[i2] = dis.readInt();
                element.rewardItemNum[i2] = dis.readInt();
            }
		}
	}

	/// <summary>
	/// 対象のイベント報酬要素データを返す.
	/// </summary>
	/// <returns>配列</returns>
	/// <param name="eventID">イベントID.</param>
	public TotalPointRankingEventRankingRewardElement[] findArray(int eventID)
	{
		var _elements = elements;
		// Null means no table is loaded; an empty array means the event has no rows.
		if (null == _elements) return null;

		var retList = new List<TotalPointRankingEventRankingRewardElement>();

		for(int i=0,imax=_elements.Length;i<imax;++i)
		{
			if (_elements[i].eventID == eventID)
			{
				retList.Add(_elements[i]);
			}
		}
		
		return retList.ToArray();
	}

	#endregion	// public
}


/// <summary>
/// 総合順位戦ランキングイベント要素.
/// </summary>
public class TotalPointRankingEventRankingRewardElement
{
	/*=============================================================*
	 *	public
	 *=============================================================*/
	#region public

	public int		eventID;
	public int		rewardMinRank;
	public int		rewardMaxRank;
	public int		rewardShopCoin;
	/// <summary>
	/// Null until Create sets both arrays to four entries.
	/// </summary>
	public int[]	rewardItem;
	public int[]	rewardItemNum;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public TotalPointRankingEventRankingRewardElement()
	{
		eventID				= 0;
        rewardMinRank		= 0;
        rewardMaxRank		= 0;
        rewardShopCoin		= 0;
		rewardItem			= null;
		rewardItemNum		= null;
	}

	public override string ToString() {

		string rewardItemStr = string.Empty;
		if (rewardItem != null && rewardItemNum != null)
		{
			for(int i=0;i<rewardItem.Length;i++)
			{
				rewardItemStr += string.Format("[{0}:{1}]", rewardItem[i], rewardItemNum[i]);
			}
		}

		// The rank band is written as "min-max", for example "rank:1-10".
		return string.Format("eventID:{0} rank:{1}-{2} shopCoin:{3} item:{4}\n", this.eventID, this.rewardMinRank, this.rewardMaxRank, this.rewardShopCoin, rewardItemStr);
	}
	
	#endregion	// public
}
