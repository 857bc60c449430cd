/*
 * Holds one chat message with its type, sender name, text, sender id and target id, plus a display
 * flag.
 */
using UnityEngine;

public class ChatElement
{
	public ChatTypeInfo chat_type;
	public string name;
	public string message;
	public int character_id;
	public bool isDisp { get; set; }
	/// <summary>
	/// Throws NullReferenceException when chat_type is null, which GetChatTypeInfo returns for
	/// types missing from its table.
	/// </summary>
	public bool is_gm { get { return chat_type.type == ChatType.GAME_MASTER; } }
	public int target_char_id;


	public ChatElement(ChatTypeInfo chat_type, string name, string message, int character_id, int target_char_id)
	{
		this.chat_type = chat_type;
		this.name = name;
		this.message = message;
		this.character_id = character_id;
		this.target_char_id = target_char_id;
	}

}
