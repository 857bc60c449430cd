/*
 * Helpers for the league arena UI. They read tunable values from the global constant table by key
 * and fall back to a built-in default when the key is missing. They also turn rank, rule and
 * server-result numbers into sprite names and localized strings. Every numeric getter parses the
 * first entry of the element's value array with Int32.Parse, so a value that is present but not
 * numeric throws instead of falling back. The two date getters switch to a separate debug key on
 * development servers.
 */
using UnityEngine;
using System;

public sealed class LeagueUtil
{
    /// <summary>
    /// Callers pass these as plain ints, so the declaration order fixes the numbers: Invalid is 0,
    /// FreeDeathMatch 1, TeamDeathMatch 2 and so on.
    /// </summary>
    public enum EntryRule
    {
        Invalid,                // 無效
        FreeDeathMatch,         // フリーデスマッチ
        TeamDeathMatch,         // チームデスマッチ
        GuildDeathMatch,        // ギルドデスマッチ
        RankMatch,              // ランキングマッチ
        RankPracticeMatch,      // ランキング練習マッチ
    };
    /// <summary>
    /// The ordinals run from Rank_None at 0 to Rank_SSS at 8, and SetRankSprite and GetRankString
    /// compare raw ints against them, so inserting or reordering members changes both mappings.
    /// </summary>
    public enum LeagueRank
    {
        Rank_None,
        Rank_E,
        Rank_D,
        Rank_C,
        Rank_B,
        Rank_A,
        Rank_S,
        Rank_SS,
        Rank_SSS,
    };
    /// <summary>
    /// The values are set explicitly from 1 to 4, so none of them is 0.
    /// </summary>
    public enum RankingType
    {
        Month = 1,  //月間ランキング
        Week = 2,   //週間ランキング
        Total = 3,  //総合ランキング
        Job = 4,    //ジョブ別ランキング
    };
    /// <summary>
    /// Bundles what the inspection bar and result labels need for one room, with per-player arrays
    /// indexed 0 and 1.
    /// </summary>
    public class LeagueInspectionInfo
    {
        public PvpRoomInfo roomInfo;
        /// <summary>
        /// Nullable because the room detail may be absent; readers check HasValue before using it.
        /// </summary>
        public PvpRoomDetailInfo? roomDetailInfo;
        public LeagueStatusGetResponse[] leagueStatusS;
        public LeagueResultGetResponse[] leagueResultS;
    };

