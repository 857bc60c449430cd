/*
 * Holds one tournament row and works out its schedule from preliminary_start_date,
 * finals_start_date and the day counts. Every period check tests a half-open window [start, end).
 * Entry runs from entry_period days before the preliminary date until one hour before it. The
 * preliminary runs from that hour to preliminary_held_days after the date. Finals last
 * finals_held_days, and reward acceptance runs reward_acceptance_period days after the finals end.
 * The round methods add each preliminary_tournament_rounds offset to the preliminary date, treat
 * each round as battle_time minutes long, and need tournament_process set.
 */
using System;

//スポーツ大会要素クラスです
public class SportElement
{
    //トーナメント種類の定数です
    public enum TournamentType : byte
    {
        kPvP = 1,   //!< 個人戦。
        kGvG = 2,   //!< 団体戦。
    }
    //スポーツ大会番号
    public int					tournament_no;
	//トーナメントタイプ
	public Byte					tournament_type;
	//スポーツ大会名称
	public String				tournament_name;
	//スポーツ大会工程番号
	public Int32				process_no;
	//スポーツ大会工程
	public SportProcessElement	tournament_process;
	//発表日(日)
	public Int32				announcement_dates;
	//募集期間(日)
	public Int32				entry_period;
	//報酬受け取り期間(日)
	public Int32				reward_acceptance_period;
	//予選開催日
	public DateTime				preliminary_start_date;
	//予選開催日数
	public Int32				preliminary_held_days;
	//決勝開催日
	public DateTime				finals_start_date;
	//決勝開催日数
	public Int32				finals_held_days;
    /// <summary>
    /// This is the number of days, counted from the opening of entry, during which
    /// IsEntryCancelPeriod returns true.
    /// </summary>
    public Int32                entry_cancel_period;
	/// <summary>
	/// 予選開始時刻 
	/// 
	/// エントリー画面などに表示する時刻用
	/// </summary>
	public DateTime preliminary_start_time{get{ return preliminary_start_date.Add( tournament_process.preliminary_tournament_rounds[0]);}}

    // スポーツ大会のエントリー不可期間
    public bool IsEntryCancelPeriod(DateTime now_time)
    {
        // With entry_period 7 and entry_cancel_period 2, the window runs from 7 days to 5 days
        // before the preliminary date.
        var st = preliminary_start_date.Add(new TimeSpan(-entry_period, 0, 0, 0));
        var et = preliminary_start_date.Add(new TimeSpan(-entry_period + entry_cancel_period, 0, 0, 0));
        return st <= now_time && now_time < et;
    }

    //スポーツ大会のエントリー期限内エントリー期間かの算出
	public Boolean IsEntryPeriod( DateTime now_time){
		DateTime	pre_time_s = preliminary_start_date.Add(new TimeSpan( -entry_period, 0, 0, 0));
		// With three arguments TimeSpan counts hours, so entry closes one hour before
		// preliminary_start_date, exactly where IsPreliminaryPeriod opens.
		DateTime	pre_time_e = preliminary_start_date.Add(new TimeSpan( -1, 0, 0 ));
		return ((pre_time_s <= now_time) && (now_time < pre_time_e));
	}
	//予選期間か
	public Boolean IsPreliminaryPeriod( DateTime now_time){
		// Opening one hour early joins this window to the end of entry with no gap.
		DateTime	pre_time_s = preliminary_start_date.Add( new TimeSpan( -1, 0, 0 ));
		DateTime	pre_time_e = preliminary_start_date.Add( new TimeSpan( preliminary_held_days, 0, 0, 0 ));
		return ((pre_time_s <= now_time) && (now_time < pre_time_e));
	}
	
	//決勝期間か
	public Boolean IsFinlasPeriod( DateTime now_time){
		DateTime	fins_time_s = (finals_start_date);
		DateTime	fins_time_e = finals_start_date.Add( new TimeSpan( finals_held_days, 0, 0, 0 ));
		
		return ((fins_time_s <= now_time) && (now_time < fins_time_e));
	}
	//報酬受け取り期間か
	public Boolean IsRewardAcceptancePeriod( DateTime now_time){
		// The reward window opens when the finals end. With finals of 3 days and rewards of 7
		// days, it covers days 3 to 10 after finals_start_date.
		DateTime	reward_time_s = finals_start_date.Add(new TimeSpan(finals_held_days, 0, 0, 0));
		DateTime	reward_time_e = reward_time_s.Add(new TimeSpan(reward_acceptance_period, 0, 0, 0));

		return ((reward_time_s <= now_time) && (now_time < reward_time_e));
	}
	//スポーツ大会が開始されているか
	public Boolean IsDoringCompetition(DateTime now_time){
		foreach(var it in this.tournament_process.preliminary_tournament_rounds){
			DateTime	st = preliminary_start_date.Add(it);
			// In the three-argument TimeSpan, the middle argument is minutes, so battle_time is in
			// minutes.
			DateTime	et = st.Add(new TimeSpan(0, tournament_process.battle_time, 0));
			
			if( st <= now_time && now_time< et ) {
				return true;
			}
		}
		return false;
	}

	//次の対戦開始時刻を算出する
	public DateTime GetNextBattleStartTime(DateTime now_time){
		// Returns the first round start at or after now_time. The scan relies on the rounds being
		// listed in time order.
		for (int index=0; index< tournament_process.preliminary_tournament_rounds.Length; index++) {
			DateTime st = preliminary_start_date + tournament_process.preliminary_tournament_rounds [index];

			if (now_time <= st) {
				return st;//次の対戦開始時刻が見つかった
			}
		}
		// Once every round has started, the last round's start is returned even though it is
		// already past.
		return preliminary_start_date + tournament_process.preliminary_tournament_rounds[tournament_process.preliminary_tournament_rounds.Length - 1];
	}
	
	//対戦中の対戦終了時刻を算出する
	public DateTime GetNowBattleEndTime(DateTime now_time){
		foreach(var it in this.tournament_process.preliminary_tournament_rounds){
			DateTime st = preliminary_start_date + it;
			DateTime et = st.Add( new TimeSpan(0, tournament_process.battle_time, 0) );
			
			if( st <= now_time && now_time< et ){
				//この対戦は開始されて（時刻は過ぎて）いるが終了はしていない
				return et;
			}
		}
		// When no round is in progress, the result is the last round's end, whether now_time falls
		// before, between or after the rounds.
		return (preliminary_start_date + tournament_process.preliminary_tournament_rounds[tournament_process.preliminary_tournament_rounds.Length-1]).Add( new TimeSpan(0, tournament_process.battle_time, 0) );
	}
	
	//突入後の何回戦かを算出
	public Int32 GetNowRoundNumber(DateTime now_time){
		for(int i=0; i<tournament_process.preliminary_tournament_rounds.Length; i++){
			TimeSpan ts =  tournament_process.preliminary_tournament_rounds[i];
			DateTime st = preliminary_start_date + ts;
			DateTime et = st.Add(new TimeSpan(0, tournament_process.battle_time, 0));
			
			
			// Only end times are compared, so a time before a round or between rounds reports the
			// next round's number. With eight rounds, any time before the first ends gives 1, and
			// after the eighth ends gives 0.
			if(now_time < et){
				return i + 1;//0スタートを1スタートに変換する
			}
			
		}
		//全対戦が終了している
		return 0;
	}
    
}
