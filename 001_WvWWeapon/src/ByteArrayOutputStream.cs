using System.IO;

/// <summary>
/// Collects written bytes in a growing buffer.
/// </summary>
public class ByteArrayOutputStream
{
	private MemoryStream buf = new MemoryStream();

	public void write(int b)
	{
		buf.WriteByte((byte)b);
	}

	public void write(byte[] b, int off, int len)
	{
		buf.Write(b, off, len);
	}

	public int size()
	{
		return (int)buf.Length;
	}

	/// <summary>
	/// A copy of everything written so far.
	/// </summary>
	public byte[] toByteArray()
	{
		return buf.ToArray();
	}
}