    /// <summary>
    /// A missing key reads as 0, so the league UI is off unless the constant is present and
    /// positive.
    /// </summary>
    public static bool IsEnableLeagueMode(){
        ConstElement element = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.USE_LEAGUE_UI);
        var b = element != null ? Int32.Parse(element.value[0]) : 0;
        return (b > 0);
    }
    /// <summary>
    /// Both this flag and the general league flag must be positive. With USE_GVG_LEAGUE_UI at 1 and
    /// USE_LEAGUE_UI missing, the result is false.
    /// </summary>
    public static bool IsEnableGvGLeagueMode() {
        ConstElement element = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.USE_GVG_LEAGUE_UI);
        var b = element != null ? Int32.Parse(element.value[0]) : 0;
        return (b > 0) ? IsEnableLeagueMode() : false;
    }
    public static bool IsEnableInspectorUI(){
        ConstElement element = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.USE_LEAGUE_INSPECTOR_UI);
        var b = element != null ? Int32.Parse(element.value[0]) : 0;
        return (b > 0);
    }

	//スタミナ上限
	public static int GetStaminaMax(){
		ConstElement element = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.LEAGUE_STAMINA_MAX);
		return element != null ? Int32.Parse(element.value[0]) : 5;
	}

	//試合数上限
	public static int GetUseTicketMax(){
		ConstElement element = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.LEAGUE_TICKET_USE_LIMIT);
		return element != null ? Int32.Parse(element.value[0]) : 5;
	}

	//スタミナ回復時間
	public static int GetStaminaRecoverTime(){
		ConstElement element = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.LEAGUE_STAMINA_RECOVER_TIME);
		return element != null ? Int32.Parse(element.value[0]) : 120;
	}

	//スタミナ回復アイテムID
	public static ItemElement GetStaminaRecoverItemElement(){
		ConstElement element = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.LEAGUE_STAMINA_RECOVER_ITEM);
		// Returns null when the constant is missing. Otherwise it returns whatever the item
		// table's find gives for the parsed ID.
		return element != null ? GlobalResources.GLOBAL_RESOURCES.itemData.find(Int32.Parse(element.value[0])) : null;
	}

	// gv参加に必要な家ランキング(デフォルト3位)
	public static int GetGvNeedGuildRank() {
		ConstElement element = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.LEAGUE_GV_NEED_GUILD_RANK);
		return element != null ? Int32.Parse(element.value[0]) : 3;
	}
	public static int GetGvNeedLevel() {
		ConstElement element = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.LEAGUE_GV_NEED_CHARACATER_LV);
		return element != null ? Int32.Parse(element.value[0]) : 30; // 取得できない場合はとりあえず30
	}
	//ランキング報酬に必要な対戦数
	public static int GetLeagueRankingRewardNeedCount() {
		ConstElement element = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.LEAGUE_RANKING_REWARD_NEED_COUNT);
		return element != null ? Int32.Parse(element.value[0]) : 10; // 取得できない場合はとりあえず10
	}

	//ランキング報酬対戦数チェック日時
	public static DateTime GetLeagueRankingRewardNeedCountCheckDate() {
		// The same format string is used for the table value and the fallback, so a table value
		// must be written exactly as four-digit year, two-digit month, day, hour, minute and
		// second.
		ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.LEAGUE_RANKING_REWARD_NEED_COUNT_CHECK_DATE);
		string defaultDate = "2018/08/14 03:00:00";
		// On a development server the debug key replaces the normal one, even when the normal key
		// was found.
		if(GameSystemBase.isDevelopServer){
			constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.LEAGUE_RANKING_REWARD_NEED_COUNT_CHECK_DATE_DEBUG);
			defaultDate = "yyyy/MM/dd HH:mm:ss";
		}
		// The invariant culture makes "/" and ":" match a literal slash and colon, whatever the
		// device's culture.
		return (constElement != null )? DateTime.ParseExact(constElement.value[0], "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) : DateTime.ParseExact(defaultDate, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
	}

	public static DateTime GetLeagueMatchingV2Date(){
		ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.LEAGUE_MATCHING_V2_DATE);
		string defaultDate = "2018/08/30 04:00:00";
		// Same server switch as the ranking-reward check date: the debug key takes over on
		// development servers.
		if(GameSystemBase.isDevelopServer){
			constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.LEAGUE_MATCHING_V2_DATE_DEBUG);
			defaultDate = "yyyy/MM/dd HH:mm:ss";
		}
		return (constElement != null )? DateTime.ParseExact(constElement.value[0], "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) : DateTime.ParseExact(defaultDate, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
	}

	// 指定のランクが何のアイコンか返す。
	// ランクはLeagueRankの数値が対応している。
	public static void SetRankSprite( UISprite sprite, int rank ) {
		// A null sprite is ignored.
		if( sprite != null ) {
			// The sprite letters run opposite to the rank letters: Rank_E (1) gets IconRankS and
			// Rank_SSS (8) gets IconRankG. Rank_None and any other value leave the current sprite
			// name unchanged.
			switch( rank ) {
				case (int)LeagueRank.Rank_E: {
					sprite.spriteName = "IconRankS";
				} break;
				case (int)LeagueRank.Rank_D: {
					sprite.spriteName = "IconRankA";
				} break;
				case (int)LeagueRank.Rank_C: {
					sprite.spriteName = "IconRankB";
				} break;
				case (int)LeagueRank.Rank_B: {
					sprite.spriteName = "IconRankC";
				} break;
				case (int)LeagueRank.Rank_A: {
					sprite.spriteName = "IconRankD";
				} break;
				case (int)LeagueRank.Rank_S: {
					sprite.spriteName = "IconRankE";
				} break;
				case (int)LeagueRank.Rank_SS: {
					sprite.spriteName = "IconRankF";
				} break;
				case (int)LeagueRank.Rank_SSS: {
					sprite.spriteName = "IconRankG";
				} break;
			}
		}
	}

	/// <summary>
	/// Only the free and team death match rules have a string. Any other value, including
	/// GuildDeathMatch and the rank matches, returns an empty string.
	/// </summary>
	public static string GetEntryRuleString(int entryRule) {
		string rule = string.Empty;
		if(entryRule == (int)EntryRule.FreeDeathMatch) {
			rule = StringTable.GetStringTable(StringTable.TableData.ID_2029);
		}
		else if(entryRule == (int)EntryRule.TeamDeathMatch) {
			rule = StringTable.GetStringTable(StringTable.TableData.ID_2005);
		}
		return rule;
	}

    public static string GetRankString(int rank) {
        string rankString = String.Empty;
        // Each listed rank is the shared prefix string followed by its rank text. Rank_None and
        // unknown values return the empty string.
        switch(rank) {
            case (int)LeagueRank.Rank_E: {
                    rankString += StringTable.GetStringTable(StringTable.TableData.ID_4992); // [実験] 
                    rankString += StringTable.GetStringTable(StringTable.TableData.ID_4785); // Eランク
                } break;
            case (int)LeagueRank.Rank_D: {
                    rankString += StringTable.GetStringTable(StringTable.TableData.ID_4992); // [実験]
                    rankString += StringTable.GetStringTable(StringTable.TableData.ID_4784); // Dランク
                } break;
            case (int)LeagueRank.Rank_C: {
                    rankString += StringTable.GetStringTable(StringTable.TableData.ID_4992); // [実験]
                    rankString += StringTable.GetStringTable(StringTable.TableData.ID_4783); // Cランク
                } break;
            case (int)LeagueRank.Rank_B: {
                    rankString += StringTable.GetStringTable(StringTable.TableData.ID_4992); // [実験]
                    rankString += StringTable.GetStringTable(StringTable.TableData.ID_4786); // Bランク
                } break;
            case (int)LeagueRank.Rank_A: {
                    rankString += StringTable.GetStringTable(StringTable.TableData.ID_4992); // [実験]
                    rankString += StringTable.GetStringTable(StringTable.TableData.ID_4787); // Aランク
                } break;
            // S, SS and SSS fall through to one case, so all three show the same S text.
            case (int)LeagueRank.Rank_S:
            case (int)LeagueRank.Rank_SS:
            case (int)LeagueRank.Rank_SSS: {
                    rankString += StringTable.GetStringTable(StringTable.TableData.ID_4992); // [実験]
                    rankString += StringTable.GetStringTable(StringTable.TableData.ID_5002); // S
                } break;
        }
        return rankString;
	}

	/// <summary>
	/// Any result other than the three listed keeps the generic SystemUI1 message.
	/// </summary>
	public static string GetLeagueEntryErrorMessage(ServerApiResult result) {
		string message = StringTable.SystemUI1;
		if(result == ServerApiResult.GAMEAPIRESULT_LEAGUE_ENTRY_DENIED) {
			message = StringTable.GetStringTable( StringTable.TableData.ID_4954 );  // 協会への現在の登録内容では参加できません
		} else if (result == ServerApiResult.GAMEAPIRESULT_LEAGUE_ENTRY_PENALTY ) {
			message = StringTable.GetStringTable( StringTable.TableData.ID_4969 );  // アライアンスアリーナにペナルティを受けているため参加できません
		} else if (result == ServerApiResult.GAMEAPIRESULT_LEAGUE_ENTRY_USING_TICKET_MAX ) {
			message = StringTable.GetStringTable( StringTable.TableData.ID_4937 );  // お試しチケットの利用制限数に達しているため参加できません
        }
        return message;
    }
};
