/*
 * Holds lists of gacha offers and a stored revision string, and reports a purchase deadline for
 * the beginner offers, measured against server time. GetBeginnerCategoryLimitTime hands the
 * beginner list to GetCategoryLimitTime, which returns false for a null or empty list and
 * otherwise asks SearchCategoryLimitTime to scan the purchase end dates. A date reaches the caller
 * only when that search returns true with a non-null value. CheckRivision lets callers detect a
 * changed revision string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PaidShop;

public class NoticeSaleManager
{
	public NoticeSaleIcon saleIcon { get; set; }
	public enum NoticeType
	{
		/// <summary> 初心者ガチャ </summary>
		BEGINNER,
		/// <summary> イベントガチャ </summary>
		EVENT,
	};

	/// <summary>
	/// Last value passed to CheckRivision; only that method writes it.
	/// </summary>
	private string revisionInfo = string.Empty;

	/// <summary>
	/// 初心者応援ガチャ/イベントの情報
	/// </summary>
	public List<PaidShop.GachaDetailInfo> allGachaInfoList = null;
	/// <summary>
	/// While this is null or empty, GetBeginnerCategoryLimitTime returns false without calling its
	/// callback.
	/// </summary>
	public List<PaidShop.GachaDetailInfo> beginnerGachaInfoList = null;
	

	public NoticeSaleManager()
	{
	}

	/// <summary>
	/// Stores the argument and returns true only when it differs from the stored value, so calling
	/// with "a" twice gives true, then false.
	/// </summary>
	public bool CheckRivision(string checkRevision)
	{
		if (revisionInfo != checkRevision)
		{
			revisionInfo = checkRevision;
			return true;
		}
		return false;

	}



	public bool GetBeginnerCategoryLimitTime(Action<DateTime?> dst)
	{
		return GetCategoryLimitTime( (time) => {
			dst(time);
		} , beginnerGachaInfoList );
	}



    //================================================================-
    private bool GetCategoryLimitTime(Action<DateTime?> dst, List<PaidShop.GachaDetailInfo> targetList)
    {
		if (targetList == null)
			return false;

		if (targetList.Count <= 0)
			return false;

        // SearchCategoryLimitTime calls its callback exactly once, in either branch, so this holds
        // fast or slowest.
        DateTime? limitTime = null;

		bool result = SearchCategoryLimitTime( (time) => { limitTime = time; } , targetList );
        if (!result)
            return false;
            
        if (limitTime == null)
            return false;

        dst(limitTime.Value);

		return true;
	}

    //================================================================-
    /// <summary>
    /// カテゴリの購入期限が現在日時より未来か否か
    /// </summary>
    private bool SearchCategoryLimitTime( Action<DateTime?> dst , List<PaidShop.GachaDetailInfo> targetList )
    {
        
		DateTime?	fast		= null;
		DateTime?	slowest		= null;
		// Deadlines are compared against server time from SceneManager.
		DateTime	now			= SceneManager.serverTimeManager.SeverTime;

        bool exist = false;
        
	    // Seeds slowest with the last non-null end date, so the second loop compares against a
	    // real date.
	    for(int i=0; i < targetList.Count; i++)
	    {
            if( targetList[ i ].purchase_end_date != null)
            {
                slowest = targetList[ i ].purchase_end_date;
                exist = true;
            }
	    }
	    
	    for(int i=0; i < targetList.Count; i++)
	    {
            if( targetList[ i ].purchase_end_date == null)
                continue;
            
	        // fast is replaced while unset or once it has reached slowest, and slowest climbs to
	        // the largest date. With dates 10 then 5, the seed is 5; the first pass sets fast to
	        // 10 and slowest to 10, the second sets fast to 5.
	        if( ( fast == null && slowest != null ) || ( fast >= slowest ) )
	        {
	            fast = new DateTime?( targetList[ i ].purchase_end_date.Value );
	        }
	        
	        if( slowest <= targetList[ i ].purchase_end_date)
	        {
	            slowest = targetList[ i ].purchase_end_date;
	        }
	    }
	    
	    // When no offer has an end date, or the latest one is at or before server time, this
	    // returns false and hands back slowest. It returns true while the latest deadline is
	    // still after server time.
	    bool isUnlimted = slowest == null || now >= slowest ;

        if( isUnlimted )
        {
            dst( slowest );
            return false;
        }

        // The first non-null date always sets fast, so it is non-null here.
        dst( fast );
        return true;
	}

}
