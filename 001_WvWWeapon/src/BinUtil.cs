/// <summary>
/// Byte-array helpers.
/// </summary>
public static class BinUtil
{
	/// <summary>
	/// Stores the low 16 bits of value at offset, high byte first.
	/// </summary>
	public static void SetShortBe(byte[] buf, int offset, int value)
	{
		buf[offset] = (byte)(value >> 8);
		buf[offset + 1] = (byte)value;
	}
}
