/// <summary>
/// イベントスタッフ (代理人).
/// </summary>
public class EventstaffManager
{
	/// <summary>スタッフの種類 (FieldPlayerController.EventstaffType の値).</summary>
	public static class StaffType
	{
		/// <summary>スタッフではない.</summary>
		public const int None = 0;
	}
}
