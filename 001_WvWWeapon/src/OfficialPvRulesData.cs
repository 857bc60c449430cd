/*
 * Reads official PvP rule records, given the stream, version and element count, and finds a rule
 * by number. battle_number_possible needs version 1 or above and the portal positions need version
 * 2. Without them the constructor's 0 and Vector3.zero remain. Outside Japanese, the description
 * is replaced from StringTable under OfficialPvRules plus the rule number plus _1.
 */
using Torrelix;
using UnityEngine;

public class OfficialPvRulesData : MasterData<OfficialPvRulesElement>
{
	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		OfficialPvRulesElement[] array = this.elements = new OfficialPvRulesElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			OfficialPvRulesElement officialPvRulesElement = array[i] = new OfficialPvRulesElement();
			officialPvRulesElement.rule_no = dis.readInt();
			officialPvRulesElement.mapNo = dis.readInt();
			officialPvRulesElement.description = dis.readUtf8Len2();
			officialPvRulesElement.game_time = dis.readInt();
			officialPvRulesElement.team_max_num = dis.readByte();
			officialPvRulesElement.join_team_max = dis.readByte();
			officialPvRulesElement.game_start_time = dis.readUtf8Len1();
			officialPvRulesElement.game_end_time = dis.readUtf8Len1();
			if (1 <= version)
			{
				officialPvRulesElement.battle_number_possible = dis.readShort();
			}
			if (2 <= version)
			{
				// Arguments are evaluated left to right, so the three floats are taken in x, y, z
				// order.
				officialPvRulesElement.portal1_pop_pos = new Vector3(dis.readFloat(), dis.readFloat(), dis.readFloat());
				officialPvRulesElement.portal2_pop_pos = new Vector3(dis.readFloat(), dis.readFloat(), dis.readFloat());
			}
			if (StringTable.languageType != LanguageType.Japanese)
			{
				string value;
				if (StringTable.XlsDataDictionary.TryGetValue("OfficialPvRules" + officialPvRulesElement.rule_no + "_1", out value))
				{
					officialPvRulesElement.description = value;
				}
			}
		}
	}

	public OfficialPvRulesElement find(int in_rule_no)
	{
		OfficialPvRulesElement[] array = this.elements;
		if (array == null)
		{
			return null;
		}
		// The scan runs from the end, so with duplicate rule numbers the last one wins. The result
		// is null when elements is unset or nothing matches.
		for (int i = array.Length - 1; i >= 0; i--)
		{
			if (array[i].rule_no == in_rule_no)
			{
				return array[i];
			}
		}
		return null;
	}
}
