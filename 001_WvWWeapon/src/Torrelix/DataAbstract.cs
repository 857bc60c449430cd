namespace Torrelix
{
		using System;

		/// <summary>
		/// 各Dataの共通部分の機能を集約するinterface
		/// </summary>
		/// <typeparam name="TKey"></typeparam>
		/// <typeparam name="TVal"></typeparam>
		public abstract class DataAbstract<TKey, TVal> 
				where TKey : IComparable
		{

				/// <summary>
				/// Data作成の関数
				/// </summary>
				/// <param name="bytes"></param>
				/// <returns></returns>
				public abstract bool Create(byte[] bytes);

				/// <summary>
				/// key値の要素を要素Bytesの配列に保存する
				/// </summary>
				/// <param name="key"></param>
				/// <param name="value"></param>
				protected abstract void SaveElementBytes(TKey key, byte[] value);


				/// <summary>
				/// 初期化処理の関数
				/// </summary>
				public abstract void Clear();




				/// <summary>
				/// コンストラクタ
				/// </summary>
				protected DataAbstract() { }

				/// <summary>
				/// コンストラクタ
				/// </summary>
				/// <param name="bytes">データBytes配列</param>
				protected DataAbstract(byte[] bytes)
				{
						// Create is abstract and is called from here, so derived field
						// initializers have already run but derived constructor bodies have not.
						Create(bytes);
				}

				/// <summary>
				/// コンストラクタ
				/// </summary>
				/// <param name="bytes"></param>
				protected DataAbstract(byte[] bytes, 
						Func<BinaryStreamReader, TKey> readKeyAct, Func<BinaryStreamReader, TVal> readElementAct, Func<TVal, TKey> mainKeyGetAct)
				{
						Create(bytes, readKeyAct, readElementAct, mainKeyGetAct);
				}


				/// <summary>
				/// ヘッダー情報
				/// </summary>
				protected virtual HeaderInfo headerInfo { get; set; }

				/// <summary>
				/// 要素の数
				/// </summary>
				public int elementCount
				{
						// Before a successful Create, headerInfo is default, so the count and
						// versions read 0.
						get { return headerInfo.elementCount; }
				}

				/// <summary>
				/// データのバージョン
				/// </summary>
				public int version
				{
						get { return headerInfo.version; }
				}
				/// <summary>
				/// フォーマットのバージョン
				/// </summary>
				public int formatVersion
				{
						get { return headerInfo.formatVersion; }
				}

				/// <summary>
				/// key値を読み取る処理
				/// </summary>
				protected virtual Func<BinaryStreamReader, TKey> readKeyAction { get; set; }
				/// <summary>
				/// value値を読み取る処理
				/// </summary>
				protected virtual Func<BinaryStreamReader, TVal> readElementAction { get; set; }


				/// <summary>
				/// メインで使用するkeyを取得する処理
				/// </summary>
				protected virtual Func<TVal, TKey> mainKeyGetAction { get; set; }



				/// <summary>
				/// Dataの作成の関数
				/// </summary>
				/// <param name="bytes">データBytes配列</param>
				/// <param name="readKeyAct">key値を読み取る処理</param>
				/// <param name="readElementAct">value値を読み取る処理</param>
				/// <param name="mainKeyGetAct">メインで使用するkeyを取得する処理</param>
				/// <returns></returns>
				protected virtual bool Create(
						byte[] bytes, Func<BinaryStreamReader, TKey> readKeyAct, Func<BinaryStreamReader, TVal> readElementAct, Func<TVal, TKey> mainKeyGetAct)
				{
						// Clears first, so null bytes still leave the object empty before false is
						// returned.
						Clear();

						// Later lookups call these properties, so null delegates are swapped for
						// ones returning default.
						readKeyAction = readKeyAct ?? (item => default(TKey));
						readElementAction = readElementAct ?? (item => default(TVal));
						mainKeyGetAction = mainKeyGetAct ?? (item => default(TKey));

						if (bytes == null)
						{
								return false;
						}

						using (BinaryStreamReader reader = new BinaryStreamReader(bytes))
						{
								headerInfo = ReadHeader(reader);
								var offsets = headerInfo.elementOffsets;
								var length = headerInfo.elementCount;
								for (int i = 0; i < length; i++)
								{
										// Only the key is decoded now. The raw row bytes are
										// stored and decoded on first lookup.
										var elementBytes = ReadElementBytes(reader, offsets, i);
										using (var sub_ist = new BinaryStreamReader(elementBytes))
										{
												var key = readKeyAction.Invoke(sub_ist);
												SaveElementBytes(key, elementBytes);
										}
								}
						}
						return true;
				}





				/// <summary>
				/// ヘッダー情報
				/// </summary>
				protected struct HeaderInfo
				{
						/// <summary>
						/// コンストラクタ
						/// </summary>
						/// <param name="count"></param>
						/// <param name="ver"></param>
						/// <param name="fver"></param>
						/// <param name="offsets"></param>
						public HeaderInfo(int count, int ver, int fver, int[] offsets)
						{
								elementCount = count;
								version = ver;
								formatVersion = fver;
								elementOffsets = offsets;
						}
		
						/// <summary>
						/// 要素の数
						/// </summary>
						public int elementCount { get; set; }
						/// <summary>
						/// データのバージョン
						/// </summary>
						public int version { get; set; }
						/// <summary>
						/// フォーマッのバージョン
						/// </summary>
						public int formatVersion { get; set; }
						/// <summary>
						/// 要素のオフセット配列
						/// </summary>
						public int[] elementOffsets { get; set; }
				}


				/// <summary>
				/// 要素データを取得する処理
				/// </summary>
				/// <param name="reader"></param>
				/// <param name="offsets"></param>
				/// <param name="index"></param>
				/// <returns></returns>
				protected static byte[] ReadElementBytes(BinaryStreamReader reader, int[] offsets, int index)
				{
						int offset = offsets[index];
						// The last row runs to the end of the stream. For example, offsets 20, 32
						// and 50 with a length of 64 give sizes 12, 18 and 14.
						long nextoffset = (index + 1) < offsets.Length ? offsets[index + 1] : reader.length;
						long size = nextoffset - offset;
						var buffer = new byte[size];
						reader.Seek(offset, System.IO.SeekOrigin.Begin);
						reader.Read(buffer, 0, (int) size, 1, true);
						return buffer;
				}


				/// <summary>
				/// ヘッダー情報を取得する処理
				/// </summary>
				/// <param name="reader"></param>
				/// <returns></returns>
				protected static HeaderInfo ReadHeader(BinaryStreamReader reader)
				{
						// magic code 
						reader.ReadByte();
						reader.ReadByte();
						reader.ReadByte();
						// type 
						byte fver = reader.ReadByte();

						// 2桁ずつ分けて表記しているため、以下の計算を行っています。
						int ver = reader.ReadByte()*100 + reader.ReadByte();

						// length 
						int offset_start = reader.ReadInt();

						// 要素数
						int count = reader.ReadInt();
						// A negative count makes this allocation throw OverflowException; a count
						// of zero gives an empty array.
						int[] offsets = new int[count];
						if(count >0) {
								int i = 1;
								// Rows start 4 bytes past offset_start, and count-1 size deltas
								// follow. For example, offset_start 100 with deltas 12 and 18
								// gives offsets 104, 116 and 134.
								offsets[0] = offset_start + 4;
								for (; i < count; i++)
								{
										offsets[i] = offsets[i - 1] + reader.ReadShort();
								}
						}

						// Version bytes 3 and 7 come back as version 307.
						return new HeaderInfo(count, ver, fver, offsets);
				}
		}
}
