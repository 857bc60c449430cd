using UnityEngine;

/// <summary>
/// Flags kept on this device between sessions, in PlayerPrefs.
/// </summary>
public static class SaveUtil
{
	private const string EVENT_CHARACTER_RESET_ALREADY_EXECUTE = "EventCharacterResetAlreadyExecute";

	/// <summary>Stores whether the event character reset has been done (1) or not (0).</summary>
	public static void SaveEventCharacterResetAlreadExecuteFlag(bool _alreadyReceipt)
	{
		PlayerPrefs.SetInt(EVENT_CHARACTER_RESET_ALREADY_EXECUTE, _alreadyReceipt ? 1 : 0);
		PlayerPrefs.Save();
	}
}
