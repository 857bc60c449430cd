/*
 * Immutable record of one chat log line: type info, name, message, and sender and receiver
 * character ids.
 */
using UnityEngine;

public class LogTextElement
{

	public ChatTypeInfo chatTypeInfo { get; private set; }
	public string name { get; private set;  }
	public string message { get; private set;  }
	public int fromCharaId { get; private set;  }
	public int toCharaId { get; private set;  }
	/// <summary>
	/// Throws NullReferenceException if chatTypeInfo is null.
	/// </summary>
	public bool isGM { get { return chatTypeInfo.type == ChatType.GAME_MASTER; } }

	/// <summary>
	/// When the ids are omitted, both default to 0.
	/// </summary>
	public LogTextElement(ChatTypeInfo chatTypeInfo, string name, string message, int fromCharaId = 0, int toCharaId = 0)
	{
		this.chatTypeInfo = chatTypeInfo;
		this.name = name;
		this.message = message;
		this.fromCharaId = fromCharaId;
		this.toCharaId = toCharaId;
	}
}
