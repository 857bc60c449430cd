/*
 * Tracks a countdown as a local finish time. rest_time is the finish time minus now, clamped so it
 * never goes below zero. The countdown can be set from a duration or from a finish time and
 * current time taken on another clock.
 */
using System;

//-------------------------------------------------------------------------
/// 残り時間
public class RestTime
{
    /// <summary>
    /// Defaults to DateTime.MinValue, so a new instance reports zero time left.
    /// </summary>
    private System.DateTime m_finish_time;

    //-------------------------------------------------------------------------
    /// コンストラクタ
    public RestTime()
    {
    }

    //-------------------------------------------------------------------------
    /// 残り時間を取得
    public System.TimeSpan rest_time
    {
        get
        {
            System.TimeSpan result = this.m_finish_time - System.DateTime.Now;
            // For example, a finish time 5 s ago gives -5 s, which is returned as 0.
            if (result.TotalSeconds < 0)
            {
                result = new System.TimeSpan(0, 0, 0);
            }
            return result;
        }
    }

    //-------------------------------------------------------------------------
    /// 残り時間を設定
    public void SetRestTime(System.TimeSpan rest_time)
    {
        this.m_finish_time = System.DateTime.Now + rest_time;
    }

    //-------------------------------------------------------------------------
    /// 終了時刻と現在時刻から残り時間を設定
    public void SetRestTime(System.DateTime finish_time, System.DateTime now_time)
    {
        // Only the difference between the two times is used. For example, a finish time of 12:00
        // and a now of 11:50 on the server set the finish 10 minutes after the device's current
        // time.
        this.m_finish_time = System.DateTime.Now + (finish_time - now_time);
    }
};
