/*
 * Loads official PvP tournament records into a dictionary keyed by tournament number and answers
 * which tournaments apply at a given time. ReadElement reads a fixed field sequence, parses dates
 * as yyyyMMdd and discards some strings. It reads two trailing fields only when the stream has not
 * ended, and outside Japanese it replaces four texts from StringTable. Every query drops
 * tournaments whose permitLangCSV the current locale does not allow.
 */
using Torrelix;
using System;
using System.Collections.Generic;

public class OfficialPvData : DataDicAbstract<int, OfficialPvElement>
{
	public override bool Create(byte[] bytes)
	{
		return base.Create(bytes, new Func<BinaryStreamReader, int>(this.ReadKey), new Func<BinaryStreamReader, OfficialPvElement>(this.ReadElement), new Func<OfficialPvElement, int>(this.KeyGet));
	}

	private int KeyGet(OfficialPvElement element)
	{
		return element.tournament_no;
	}

	private int ReadKey(BinaryStreamReader reader)
	{
		return reader.ReadInt();
	}

	private OfficialPvElement ReadElement(BinaryStreamReader reader)
	{
		OfficialPvElement officialPvElement = new OfficialPvElement();
		officialPvElement.tournament_no = reader.ReadInt();
		officialPvElement.tournament_name = reader.ReadShortString();
		// ParseExact throws unless the string fits yyyyMMdd exactly; the result is midnight of
		// that day.
		officialPvElement.tournament_start_date = DateTime.ParseExact(reader.ReadShortString(), "yyyyMMdd", null);
		officialPvElement.tournament_end_date = DateTime.ParseExact(reader.ReadShortString(), "yyyyMMdd", null);
		officialPvElement.entry_description = reader.ReadString();
		officialPvElement.qualifying_start_date = DateTime.ParseExact(reader.ReadShortString(), "yyyyMMdd", null);
		officialPvElement.qualifying_end_date = DateTime.ParseExact(reader.ReadShortString(), "yyyyMMdd", null);
		officialPvElement.qualifying_rule_no = reader.ReadInt();
		officialPvElement.qualifying_description = reader.ReadString();
		officialPvElement.finalselection_end_date = DateTime.ParseExact(reader.ReadShortString(), "yyyyMMdd", null);
		officialPvElement.finalselection_rule_no = reader.ReadInt();
		officialPvElement.finalselection_description = reader.ReadString();
		officialPvElement.watch_max_num = reader.ReadShort();
		// The constructor fixes both reward arrays at five slots, so exactly five entries of each
		// kind are read. The structs are written in place through the array index.
		for (int i = 0; i < officialPvElement.ranking_rewards.Length; i++)
		{
			officialPvElement.ranking_rewards[i].lank_upper_limit = reader.ReadByte();
			officialPvElement.ranking_rewards[i].lank_lower_limit = reader.ReadByte();
			officialPvElement.ranking_rewards[i].reward_item_no = reader.ReadInt();
			officialPvElement.ranking_rewards[i].reward_item_num = reader.ReadByte();
		}
		for (int j = 0; j < officialPvElement.battle_point_rewards.Length; j++)
		{
			officialPvElement.battle_point_rewards[j].need_battle_point = reader.ReadInt();
			officialPvElement.battle_point_rewards[j].reward_item_no = reader.ReadInt();
			officialPvElement.battle_point_rewards[j].reward_item_num = reader.ReadByte();
		}
		officialPvElement.finalselection_start_date = DateTime.ParseExact(reader.ReadShortString(), "yyyyMMdd", null);
		// These strings are read and dropped only to advance the reader to the next field.
		reader.ReadString();
		reader.ReadString();
		reader.ReadString();
		reader.ReadString();
		reader.ReadShortString();
		officialPvElement.tournament_type = (OfficialPvElement.TournamentType)reader.ReadByte();
		reader.ReadShortString();
		officialPvElement.limit_level_lower = reader.ReadInt();
		officialPvElement.limit_level_upper = reader.ReadInt();
		// When the stream ends here, shopNo stays 0 and permitLangCSV stays unset.
		if (!reader.endOfStream)
		{
			officialPvElement.shopNo = reader.ReadInt();
			officialPvElement.permitLangCSV = reader.ReadShortString();
		}
		if (StringTable.languageType != LanguageType.Japanese)
		{
			string value;
			// Keys are OfficialPv, the tournament number, then _1 to _4 for the name and the three
			// descriptions; each text is replaced only when its key exists.
			if (StringTable.XlsDataDictionary.TryGetValue("OfficialPv" + officialPvElement.tournament_no + "_1", out value))
			{
				officialPvElement.tournament_name = value;
			}
			if (StringTable.XlsDataDictionary.TryGetValue("OfficialPv" + officialPvElement.tournament_no + "_2", out value))
			{
				officialPvElement.entry_description = value;
			}
			if (StringTable.XlsDataDictionary.TryGetValue("OfficialPv" + officialPvElement.tournament_no + "_3", out value))
			{
				officialPvElement.qualifying_description = value;
			}
			if (StringTable.XlsDataDictionary.TryGetValue("OfficialPv" + officialPvElement.tournament_no + "_4", out value))
			{
				officialPvElement.finalselection_description = value;
			}
		}
		return officialPvElement;
	}

	/// <summary>
	/// Returns null when the tournament's locale is not permitted.
	/// </summary>
	public OfficialPvElement find(int in_tournament_no)
	{
		OfficialPvElement officialPvElement = this.FindInternal(in_tournament_no);
		if (officialPvElement.isPermitLocale)
		{
			return officialPvElement;
		}
		return null;
	}

	public OfficialPvElement GetTournamentBeingHeld(DateTime dateTime)
	{
		// Dates are midnight values, so an end date of day D plus one day accepts times up to the
		// midnight that ends day D, which covers all of that day.
		return this.FindInternal((OfficialPvElement check) => check.isPermitLocale && (dateTime >= check.tournament_start_date && dateTime <= check.tournament_end_date.AddDays(1.0)));
	}

	public OfficialPvElement[] GetTournamentsBeingHeld(DateTime dateTime, int[] shopNos)
	{
		// A 0 in shopNos matches every shop. An empty array makes Array.Exists false, so nothing
		// is returned.
		List<OfficialPvElement> list = this.FindAllInternal((OfficialPvElement check) => check.isPermitLocale && Array.Exists<int>(shopNos, (int no) => no == 0 || no == check.shopNo) && dateTime >= check.tournament_start_date && dateTime <= check.tournament_end_date.AddDays(1.0));
		return list.ToArray();
	}

	public OfficialPvElement[] GetTournamentsGracePeriod(DateTime dateTime)
	{
		// The grace window runs from midnight of the final selection end date through the end of
		// the tournament's last day.
		List<OfficialPvElement> list = this.FindAllInternal((OfficialPvElement check) => check.isPermitLocale && (dateTime >= check.finalselection_end_date && dateTime <= check.tournament_end_date.AddDays(1.0)));
		return list.ToArray();
	}

	public OfficialPvElement[] GetTournamentIconPeriod(DateTime dateTime)
	{
		// Unlike the grace period, this window starts one day after the final selection end date.
		List<OfficialPvElement> list = this.FindAllInternal((OfficialPvElement check) => check.isPermitLocale && (dateTime >= check.finalselection_end_date.AddDays(1.0) && dateTime <= check.tournament_end_date.AddDays(1.0)));
		return list.ToArray();
	}
}
