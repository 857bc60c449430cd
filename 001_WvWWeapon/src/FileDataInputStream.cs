using System;
using System.Text;

/// <summary>
/// Reads a master data file: a header (three magic bytes, the format byte, the version as two
/// bytes of two digits each, the start of the rows less four), the row count, the size of every
/// row but the last as a short, then the rows. Numbers are big-endian, strings UTF-8 after a one
/// or two byte length.
/// </summary>
public class FileDataInputStream
{
	private byte[] buf;
	private int pos;
	private int rowStart;
	private int count;
	private bool countNext;
	private int[] offsets;

	public FileDataInputStream(InputStream ist)
	{
		byte[] block = new byte[4096];
		System.IO.MemoryStream all = new System.IO.MemoryStream();
		int n;
		while ((n = ist.read(block, 0, block.Length)) > 0) {
			all.Write(block, 0, n);
		}
		this.buf = all.ToArray();
		this.pos = 0;
	}

	public void readHeader()
	{
		short version;
		readHeader(out version);
	}

	public void readHeader(out short version)
	{
		readByte();
		readByte();
		readByte();
		readByte();
		int high = readByte();
		version = (short)(high * 100 + readByte());
		this.rowStart = readInt() + 4;
		this.countNext = true;
	}

	/// <summary>
	/// The row count; the first call after the header also remembers where the row sizes begin.
	/// </summary>
	public int readInt()
	{
		int value = (buf[pos] << 24) | (buf[pos + 1] << 16) | (buf[pos + 2] << 8) | buf[pos + 3];
		pos += 4;
		if (this.countNext) {
			this.countNext = false;
			this.count = value;
			this.offsets = null;
		}
		return value;
	}

	/// <summary>
	/// Moves to the start of row index; the row sizes are read on the first call.
	/// </summary>
	public void seekElementAt(int index)
	{
		if (this.offsets == null) {
			int[] table = new int[Math.Max(this.count, 0)];
			int at = 14;
			if (table.Length > 0) {
				table[0] = this.rowStart;
			}
			for (int i = 1; i < table.Length; i++) {
				table[i] = table[i - 1] + (short)((buf[at] << 8) | buf[at + 1]);
				at += 2;
			}
			this.offsets = table;
		}
		if (index < 0 || index >= this.offsets.Length) {
			throw new IndexOutOfRangeException("row " + index + " of " + this.offsets.Length);
		}
		this.pos = this.offsets[index];
	}

	public byte readByte()
	{
		return buf[pos++];
	}

	public bool readBool()
	{
		return readByte() != 0;
	}

	public bool readByteAsBool()
	{
		return readByte() != 0;
	}

	public short readShort()
	{
		short value = (short)((buf[pos] << 8) | buf[pos + 1]);
		pos += 2;
		return value;
	}

	public int readShortAsInt()
	{
		return readShort();
	}

	public float readFloat()
	{
		int bits = (buf[pos] << 24) | (buf[pos + 1] << 16) | (buf[pos + 2] << 8) | buf[pos + 3];
		pos += 4;
		return BitConverter.Int32BitsToSingle(bits);
	}

	public string readUtf8Len1()
	{
		int len = readByte();
		return readUtf8(len);
	}

	public string readUtf8Len2()
	{
		int len = (ushort)readShort();
		return readUtf8(len);
	}

	public void skipUtf8Len1()
	{
		int len = readByte();
		pos += len;
	}

	private string readUtf8(int len)
	{
		string s = Encoding.UTF8.GetString(buf, pos, len);
		pos += len;
		return s;
	}
}
