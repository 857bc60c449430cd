using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// クラス名: ConstData  定数読込
/// </summary>
public class ConstData
{
		/// <summary>
		/// Holds every constant row in file order. Names may repeat: Find returns the first row
		/// with a name, and FindList returns all of them.
		/// </summary>
		public int element_count;
		public ConstElement[] elements;
		private List<QuestRandomAutoAcceptGroupInfo> autoAcceptList;

		public ConstData()
		{
				element_count = 0;
				elements = null;
				autoAcceptList = null;
		}

		public bool create(byte[] bytes, int size)
		{
				ByteArrayInputStream ist = new ByteArrayInputStream(bytes, size);
				if (ist == null)
				{
						return false;
				}
				bool ret = create(ist);
				ist = null;
				return ret;
		}
		public bool create(InputStream ist)
		{
				// Drops the previous rows first, so a second create replaces the table instead of
				// mixing old and new rows.
				dispose();
				autoAcceptList = null;
				FileDataInputStream fdis = new FileDataInputStream(ist);
				fdis.readHeader();
				element_count = fdis.readInt();
				if (element_count >= 0)
				{
						elements = new ConstElement[element_count];
				}
				for (int i = 0; i < element_count; i++)
				{
						fdis.seekElementAt(i);
						ConstElement cons = elements[i] = new ConstElement();

						cons.const_name = fdis.readUtf8Len1();
						// value always has three slots, so every row reads exactly three strings
						// after its name.
						for (int j = 0; j < cons.value.Length; j++)
						{
								cons.value[j] = fdis.readUtf8Len2();
						}
				}

				// Initialize RandomAutoAccept constant
				List<ConstElement> autoAcceptConstList = FindList("QuestRandomAutoAccept");
				// Each row's values are trigger quest, accepted quest and group number as decimal
				// text, and a non-numeric field makes int.Parse throw. Rows sharing a group are
				// merged in file order. For example, rows (10,11,1), (10,12,1) and (20,21,2) give
				// group 1 with two entries and group 2 with one.
				if (autoAcceptConstList.Count > 0)
				{
						autoAcceptList = new List<QuestRandomAutoAcceptGroupInfo>();
						for (int i = 0; i < autoAcceptConstList.Count; i++)
						{
								int triggerQuestNo = int.Parse(autoAcceptConstList[i].value[0]);
								int acceptQuestNo = int.Parse(autoAcceptConstList[i].value[1]);
								int groupNo = int.Parse(autoAcceptConstList[i].value[2]);

								int index = autoAcceptList.FindIndex(info => info.groupNo == groupNo);
								if (index >= 0)
								{
										autoAcceptList[index].AddInfo(new QuestRandomAutoAcceptInfo(triggerQuestNo, acceptQuestNo, groupNo));
								}
								else
								{
										QuestRandomAutoAcceptGroupInfo newInfo = new QuestRandomAutoAcceptGroupInfo();
										newInfo.groupNo = groupNo;
										newInfo.AddInfo(new QuestRandomAutoAcceptInfo(triggerQuestNo, acceptQuestNo, groupNo));
										autoAcceptList.Add(newInfo);
								}
						}
				}

				return true;
		}
		public void dispose()
		{
				if (elements != null)
				{
						for (int i = 0; i < element_count; i++)
						{
								if (elements[i] != null)
								{
										elements[i] = null;
								}
						}
						elements = null;
						element_count = 0;
				}
		}

		/// <summary>
		/// 失敗する可能性がある場面で IntValueを取得する
		/// </summary>
		/// <param name="const_name"></param>
		/// <returns></returns>
		public int? GetIntValueTry( string const_name )
		{
			var data = Find( const_name );
			if (data == null)
			{
				return null;
			}
			// A constant whose first value isn't numeric still throws here; null only means the
			// name is absent.
			return int.Parse(data.value[0]);
		}


