namespace Torrelix
{
		using System;
		using System.Collections.Generic;


		/// <summary>
		/// KeyListValueの構造のデータを処理する際に共通処理をまとめたinterface
		/// </summary>
		/// <typeparam name="TKey"></typeparam>
		/// <typeparam name="TVal"></typeparam>
		public abstract class DataListAbstract<TKey, TVal> : DataAbstract<TKey, TVal>
				where TKey : IComparable
		{
				/// <summary>
				/// Unlike the dictionary variant, rows with a repeated key are kept together in a
				/// list, in file order.
				/// </summary>
				private CompactDictionary<TKey, List<TVal>> _elementDictionary = new CompactDictionary<TKey, List<TVal>>();
				private CompactDictionary<TKey, List<byte[]>> _elementBytesDictionary = new CompactDictionary<TKey, List<byte[]>>();

				/// <summary>
				/// Returned for every unknown key, so callers must not add to it, or later misses
				/// will see those items.
				/// </summary>
				private List<TVal> _zeroResultList = new List<TVal>();
				private List<TKey> _removeKeys = new List<TKey>();

				/// <summary>
				/// コンストラクタ
				/// </summary>
				protected DataListAbstract() { }

				/// <summary>
				/// コンストラクタ
				/// </summary>
				/// <param name="bytes">データBytes配列</param>
				protected DataListAbstract(byte[] bytes)
						: base(bytes) { }


				/// <summary>
				/// コンストラクタ
				/// </summary>
				/// <param name="bytes">データBytes配列</param>
				/// <param name="readKeyAct">key値を読み取る処理</param>
				/// <param name="readElementAct"> value値を読み取る処理</param>
				/// <param name="mainKeyGetAct">メインで使用するkeyを取得する処理</param>
				protected DataListAbstract(byte[] bytes, Func<BinaryStreamReader, TKey> readKeyAct, Func<BinaryStreamReader, TVal> readElementAct, Func<TVal, TKey> mainKeyGetAct)
						: base(bytes, readKeyAct, readElementAct, mainKeyGetAct) { }



				/// <summary>
				/// 要素データのDictionary
				/// </summary>
				protected virtual CompactDictionary<TKey, List<TVal>> elementDictionary { get { return _elementDictionary; } }

				/// <summary>
				/// 要素データBytesのDictionary
				/// </summary>
				protected virtual CompactDictionary<TKey, List<byte[]>> elementBytesDictionary { get { return _elementBytesDictionary; } }



				/// <summary>
				/// 見込み違いの場合用空データ
				/// </summary>
				protected virtual List<TVal> zeroResultList { get { return _zeroResultList; } }



				/// <summary>
				/// key値の要素を要素Bytesの配列に保存する
				/// </summary>
				/// <param name="key"></param>
				/// <param name="value"></param>
				protected override void SaveElementBytes(TKey key, byte[] value)
				{
						List<byte[]> tmp = null;
						if (!elementBytesDictionary.TryGetValue(key, out tmp))
						{
								elementBytesDictionary[key] = tmp = new List<byte[]>();
						}
						tmp.Add(value);
				}



				/// <summary>
				/// 初期化処理の関数
				/// </summary>
				public override void Clear()
				{
						elementDictionary.Clear();
						elementBytesDictionary.Clear();
				}


				/// <summary>
				/// 削除するKey値のリスト
				/// </summary>
				protected virtual List<TKey> removeKeys { get { return _removeKeys; } }

				/// <summary>
				/// 途中までのデータを全て読み込む処理
				/// </summary>
				protected virtual void ReadAllElement()
				{
						List<byte[]> listData;
						List<TVal> elementList;
						foreach (var pair in elementBytesDictionary.GetEnumerable())
						{
								listData = pair.Value;
								// Appends to any list already decoded for the key. Decoding a key
								// removes its bytes, so a key is normally in only one store.
								if (!elementDictionary.TryGetValue(pair.Key, out elementList))
								{
										elementDictionary[pair.Key] = elementList = new List<TVal>();
								}
								foreach (var valBytes in listData)
								{
										using (BinaryStreamReader sub_ist = new BinaryStreamReader(valBytes))
										{
												elementList.Add(readElementAction.Invoke(sub_ist));
										}
								}
						}

						elementBytesDictionary.Clear();
				}


				/// <summary>
				/// Key値から要素の配列データを取得する処理
				/// </summary>
				/// <param name="key"></param>
				/// <returns></returns>
				protected virtual List<TVal> FindInternal(TKey key)
				{
						List<TVal> ret = null;
						if (elementDictionary.TryGetValue(key, out ret))
						{
								return ret;
						}

						return FindFromBytesInternal(key);
				}



				/// <summary>
				/// key値から要素の配列データを取得する処理
				/// </summary>
				/// <param name="key"></param>
				/// <returns></returns>
				protected virtual List<TVal> FindFromBytesInternal(TKey key)
				{
						List<byte[]> bytes = new List<byte[]>();
						List<TVal> ret = new List<TVal>();
						if (!elementBytesDictionary.TryGetValue(key, out bytes))
						{
								// Never null; an unknown key gives the shared empty list.
								return zeroResultList;
						}

						// ConvertAll keeps the rows in file order.
						elementDictionary[key] = ret = bytes.ConvertAll(
								item =>
								{
										using (BinaryStreamReader sub_ist = new BinaryStreamReader(item))
										{
												return readElementAction.Invoke(sub_ist);
										}
								});

						// 既にList化しているので削除
						elementBytesDictionary.Remove(key);

						return ret;
				}



				/// <summary>
				/// 登録された要素データリストのEnumerableを取得する処理
				/// </summary>
				/// <returns></returns>
				public virtual GenericDictionaryExtention.Enumerable<TKey, List<TVal>> GetEnumerable()
				{
						// Decodes everything left, so the enumeration covers all keys.
						ReadAllElement();
						return elementDictionary.GetEnumerable();
				}
		}
}
