using System;
using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>
/// Reads a packet body the way BinaryOutputStream writes it: numbers in network (big-endian)
/// order, strings as a two-byte length and their UTF-8 bytes. Reading past the end throws
/// EndOfStreamException; optional trailing fields are guarded with EndOfStream().
/// </summary>
public class BinaryInputStream
{
	public InputStream mStream;

	public BinaryInputStream(InputStream stream)
	{
		mStream = stream;
	}

	public bool EndOfStream()
	{
		return mStream.available() <= 0;
	}

	private byte[] ReadFully(int len)
	{
		byte[] buf = new byte[len];
		int off = 0;
		while (off < len) {
			int n = mStream.read(buf, off, len - off);
			if (n <= 0) {
				throw new EndOfStreamException();
			}
			off += n;
		}
		return buf;
	}

	public byte ReadByte()
	{
		int c = mStream.read();
		if (c < 0) {
			throw new EndOfStreamException();
		}
		return (byte)c;
	}

	public int ReadByteAsInt()
	{
		return ReadByte();
	}

	public bool ReadBool()
	{
		return ReadByte() != 0;
	}

	public bool ReadByteAsBool()
	{
		return ReadByte() != 0;
	}

	public short ReadShort()
	{
		byte[] b = ReadFully(2);
		return (short)((b[0] << 8) | b[1]);
	}

	/// <summary>
	/// The short as an unsigned value, 0 to 65535.
	/// </summary>
	public int ReadShortAsInt()
	{
		return ReadShort() & 0xffff;
	}

	public int ReadInt()
	{
		byte[] b = ReadFully(4);
		return (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3];
	}

	public long ReadLongLong()
	{
		long hi = ReadInt();
		long lo = (uint)ReadInt();
		return (hi << 32) | lo;
	}

	public float ReadJavaFloat()
	{
		return BitConverter.Int32BitsToSingle(ReadInt());
	}

	public float ReadFloat()
	{
		return ReadJavaFloat();
	}

	/// <summary>
	/// Reads what WriteStdString wrote with the same withZipped.
	/// </summary>
	public string ReadStdString(bool withZipped = false)
	{
		byte[] bytes = ReadFully(ReadShortAsInt());
		if (withZipped) {
			MemoryStream text = new MemoryStream();
			using (ZLibStream z = new ZLibStream(new MemoryStream(bytes), CompressionMode.Decompress)) {
				z.CopyTo(text);
			}
			bytes = text.ToArray();
		}
		return Encoding.UTF8.GetString(bytes);
	}
}
