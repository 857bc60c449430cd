using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>
/// Writes a packet body: numbers in network (big-endian) order, floats as Java writes them,
/// strings as a two-byte length and their UTF-8 bytes.
/// </summary>
public class BinaryOutputStream
{
	private DataOutputStream mStream;

	public BinaryOutputStream(DataOutputStream stream)
	{
		mStream = stream;
	}

	public void WriteByte(int v)
	{
		mStream.writeByte(v);
	}

	public void WriteBool(bool v)
	{
		mStream.writeByte(v ? 1 : 0);
	}

	public void WriteShort(int v)
	{
		mStream.writeShort(v);
	}

	public void WriteInt(int v)
	{
		mStream.writeInt(v);
	}

	public void WriteLongLong(long v)
	{
		mStream.writeLong(v);
	}

	public void WriteJavaFloat(float v)
	{
		mStream.writeFloat(v);
	}

	public void WriteDouble(double v)
	{
		mStream.writeDouble(v);
	}

	/// <summary>
	/// Writes the length as an unsigned short, then the bytes. With withZipped the UTF-8 bytes
	/// are zlib-compressed first and the length counts the compressed bytes.
	/// </summary>
	public void WriteStdString(string s, bool withZipped)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(s);
		if (withZipped) {
			MemoryStream zipped = new MemoryStream();
			using (ZLibStream z = new ZLibStream(zipped, CompressionLevel.Optimal)) {
				z.Write(bytes, 0, bytes.Length);
			}
			bytes = zipped.ToArray();
		}
		mStream.writeShort(bytes.Length);
		mStream.write(bytes, 0, bytes.Length);
	}
}
