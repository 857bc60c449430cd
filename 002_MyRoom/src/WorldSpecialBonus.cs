/// <summary>
/// Reports active world bonuses in the chat log and in the on-screen text window, from an array of
/// numeric strings where each entry's position picks its message. A header is shown once, before
/// the first nonzero entry, and zero entries are skipped but still use up a position.
/// </summary>
public class WorldSpecialBonus
{
	public static void AddMsg(string[] argS)
	{
		int entryIndex = 0;
		string arg = "";
		bool flag = true;
		string[] array = argS;
		for (int i = 0; i < array.Length; i++)
		{
			string text = array[i];
			arg = text;
			// int.Parse throws on any entry that is not an integer; the parsed value only decides
			// whether the entry is shown, and the raw text is what goes into the message.
			int entryValue = int.Parse(text);
			if (entryValue != 0)
			{
				if (flag)
				{
					Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData._3254_WORLD_SPECIAL_BONUS_START)));
					UGUI.InformTextWindow.ShowText(string.Format(StringTable.GetStringTable(StringTable.TableData._3254_WORLD_SPECIAL_BONUS_START)), true);
					flag = false;
				}
				switch (entryIndex)
				{
				case 0:
					Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData._3251_WORLD_SPECIAL_BONUS_MESSAGE_1), arg));
					UGUI.InformTextWindow.ShowText(string.Format(StringTable.GetStringTable(StringTable.TableData._3251_WORLD_SPECIAL_BONUS_MESSAGE_1), arg), true);
					break;
				case 1:
					Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData._3252_WORLD_SPECIAL_BONUS_MESSAGE_2), arg));
					UGUI.InformTextWindow.ShowText(string.Format(StringTable.GetStringTable(StringTable.TableData._3252_WORLD_SPECIAL_BONUS_MESSAGE_2), arg), true);
					break;
				case 2:
					Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData._3253_WORLD_SPECIAL_BONUS_MESSAGE_3), arg));
					UGUI.InformTextWindow.ShowText(string.Format(StringTable.GetStringTable(StringTable.TableData._3253_WORLD_SPECIAL_BONUS_MESSAGE_3), arg), true);
					break;
				// The fourth position shows a fixed message without the value; entries past the
				// fourth only trigger the header.
				case 3:
					Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData._3255_WORLD_SPECIAL_BONUS_MESSAGE_4));
					UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData._3255_WORLD_SPECIAL_BONUS_MESSAGE_4), true);
					break;
				}
			}
			entryIndex++;
		}
	}
}
