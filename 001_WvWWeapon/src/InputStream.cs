/// <summary>
/// Source of bytes read one at a time or in blocks, with a count of what is left.
/// </summary>
public abstract class InputStream
{
	/// <summary>
	/// Reads one byte, 0 to 255, or -1 at the end.
	/// </summary>
	public abstract int read();

	/// <summary>
	/// Reads up to len bytes into b from off on; returns how many were read, or -1 at the end.
	/// </summary>
	public virtual int read(byte[] b, int off, int len)
	{
		if (len == 0) {
			return 0;
		}
		int n = 0;
		while (n < len) {
			int c = read();
			if (c < 0) {
				break;
			}
			b[off + n] = (byte)c;
			n++;
		}
		return (n == 0) ? -1 : n;
	}

	/// <summary>
	/// Bytes that can still be read.
	/// </summary>
	public abstract int available();

	public virtual void close()
	{
	}
}