		/// <summary>
		/// 指定のconstの値を取得する
		/// </summary>
		/// <param name="const_name"> const名 </param>
		/// <param name="index"> indexのデフォルトは、0 </param>
		/// <returns> 取得した値 </returns>
		public T GetValue<T>(string const_name, byte index = 0) where T : struct
		{
			// A missing constant or index gives default(T), such as 0, so callers can't tell it
			// from a stored zero.
			T? value = GetValueTry<T>( const_name, index );
			return value.HasValue ? value.Value : default(T);
		}


		/// <summary>
		/// 失敗する可能性がある場面で Valueを取得する
		/// </summary>
		/// <param name="const_name"></param>
		/// <param name="index"></param>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		public T? GetValueTry<T>(string const_name, byte index = 0) where T : struct
		{
				ConstElement data = Find(const_name);
				if (data == null)
				{
						return null;
				}
				if (data.value.Length <= index)
				{
						return null;
				}
				string s = data.value[index];
				// Convert.ChangeType parses with the current culture, and T must be a convertible
				// primitive; an enum T throws InvalidCastException.
				return (T)Convert.ChangeType(s, typeof(T));
		}

		public ConstElement Find(string const_name)
		{
				foreach (var cons in elements)
				{
						if (cons.const_name == const_name)
						{
								return cons;
						}
				}
				return null;
		}

		/// <summary>
		/// 同じconst_nameの要素をすべて探して返す
		/// </summary>
		/// <param name="const_name"></param>
		/// <returns></returns>
		public List<ConstElement> FindList(string const_name)
		{
				List<ConstElement> list = new List<ConstElement>();
				foreach (var cons in elements)
				{
						if (cons.const_name == const_name)
						{
								list.Add(cons);
						}
				}
				return list;
		}

		// Check if quest is an auto accept quest or not
		public bool IsRandomAutoAcceptQuest(int quest_no)
		{
				if (autoAcceptList != null)
				{
						for (int i = 0; i < autoAcceptList.Count; i++)
						{
								// Only each group's first entry counts as a trigger. With group
								// entries (10,11) then (15,16), quest 10 returns true and quest 15
								// returns false.
								if (autoAcceptList[i].infoS.Count > 0 && autoAcceptList[i].infoS[0].triggerQuestNo == quest_no)
										return true;
						}
				}
				return false;
		}
	 
		/// <summary>
		/// The name is the prefix followed by the day number, so day 3 looks up the prefix plus
		/// "3". No matching row gives 0.
		/// </summary>
		public int GetEverydayLoginBonus(int day)
		{
				foreach (var cons in elements)
				{
						if (cons.const_name == GameConstants.LOGIN_BONUS_CONST_NAME + day)
						{
								return int.Parse(cons.value[0]);
						}
				}
				return 0;
		}

		// Class handles data of Random Auto Accept Quest
		private class QuestRandomAutoAcceptInfo
		{
				public int triggerQuestNo;
				public int acceptQuestNo;
				public int groupNo;

				public QuestRandomAutoAcceptInfo()
				{
						triggerQuestNo = 0;
						acceptQuestNo = 0;
						groupNo = 0;
				}

				public QuestRandomAutoAcceptInfo(int triggerQuestNo, int acceptQuestNo, int groupNo)
				{
						this.triggerQuestNo = triggerQuestNo;
						this.acceptQuestNo = acceptQuestNo;
						this.groupNo = groupNo;
				}
		}

		/// <summary>
		/// infoS keeps file order, so infoS[0] is the first row read for that group.
		/// </summary>
		private class QuestRandomAutoAcceptGroupInfo
		{
				public int groupNo;
				public List<QuestRandomAutoAcceptInfo> infoS;

				public QuestRandomAutoAcceptGroupInfo()
				{
						groupNo = 0;
						infoS = new List<QuestRandomAutoAcceptInfo>();
				}

				public void AddInfo(QuestRandomAutoAcceptInfo info)
				{
						infoS.Add(info);
				}
		}
}
