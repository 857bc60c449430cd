using System;

//スポーツ大会工程エレメントクラスです
public class SportProcessElement
{
    //スポーツ大会工程番号
    public int		tournament_process_no;
	//トーナメントタイプ
	public Byte	tournament_type;
	//受付MAP
	public Int32	recipt_map;
	//編成MAP
	public Int32	edit_map;
	//予選待機MAP
	public Int32	preliminary_waiting_map;
    public Int32 inspe_map;
	//団体戦登録団体数上限
	public Int32  team_max_limit;
	//予選MAP
	public Int32	period_limit;
	//戦闘タイプ
	public Byte	battle_type;
	//戦闘MAP
	public Int32	battle_map;
	//戦闘時間(分)
	public Int32	battle_time;
	//予選戦闘組数(予選走)
	public Int32	battle_team_count;
	//予選戦闘人数(予選場)
	public Int32	team_member_max;
	//団体戦予備人数
	public Int32	sub_member_max;
	//予選各ラウンド開始タイム
	public TimeSpan[]	preliminary_tournament_rounds;	//8枠
	//団体戦・規約補足文
	public String		not_individual_entry_notes;
	//個人戦・規約補足文
	public String		not_team_entry_notes;
	//予選エントリー期間中
	public String		pre_entry_description;
	//予選期間中
	public String		preliminary_description;
	//本戦期間中
	public String		finals_description;
	
    /// <summary>
    /// Fields absent from older file versions keep defaults: description strings stay null below
    /// version 1 and sub_member_max stays 0 below version 3.
    /// </summary>
    public SportProcessElement(){
	}
}
