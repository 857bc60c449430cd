/*
 * Returns the CRC-32 of a byte array using SharpZipLib's Crc32.
 */
using ICSharpCode.SharpZipLib.Checksum;

/// <summary>
/// ダウンロードしたデータの CRC-32.
/// </summary>
public static class CRC32
{
	public static uint Calc(byte[] bytes)
	{
		Crc32 crc = new Crc32();
		crc.Update(bytes);
		return (uint)crc.Value;
	}
}
