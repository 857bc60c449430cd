/*
 * Serves an array's bytes through InputStream so the table loaders can read from memory, ending at
 * count or at the array's end.
 */
using System;

/// <summary>
/// Reads the first count bytes of an array.
/// </summary>
public class ByteArrayInputStream : InputStream
{
	private byte[] buf;
	private int pos;
	private int count;

	public ByteArrayInputStream(byte[] buf, int count)
	{
		this.buf = buf;
		this.pos = 0;
		// For example, count 100 on a 60-byte array gives 60.
		this.count = Math.Min(count, buf.Length);
	}

	public override int read()
	{
		return (pos < count) ? buf[pos++] : -1;
	}

	public override int read(byte[] b, int off, int len)
	{
		if (pos >= count) {
			return (len == 0) ? 0 : -1;
		}
		int n = Math.Min(len, count - pos);
		Buffer.BlockCopy(buf, pos, b, off, n);
		pos += n;
		return n;
	}

	public override int available()
	{
		return count - pos;
	}
}
