/*
 * Maps each ChatType to a display colour, a filter bit and a system flag, using a fixed table of
 * instances built once. GetChatTypeInfo looks up an entry by type.
 */
using UnityEngine;
using System;

public class ChatTypeInfo
{
	private static readonly string kYellow = "FFFFAA";
	private static readonly string kWhite = "FFFFFF";
	private static readonly string kOrange = "FF7F27";
	private static readonly string kRed = "FF0000";
	private static readonly string kGreen = "7FFF00";
	private static readonly string kBlue = "BBFFFF";
	private static readonly string kPurple = "FFAAFF";

	/// <summary>
	/// The three WVW types share bit 1 &lt;&lt; 8, so a mask built from these bits cannot tell them
	/// apart. The bits used run from 1 &lt;&lt; 0 to 1 &lt;&lt; 9.
	/// </summary>
	static readonly ChatTypeInfo[] kChatTypeInfos =
	{ 
		new ChatTypeInfo(ChatType.SYSTEM, kYellow, 1 << 0, true),
		new ChatTypeInfo(ChatType.SAY, kWhite, 1 << 1, false),
		new ChatTypeInfo(ChatType.SHOUT, kOrange, 1 << 2, false),
		new ChatTypeInfo(ChatType.PARTY, kGreen, 1 << 3, false),
		new ChatTypeInfo(ChatType.WHIS, kRed, 1 << 4, false),
		new ChatTypeInfo(ChatType.GAME_MASTER, kYellow, 1 << 5, true),
		new ChatTypeInfo(ChatType.GUILD, kBlue, 1 << 6, false),
		new ChatTypeInfo(ChatType.ALLIANCE, kPurple, 1 << 7, false),
		new ChatTypeInfo(ChatType.WVWTEAMAll, kRed, 1 << 8, true),
		new ChatTypeInfo(ChatType.WVWFIXED, kRed, 1 << 8, true),
		new ChatTypeInfo(ChatType.WVWFIXED_AREA, kWhite, 1 << 8, true),
		new ChatTypeInfo(ChatType.ANNOUNCE, kYellow, 1 << 9, true),
	};

	public readonly ChatType type;
	public readonly Color color;
	public readonly int maslBit;
	public readonly bool isSystem;

	private ChatTypeInfo(ChatType type, string html_color, int mask_bit, bool isSystem)
	{
		this.type = type;
		// Parses six hex digits from offset 0 as RGB; for example "FF0000" gives red.
		this.color = NGUITools.ParseColor(html_color, 0);
		this.maslBit = mask_bit;
		this.isSystem = isSystem;
	}

	public static ChatTypeInfo GetChatTypeInfo(ChatType chat_type)
	{
		// Linear search that returns the first matching entry, or null for a type that is not in
		// the table.
		int index = Array.FindIndex(kChatTypeInfos, (info) => info.type == chat_type);

		if (index >= 0) // 存在する
		{
			return kChatTypeInfos[index];
		}
		else            // 存在しない
		{
			return null;
		}
	}
}
