namespace Torrelix
{
		using System;
		using System.Collections.Generic;


		/// <summary>
		/// KeyValue のデータを処理する際に共通処理をまとめたinterface
		/// </summary>
		/// <typeparam name="TKey"></typeparam>
		/// <typeparam name="TVal"></typeparam>
		public abstract class DataDicAbstract<TKey, TVal> : DataAbstract<TKey, TVal>
				where TKey : IComparable
		{
				/// <summary>
				/// A key's row stays in the bytes store until it is first decoded, then moves to
				/// the value store, so a key sits in only one of them.
				/// </summary>
				private CompactDictionary<TKey, TVal> _elementDictionary = new CompactDictionary<TKey, TVal>();
				private CompactDictionary<TKey, byte[]> _elementBytesDictionary = new CompactDictionary<TKey, byte[]>();
				private List<TKey> _removeKeys = new List<TKey>();

				/// <summary>
				/// コンストラクタ
				/// </summary>
				protected DataDicAbstract() { }

				/// <summary>
				/// コンストラクタ
				/// </summary>
				/// <param name="bytes">データBytes配列</param>
				protected DataDicAbstract(byte[] bytes)
						: base(bytes) { }


				/// <summary>
				/// コンストラクタ
				/// </summary>
				/// <param name="bytes">データBytes配列</param>
				/// <param name="readKeyAct">key値を読み取る処理</param>
				/// <param name="readElementAct"> value値を読み取る処理</param>
				/// <param name="mainKeyGetAct">メインで使用するkeyを取得する処理</param>
				protected DataDicAbstract(byte[] bytes, Func<BinaryStreamReader, TKey> readKeyAct, Func<BinaryStreamReader, TVal> readElementAct, Func<TVal, TKey> mainKeyGetAct)
						: base(bytes, readKeyAct, readElementAct, mainKeyGetAct) { }


				/// <summary>
				/// 要素データのDictionary
				/// </summary>
				protected virtual CompactDictionary<TKey, TVal> elementDictionary { get { return _elementDictionary; } }
		
				/// <summary>
				/// 要素データBytesのDictionary
				/// </summary>
				protected virtual CompactDictionary<TKey, byte[]> elementBytesDictionary { get { return _elementBytesDictionary; } }


				/// <summary>
				/// key値のリスト
				/// </summary>
				public virtual GenericDictionaryExtention.MyCollection<TKey> keys { get { ReadAllElement(); return elementDictionary.Keys; } }
				/// <summary>
				/// value値のリスト
				/// </summary>
				public virtual GenericDictionaryExtention.MyCollection<TVal> values { get { ReadAllElement(); return elementDictionary.Values; } }


				/// <summary>
				/// key値の要素を要素Bytesの配列に保存する
				/// </summary>
				/// <param name="key"></param>
				/// <param name="value"></param>
				protected override void SaveElementBytes(TKey key, byte[] value)
				{
						// A repeated key overwrites the earlier row, so only the last row with
						// that key survives.
						elementBytesDictionary[key] = value;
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

						// Decodes every remaining row. keys, values and GetEnumerable pay this
						// cost once, after which the bytes store is empty.
						foreach (var pair in elementBytesDictionary.GetEnumerable())
						{
								using (BinaryStreamReader sub_ist = new BinaryStreamReader(pair.Value))
								{
										elementDictionary[pair.Key] = readElementAction.Invoke(sub_ist);
								}
						}

						elementBytesDictionary.Clear();
				}


				/// <summary>
				/// Key値から要素データを取得する処理
				/// </summary>
				/// <param name="key"></param>
				/// <returns></returns>
				protected virtual TVal FindInternal(TKey key)
				{
						TVal ret;
						ret = default(TVal);
						if (elementDictionary.TryGetValue(key, out ret))
						{
								return ret;
						}

						// An unknown key returns default(TVal), such as null for a class type.
						return FindFromBytesInternal(key);
				}

				/// <summary>
				/// 条件に合致する要素データを取得する処理
				/// </summary>
				/// <param name="predicate"></param>
				/// <returns></returns>
				protected virtual TVal FindInternal(Predicate<TVal> predicate)
				{
						// Decoded values are tried first. With several matches, the one returned
						// depends on which rows were already decoded, not on file order.
						TVal ret;
						// 前からの順番
						foreach (var pair in elementDictionary.GetEnumerable())
						{
								ret = pair.Value;
								if (predicate(ret))
								{
										return ret;
								}
						}

						// データBytesから探す処理
						return FindFromBytesInternal(predicate);
				}


				/// <summary>
				/// key値から善データを取得する処理
				/// </summary>
				/// <param name="key"></param>
				/// <returns></returns>
				protected virtual TVal FindFromBytesInternal(TKey key)
				{
						byte[] bytes = null;
						TVal ret;
						ret = default(TVal);
						if (!elementBytesDictionary.TryGetValue(key, out bytes))
						{
								return default(TVal);
						}

						using (BinaryStreamReader sub_ist = new BinaryStreamReader(bytes))
						{
								var val = readElementAction.Invoke(sub_ist);
								elementDictionary[key] = val;
								ret = val;
						}

						// 既にList化しているので削除
						elementBytesDictionary.Remove(key);

						return ret;
				}

				/// <summary>
				/// 条件に合致する要素データを取得する処理
				/// </summary>
				/// <param name="predicate"></param>
				/// <returns></returns>
				protected virtual TVal FindFromBytesInternal(Predicate<TVal> predicate)
				{
						TVal ret = default(TVal);
						TVal val;
						foreach (var pair in elementBytesDictionary.GetEnumerable())
						{
								// Keys are collected and removed after the loop, because the bytes
								// store can't be modified while it is being enumerated.
								using (BinaryStreamReader sub_ist = new BinaryStreamReader(pair.Value))
								{
										// 先に削除対象に追加
										removeKeys.Add(pair.Key);

										val = readElementAction.Invoke(sub_ist);
										elementDictionary[pair.Key] = val;
										var arrayData = val;
										if (predicate(arrayData))
										{
												ret = arrayData;
												// Rows after the first match stay undecoded.
												break;
										}
								}
						}

						// 既にList化しているので削除
						foreach (var item in removeKeys)
						{
								elementBytesDictionary.Remove(item);
						}
						// removeKeys is one shared list, so this search must not be re-entered
						// from a predicate or an element reader.
						removeKeys.Clear();


						return ret;
				}



				/// <summary>
				/// Key値から該当データを全て取得する処理
				/// </summary>
				/// <param name="key"></param>
				/// <returns></returns>
				protected virtual List<TVal> FindAllInternal(TKey key)
				{
						// Matches on the key taken from the decoded value by mainKeyGetAction,
						// which may differ from the key read by readKeyAction.
						return FindAllInternal(item => mainKeyGetAction(item).CompareTo(key) == 0);
				}

				/// <summary>
				/// 条件に合致する要素データを全て取得する処理
				/// </summary>
				/// <param name="predicate"></param>
				/// <returns></returns>
				protected virtual List<TVal> FindAllInternal(Predicate<TVal> predicate)
				{
						// A null predicate matches nothing but still decodes every row.
						predicate = predicate ?? (item => false);

						List<TVal> ret = new List<TVal>();
						foreach (var pair in elementDictionary.GetEnumerable())
						{
								if (predicate(pair.Value))
								{
										ret.Add(pair.Value);
								}
						}

						TVal tmp;
						// Every remaining row is decoded into the value store here, so the bytes
						// store is emptied afterwards.
						foreach (var pair in elementBytesDictionary.GetEnumerable())
						{
								using (BinaryStreamReader sub_ist = new BinaryStreamReader(pair.Value))
								{
										var val = readElementAction.Invoke(sub_ist);
										elementDictionary[pair.Key] = val;
										tmp = val;
										if (predicate(tmp))
										{
												ret.Add(tmp);
										}
								}
						}

						// 既にList化しているので削除
						elementBytesDictionary.Clear();


						return ret;
				}



				/// <summary>
				/// 登録された要素データリストのEnumerableを取得する処理
				/// </summary>
				/// <returns></returns>
				public virtual GenericDictionaryExtention.Enumerable<TKey, TVal> GetEnumerable()
				{
						ReadAllElement();
						return elementDictionary.GetEnumerable();
				}
		}
}
