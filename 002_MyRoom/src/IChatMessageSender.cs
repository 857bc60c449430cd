/// <summary>
/// Sends what the player typed to the chat, to everyone or whispered to one character.
/// </summary>
public interface IChatMessageSender
{
	void ChatMessageSend(string in_message);

	void ChatMessageSend(int targetCharacterNo, string in_message);
}
