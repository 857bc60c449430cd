/*
 * Static helpers that turn guild master data and server values into display strings and checks.
 * They cover skill names, style descriptions with level bonuses, style unlock checks, last-login
 * text, message board names and comments, and the policy list. Style lookups go through
 * GlobalResources master data, where a style's experience value is used together with its style
 * number to find a level row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ギルドに関するユーティリティ
/// </summary>
public sealed class GuildUtil
{
	/// <summary>
	/// ギルドスキル文言を整形
	/// </summary>
	/// <returns>The guild skill string.</returns>
	/// <param name="_guildSkillNo">guildスキル利産</param>
	/// <param name="_header">ヘッダー</param>
	/// <param name="_footer">フッター</param>
	public static string ConvertGuildSkillString (int[] _guildSkillNo, string _header, string _footer)
	{
		// Each skill found adds header + skill name + footer; unknown skill numbers are skipped,
		// and a null array gives an empty string.
		string text = string.Empty;

		if (_guildSkillNo != null) {
			for (int i = 0; i < _guildSkillNo.Length; ++i) {
				GuildSkillElement guildSkillElement = GlobalResources.GLOBAL_RESOURCES.guildSkillData.find (_guildSkillNo [i]);
				if (guildSkillElement != null) {
					text = text + _header + guildSkillElement.skill_name + _footer;
				}
			}
		}

		return text;
	}
	
	/// <summary>
	/// ギルドスタイルの説明文を作成
	/// </summary>
	/// <returns>検索結果</returns>
	/// <param name="_guildStyle">ギルドスタイルマスターデータ</param>
	/// <param name="_styleStatus">ギルドスタイルステータス</param>
	public static string CreateGuildStyleDescription (GuildStyleElement _guildStyle, GuildStyleStatusInfo? _styleStatus)
	{
		string text = string.Empty;
		
		if (_guildStyle != null) {
			// With no status the experience is 0, which is used with the style number as the level
			// lookup key.
			int no = (!_styleStatus.HasValue) ? 0 : _styleStatus.Value.exp;
			GuildStyleLevelElement guildStyleLevelElement = GlobalResources.GLOBAL_RESOURCES.guildStyleLevelData.find (_guildStyle.style_no, no);
			float levelBonus1 = (guildStyleLevelElement != null) ? guildStyleLevelElement.effect_bonus1 : 0f;
			float levelBonus2 = (guildStyleLevelElement != null) ? guildStyleLevelElement.effect_bonus2 : 0f;
			// Two placeholders are filled only when both effect values are positive. For example,
			// effect 0.10 with bonus 0.05 gives RoundToInt(15.0) = 15.
			if (_guildStyle.effect_value1 > 0f && _guildStyle.effect_value2 > 0f) {
				text += string.Format (_guildStyle.style_description, Mathf.RoundToInt ((_guildStyle.effect_value1 + levelBonus1) * 100f), Mathf.RoundToInt ((_guildStyle.effect_value2 + levelBonus2) * 100f));
			} else {
				text += string.Format (_guildStyle.style_description, Mathf.RoundToInt ((_guildStyle.effect_value1 + levelBonus1) * 100f));
			}
		}
		
		return text;
	}

	/// <summary>
	/// 有効なギルドスタイル判定
	/// </summary>
	/// <returns>判定結果</returns>
	/// <param name="_guildStyle">ギルドスタイルマスターデータ</param>
	/// <param name="_styleStatusInfo">ギルドスタイルステータス一覧</param>
	public static bool isEnableGuildStyle (GuildStyleElement _guildStyle, GuildStyleStatusInfo[] _styleStatusInfo)
	{
		if (_guildStyle == null) {
			return false;
		}
		
		// Only the style's single unlock condition is checked, but it is placed in an array so the
		// loop can take more conditions.
		StyleUnlockInfo[] unlockInfo = new StyleUnlockInfo[]{_guildStyle.unlock_info};
		
		for (int i = 0; i < unlockInfo.Length; ++i) {
			StyleUnlockInfo unlock = unlockInfo [i];
			GuildStyleElement style = GlobalResources.GLOBAL_RESOURCES.guildStyleData.find (unlock.style_no);
			if (style == null) {
				// A prerequisite style missing from master data does not block unlocking.
				continue;
			}
			GuildStyleStatusInfo? styleStatus = GetGuildStyleStatusInfo (_styleStatusInfo, style);
			int styleExp = (!styleStatus.HasValue) ? 0 : styleStatus.Value.exp;
			GuildStyleLevelElement styleLevel = GlobalResources.GLOBAL_RESOURCES.guildStyleLevelData.find (style.style_no, styleExp);
			int styleLv = (styleLevel == null) ? 0 : styleLevel.style_lv;
			// The style is enabled only when the prerequisite style's current level reaches the
			// required level; without a status, level 0 is used.
			if (styleLv < unlock.style_lv) {
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// ギルドスタイルステータス取得
	/// </summary>
	/// <returns>判定結果</returns>
	/// <param name="_styleStatusInfo">ギルドスタイルステータス一覧</param>
	/// <param name="_guildStyle">ギルドスタイルマスターデータ</param>
	public static GuildStyleStatusInfo? GetGuildStyleStatusInfo (GuildStyleStatusInfo[] _styleStatusInfo, GuildStyleElement _guildStyle)
	{
		GuildStyleStatusInfo? ret = null;
		
		if (_styleStatusInfo != null && _guildStyle != null) {
			for (int i = 0; i < _styleStatusInfo.Length; ++i) {
				GuildStyleStatusInfo info = _styleStatusInfo [i];
				if (info.style_no == _guildStyle.style_no) {
					// There is no break, so if several entries share the style number the last one
					// is returned.
					ret = info;
				}
			}
		}
		
		return ret;
	}
	
	/// <summary>
	/// 最終ログイン時間を文字列で取得
	/// </summary>
	/// <returns>文字列</returns>
	/// <param name="_login_date">最終ログイン時間</param>
	public static string GetLastLoginTimeString (DateTime _login_date)
	{
		string time = "";
		// A default DateTime (0 ticks) yields an empty string.
		if (_login_date.Ticks > 0) {
			TimeSpan span = DateTime.Now - _login_date;
			int day = Mathf.Clamp (span.Days, 0, 8);
			// The hour is clamped to at least 1, so a login 20 minutes ago shows as 1 hour. A
			// login 30 hours ago has Days 1, so the day text with 1 is used and the hour is not
			// shown.
			int hour = Mathf.Clamp (span.Hours, 1, 24);
			if (day >= 8) {
				time = StringTable.GetStringTable ((StringTable.TableData)660);
			} else if (day >= 1) {
				time = string.Format (StringTable.GetStringTable ((StringTable.TableData)661), day);
			} else {
				time = string.Format (StringTable.GetStringTable ((StringTable.TableData)662), hour);
			}
		}
		return time;
	}
	
	/// <summary>
	/// 掲示板の読み込み用名前文字列を生成
	/// </summary>
	/// <returns>生成した文字列</returns>
	/// <param name="ele">依存する掲示板メッセージ情報の要素</param>
	public static string GetGuildMessageNameString (GuildMessageElement ele)
	{
		string ret = ele.name;
		if (ele.update_date.Ticks > 0) {
			// A default update date adds nothing, so only the name is shown.
			ret += string.Format ("({0})", ele.update_date.ToString ("yy/MM/dd HH:mm"));
		}
		return ret;
	}
	
	/// <summary>
	/// 掲示板コメントを整形取得（NGUIの置き換え文字も除去）
	/// </summary>
	/// <returns>生成した文字列</returns>
	/// <param name="ele">依存する掲示板メッセージ情報の要素</param>
	/// <param name="chrsPerLine">改行する文字数</param>
	/// <param name="textMax">最大文字数</param>
	public static string GetGuildMessageCommentString (GuildMessageElement ele, int chrsPerLine, int textMax)
	{
		//NGUIの置き換え文字を削除		
		string targetText = ele.message;
		// Strips NGUI markup symbols before the text is cut and wrapped, so they do not count
		// toward the lengths.
		targetText = NGUITools.StripSymbols (targetText, "[][]");
		if (textMax > 0) {
			//最大文字数指定ありの場合は最大文字数で文字列をカット（改行のカウントは除外）
			if (targetText.Length > textMax) {
				targetText = targetText.Remove (textMax);
			}
		}
		
		if (chrsPerLine > 0 && (targetText.Contains ("\n") || targetText.Length > chrsPerLine)) {
			//n文字ごとに改行される制限に対応
			int i;
			// For length 25 and 10 characters per line, lineNum is 2. An exact multiple such as 20
			// gives 1, so no newline is added after the last line.
			int lineNum = targetText.Length / chrsPerLine;
			if (targetText.Length % chrsPerLine == 0) {
				lineNum--;
			}
			for (i = 0; i < lineNum; i++) {
				// Each newline inserted shifts the later text by one, hence the + i: inserts go at
				// 10, then at 21.
				targetText = targetText.Insert ((i + 1) * chrsPerLine + i, "\n");
			}
		}
		
		return targetText;
	}
	
	/// <summary>
	/// ギルド方針の一覧を取得
	/// </summary>
	/// <returns>ギルド方針の一覧</returns>
	public static string[] GetGuildPolicyList ()
	{
		// The order here defines the index returned by GetGuildPolicyIndex.
		string[] policyList = new string[] {
			StringTable.GetStringTable ((StringTable.TableData)847),
			StringTable.GetStringTable ((StringTable.TableData)848),
			StringTable.GetStringTable ((StringTable.TableData)849),
			StringTable.GetStringTable ((StringTable.TableData)850),
			StringTable.GetStringTable ((StringTable.TableData)851)
		};
		return policyList;
	}

	/// <summary>
	/// ギルド方針から、必要な値を取得
	/// </summary>
	/// <returns>方針のインデックス</returns>
	/// <param name="policyStr">ギルド方針</param>
	public static int GetGuildPolicyIndex (string policyStr)
	{
		string[] policyList = GetGuildPolicyList ();
		for (int i = 0; i < policyList.Length; ++i) {
			if (policyStr == policyList [i]) {
				return i;
			}
		}
		// An unmatched string returns 0, the same index as the first policy.
		return 0;
	}
}
