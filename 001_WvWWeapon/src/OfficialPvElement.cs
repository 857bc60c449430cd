/*
 * Holds one official PvP tournament: its dates, rule numbers, descriptions, reward tables, type,
 * level limits, shop and permitted languages. The constructor sets the texts to empty and creates
 * five-slot reward arrays, which OfficialPvData fills in place. isPermitLocale calls
 * CommonUtilBase on every read without caching.
 */
using System;
using System.Diagnostics;
using UnityEngine;

[DebuggerDisplay("Id = {tournament_no}, Name = {tournament_name}")]
public class OfficialPvElement
{
	public struct BattlePointReward
	{
		public int need_battle_point;
		public int reward_item_no;
		public byte reward_item_num;
	}

	public struct RankingReward
	{
		public byte lank_upper_limit;
		public byte lank_lower_limit;
		public int reward_item_no;
		public byte reward_item_num;
	}

	public enum TournamentType
	{
		/// <summary>
		/// Numbering starts at 1, so a byte of 0 matches no named value, and GetIsTournament
		/// returns false for it.
		/// </summary>
		Pvp = 1,
		Gvg,
		TPvP,
		TGvG
	}

	public int tournament_no;

	public string tournament_name;

	public DateTime tournament_start_date;

	public DateTime tournament_end_date;

	public string entry_description;

	public DateTime qualifying_start_date;

	public DateTime qualifying_end_date;

	public int qualifying_rule_no;

	public string qualifying_description;

	public DateTime finalselection_start_date;

	public DateTime finalselection_end_date;

	public int finalselection_rule_no;

	public string finalselection_description;

	public short watch_max_num;

	public OfficialPvElement.RankingReward[] ranking_rewards;

	public OfficialPvElement.BattlePointReward[] battle_point_rewards;

	public OfficialPvElement.TournamentType tournament_type;

	public int limit_level_lower;

	public int limit_level_upper;

	public int shopNo;

	public string permitLangCSV;

	public bool IsTournament
	{
		get
		{
			return OfficialPvElement.GetIsTournament(this.tournament_type);
		}
	}

	public bool isPermitLocale
	{
		get
		{
			return CommonUtilBase.CheckPermitLocale(this.permitLangCSV);
		}
	}

	/// <summary>
	/// Only TPvP and TGvG count as tournaments; Pvp, Gvg and any unnamed value give false.
	/// </summary>
	public static bool GetIsTournament(OfficialPvElement.TournamentType tournamentType)
	{
		switch (tournamentType)
		{
		case OfficialPvElement.TournamentType.Pvp:
		case OfficialPvElement.TournamentType.Gvg:
			return false;
		case OfficialPvElement.TournamentType.TPvP:
		case OfficialPvElement.TournamentType.TGvG:
			return true;
		default:
			return false;
		}
	}

	public OfficialPvElement()
	{
		this.tournament_no = 0;
		this.tournament_name = string.Empty;
		this.entry_description = string.Empty;
		this.qualifying_rule_no = 0;
		this.qualifying_description = string.Empty;
		this.finalselection_rule_no = 0;
		this.finalselection_description = string.Empty;
		this.watch_max_num = 0;
		// OfficialPvData reads as many entries as these lengths, so changing them changes the
		// binary layout it expects.
		this.ranking_rewards = new OfficialPvElement.RankingReward[5];
		this.battle_point_rewards = new OfficialPvElement.BattlePointReward[5];
		this.limit_level_lower = 0;
		this.limit_level_upper = 0;
	}

	/// <summary>
	/// Both limits must be positive. For example, lower 10 with upper 0 counts as no limit.
	/// </summary>
	public bool IsLimitSetting()
	{
		return this.limit_level_lower > 0 && this.limit_level_upper > 0;
	}
}
