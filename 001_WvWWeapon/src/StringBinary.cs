/// <summary>
/// Wraps a single int offset.
/// </summary>
public struct StringBinary
{
	public int offset;
}
