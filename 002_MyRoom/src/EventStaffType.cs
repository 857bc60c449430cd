/// <summary>
/// イベントスタッフの種類 (FieldPlayerController.EventstaffType の値).
/// </summary>
public static class EventStaffType
{
	/// <summary>イベントスタッフでない.</summary>
	public const int NONE = 0;
}
