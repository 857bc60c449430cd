/// <summary>
/// Language arguments handed to outside SDKs, each in the form that SDK reads.
/// </summary>
public static class Language
{
	public enum Argument
	{
		JA,
	}

	/// <summary>
	/// The account SDK's form: the code in lower case, e.g. "ja".
	/// </summary>
	public static string ToStringForXYAuth(this Argument argument)
	{
		return argument.ToString().ToLowerInvariant();
	}
}
