/*
 * Writes bytes and big-endian numbers into a ByteArrayOutputStream, most significant byte first;
 * longs, floats and doubles are built from the int writer.
 */
using System;

/// <summary>
/// Writes numbers to a byte stream in network (big-endian) order.
/// </summary>
public class DataOutputStream
{
	private ByteArrayOutputStream output;

	public DataOutputStream(ByteArrayOutputStream output)
	{
		this.output = output;
	}

	public void write(byte[] b, int off, int len)
	{
		output.write(b, off, len);
	}

	public void writeByte(int v)
	{
		output.write(v);
	}

	public void writeShort(int v)
	{
		output.write(v >> 8);
		output.write(v);
	}

	public void writeInt(int v)
	{
		output.write(v >> 24);
		output.write(v >> 16);
		output.write(v >> 8);
		output.write(v);
	}

	public void writeLong(long v)
	{
		// The high 32 bits go first, then the low 32, so a long takes eight bytes.
		writeInt((int)(v >> 32));
		writeInt((int)v);
	}

	public void writeFloat(float v)
	{
		// The float's bit pattern is written as an int.
		writeInt(BitConverter.SingleToInt32Bits(v));
	}

	public void writeDouble(double v)
	{
		writeLong(BitConverter.DoubleToInt64Bits(v));
	}
}
