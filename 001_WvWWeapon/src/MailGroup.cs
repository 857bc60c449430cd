/// <summary>
/// A mail box: received and sent friend and guild mail, and the system box where bought and
/// given items arrive. Sent as one byte.
/// </summary>
public enum MailGroup
{
	All = 0,
	FriendReceive = 1,
	GuildReceive = 2,
	FriendSend = 3,
	GuildSend = 4,
	SYSTEM = 5,
	Notice = 6,
	OldSystem = 7,
	OldIndividual = 8,
}
