using UnityEngine;

/// <summary>
/// A field that has a special use (the lobbies, the receptions, the challenge reward room) and
/// the place in it.
/// </summary>
public struct FieldSpecialInfo
{
	public enum FieldSpecialType
	{
		SystemFieldLoby,
		SystemFieldLobyB,
		SystemFieldLobyC,
		SystemFieldPvpReception,
		SystemFieldQueDunReception,
		SystemFieldSiegeReception,
		ChallengeRewardRoom,
	}

	public FieldSpecialType type;
	public int fieldId;
	public Vector3 pos;

	public static FieldSpecialInfo SystemFieldLoby { get { return Of(FieldSpecialType.SystemFieldLoby); } }
	public static FieldSpecialInfo SystemFieldLobyB { get { return Of(FieldSpecialType.SystemFieldLobyB); } }
	public static FieldSpecialInfo SystemFieldLobyC { get { return Of(FieldSpecialType.SystemFieldLobyC); } }
	public static FieldSpecialInfo SystemFieldPvpReception { get { return Of(FieldSpecialType.SystemFieldPvpReception); } }
	public static FieldSpecialInfo SystemFieldQueDunReception { get { return Of(FieldSpecialType.SystemFieldQueDunReception); } }
	public static FieldSpecialInfo SystemFieldSiegeReception { get { return Of(FieldSpecialType.SystemFieldSiegeReception); } }

	/// <summary>
	/// The loaded field of that use; an empty one (field 0) when the table has none.
	/// </summary>
	private static FieldSpecialInfo Of(FieldSpecialType type)
	{
		FieldSpecialInfo? info = FieldSpecials.Find(GlobalResources.GLOBAL_RESOURCES.fieldSpecialInfoList, type);
		return info.HasValue ? info.Value : new FieldSpecialInfo { type = type };
	}
}
