/// <summary>
/// An action that counts toward achievements; sent as a short.
/// </summary>
public enum AchieveEvent
{
	TalkNpc = 1,
}
