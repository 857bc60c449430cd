/// <summary>
/// Sides of a WvW object, the index of its monster in WvWObjectElement.mobNos.
/// </summary>
public static class WvWForceType
{
	/// <summary>Nobody holds the object.</summary>
	public const int NEUTRALITY = 0;
	/// <summary>The object has been taken by an invading force.</summary>
	public const int INVASION = 1;
}
