namespace Torrelix
{
		using System;
		using System.IO;
		using System.Text;

		/// <summary>
		/// Reads big-endian numbers and UTF-8 strings (one or two byte length first) from the bytes
		/// of a master data file or of one of its rows.
		/// </summary>
		public class BinaryStreamReader : IDisposable
		{
				private byte[] buffer;
				private int position;

				public BinaryStreamReader(byte[] bytes)
				{
						buffer = bytes;
						position = 0;
				}

				/// <summary>
				/// Bytes in the stream.
				/// </summary>
				public long length
				{
						get { return buffer.Length; }
				}

				/// <summary>
				/// Whether every byte has been read.
				/// </summary>
				public bool endOfStream
				{
						get { return position >= buffer.Length; }
				}

				public long Seek(long offset, SeekOrigin origin)
				{
						long basePosition = origin == SeekOrigin.Begin ? 0 : (origin == SeekOrigin.Current ? position : buffer.Length);
						position = (int)(basePosition + offset);
						return position;
				}

				/// <summary>
				/// Copies count bytes to buffer at offset; with swap, each group of unitSize bytes is
				/// turned round (little-endian units).
				/// </summary>
				public int Read(byte[] dst, int offset, int count, int unitSize, bool swap)
				{
						Buffer.BlockCopy(buffer, position, dst, offset, count);
						position += count;
						if (swap && unitSize > 1)
						{
								for (int i = offset; i + unitSize <= offset + count; i += unitSize)
								{
										Array.Reverse(dst, i, unitSize);
								}
						}
						return count;
				}

				public byte ReadByte()
				{
						return buffer[position++];
				}

				public bool ReadBool()
				{
						return ReadByte() != 0;
				}

				public short ReadShort()
				{
						short value = (short)((buffer[position] << 8) | buffer[position + 1]);
						position += 2;
						return value;
				}

				public int ReadInt()
				{
						int value = (buffer[position] << 24) | (buffer[position + 1] << 16) | (buffer[position + 2] << 8) | buffer[position + 3];
						position += 4;
						return value;
				}

				public float ReadFloat()
				{
						return BitConverter.Int32BitsToSingle(ReadInt());
				}

				/// <summary>
				/// A string after a one-byte length.
				/// </summary>
				public string ReadShortString()
				{
						return ReadUtf8(ReadByte());
				}

				/// <summary>
				/// A string after a two-byte length.
				/// </summary>
				public string ReadString()
				{
						return ReadUtf8((ushort)ReadShort());
				}

				public void SkipShortString()
				{
						Skip(ReadByte());
				}

				public void SkipString()
				{
						Skip((ushort)ReadShort());
				}

				public void Skip(int count)
				{
						position += count;
				}

				private string ReadUtf8(int count)
				{
						string value = Encoding.UTF8.GetString(buffer, position, count);
						position += count;
						return value;
				}

				public void Dispose()
				{
						buffer = null;
				}
		}
}
