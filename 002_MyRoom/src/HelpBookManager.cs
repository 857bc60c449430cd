/*
 * Tracks a release state for each help book entry by help number and keeps it in PlayerPrefs under
 * "help_flag" as comma-terminated "number:state" pairs. Awake stores the static instance, keeps
 * the object across scene loads and loads the flags, seeding them from the help data on a first
 * run. HelpUpdateMessage queues a notice for an entry still at NON and marks it NEW, and
 * HelpFlagSave rewrites the whole saved string after each change. Create hides the main UI and
 * opens the help book, and the shared callback shows it again.
 */
using System;
using UnityEngine;

/// <summary>
/// ヘルプ本のマネージャー
/// </summary>
public class HelpBookManager : MonoBehaviour
{
	/// <summary>
	/// Maps help number to state; it is created in Awake, so it is null before Awake runs.
	/// </summary>
	CompactDictionary<byte, ReleaseState> m_HelpFlagDict = null;
	public CompactDictionary<byte, ReleaseState> HelpFlagDict => m_HelpFlagDict;
	/// <summary>
	/// Saved as its integer value, so changing these numbers would change how stored flags read
	/// back.
	/// </summary>
	public enum ReleaseState : byte
	{
		NON = 0,
		NEW = 1,
		RELEASE = 2,
	}
	public enum HelpUIReleaseCategory : int
	{
		Control = 1,
		Equip = 2,
		Status = 4,
		Skill = 5,
		Shortcut = 6,
		Party = 7,
		Friend = 8,
		Guild = 9,
		JobChange = 13,
	}

	//-----------------------------------
	// @brief statc.
	//-----------------------------------
	static System.Action<bool> s_createHelpCB = null;
	public static HelpBookManager m_inst;

	void Awake()
	{
		m_inst = this;

		DontDestroyOnLoad(this.gameObject);

		m_HelpFlagDict = new CompactDictionary<byte, ReleaseState>();
		// ロード.
		HelpFlagLoad();
	}

	/// <summary>
	/// Ignores its flag and undoes what Create hid, also clearing invalidGamePlay.
	/// </summary>
	static void _CreateHelpCallback(bool res)
	{
		UIManager.MainUIVisible = true;
		SceneManager.invalidGamePlay = false;
	}
	public HelpBookExec Create()
	{
		HelpBookExec helpBookExec = null;

		UIManager.MainUIVisible = false;

		// クリエイトコールバック設定(初期化時一回のみ)
		if (s_createHelpCB == null)
		{
			s_createHelpCB = _CreateHelpCallback;
		}

		helpBookExec = HelpBookExec.Create(s_createHelpCB);

		return helpBookExec;
	}

	//-----------------------------------
	// @brief ヘルプ更新メッセージを設定.
	// @param   ヘルプ番号
	//-----------------------------------
	public void HelpUpdateMessage(byte no)
	{
		string help_message;

		// 未取得の場合は表示しません。.
		if (m_HelpFlagDict.ContainsKey(no) == false)
		{
			return;
		}

		// 選択済みではない場合はメッセージを表示
		if (m_HelpFlagDict[no] != 0)
		{
			return;
		}

		help_message = StringTable.GetStringTable(StringTable.TableData.INTABLE_UI_HELP_MSG_HEAD)
			+ StringTable.GetStringTable(StringTable.TableData.INTABLE_UI_HELP_HEAD_NO)
			+ StringTable.GetStringTable(StringTable.TableData.INTABLE_UI_HELP_MSG_DETAIL);

		TweenMessageManager.Instance.AddMessageQueue(
			new ApplyMessage.Info(help_message, ApplyMessage.TYPE.HELP)
			);
		HelpFlagSave(no, ReleaseState.NEW);
	}

	public void HelpFlagSave(byte help_no, ReleaseState state)
	{
		String save_help_flag = String.Empty;

		// The whole dictionary is written, e.g. {3:NEW, 5:RELEASE} gives "3:1,5:2,"; an unknown
		// number changes nothing in memory or in PlayerPrefs.
		if (m_HelpFlagDict.ContainsKey(help_no) == true)
		{
			m_HelpFlagDict[help_no] = state;
			foreach (var elem in m_HelpFlagDict.GetEnumerable())
			{
				save_help_flag = save_help_flag + $"{elem.Key}:{(int)elem.Value}" + ",";
			}

			PlayerPrefs.SetString("help_flag", save_help_flag);
			return;
		}

		save_help_flag = string.Empty;
	}

	private void HelpFlagLoad()
	{
		var _help_array = GlobalResources.GLOBAL_RESOURCES.helpBookData.elements;
		if (_help_array == null)
		{
			return;
		}

		if (_help_array.Length <= 0)
		{
			return;
		}

		String help_flag = PlayerPrefs.GetString("help_flag", string.Empty);
		string buf_string = help_flag;

		// An empty saved string means a first run: every help entry is seeded and the string is
		// written once.
		if (help_flag == string.Empty)
		{
			// 旧形式のフラグが残っていれば引き継ぎます.
			bool has_old_flag = PlayerPrefs.HasKey("help_old_flag");

			for (int i = 0; i < _help_array.Length; i++)
			{
				var element = _help_array[i];
				int state = 0;
				if (has_old_flag)
				{
					// Old flags are keyed by array index, not help number, and each is deleted
					// after it is read.
					state = PlayerPrefs.GetInt("help_old_flag_" + i.ToString());
					PlayerPrefs.DeleteKey("help_old_flag_" + i.ToString());
				}

				// A released entry with no old state starts as NEW.
				if (element.released == true && state == 0)
				{
					// 解放ずみ.
					state = (int)ReleaseState.NEW;
				}

				m_HelpFlagDict.Add(element.helpNo, (ReleaseState)(byte)state);
				help_flag = buf_string + $"{element.helpNo}:{state}" + ",";
				buf_string = help_flag;
			}

			PlayerPrefs.SetString("help_flag", help_flag);
			return;
		}

		// コンマで分解
		string[] outString = help_flag.Split(',');

		// コンマで分解したものをさくさくロードしていきます。.
		for (int i = 0; i < outString.Length; ++i)
		{
			string now_flag = outString[i];
			if (now_flag == null)
			{
				continue;
			}

			// The trailing comma leaves an empty last piece, which is skipped here.
			if (now_flag.Length <= 0)
			{
				continue;
			}

			// ここまできていれば解析を行います.
			String[] nowString = now_flag.Split(':');

			m_HelpFlagDict.Add(Byte.Parse(nowString[0]), (ReleaseState)(byte)int.Parse(nowString[1]));
		}

		bool is_add_help_file = false;
		// Help entries missing from the saved string are added, as NEW if released and NON if not;
		// the string is saved again only when something was added.
		for (int j = 0; j < _help_array.Length; j++)
		{
			var element = _help_array[j];
			if (m_HelpFlagDict.ContainsKey(element.helpNo) == true)
			{
				continue;
			}

			var state = ReleaseState.NON;
			if (element.released == true)
			{
				// 新規に解禁された.
				state = ReleaseState.NEW;
			}

			m_HelpFlagDict.Add(element.helpNo, state);
			buf_string = help_flag;
			help_flag = buf_string + $"{element.helpNo}:{(int)state}" + ",";
			is_add_help_file = true;
		}

		// 解禁は再セーブ
		if (is_add_help_file)
		{
			PlayerPrefs.SetString("help_flag", help_flag);
		}
	}

	/// <summary>
	/// Rebuilds from the help data: released entries become RELEASE and the others NON, so any NEW
	/// marks are dropped.
	/// </summary>
	public void HelpBookAllOff()
	{
		string help_flag_set = String.Empty;

		var _help_array = GlobalResources.GLOBAL_RESOURCES.helpBookData.elements;

		m_HelpFlagDict.Clear();

		for (int j = 0; j < _help_array.Length; j++)
		{
			var element = _help_array[j];
			var state = ReleaseState.NON;
			if (element.released == true)
			{
				state = ReleaseState.RELEASE;
			}

			help_flag_set = help_flag_set + $"{element.helpNo}:{(int)state}" + ",";
			m_HelpFlagDict.Add(element.helpNo, state);
		}

		PlayerPrefs.SetString("help_flag", help_flag_set);
	}

	/// <summary>
	/// Marks every entry RELEASE, whether or not its data says released.
	/// </summary>
	public void HelpBookAllOn()
	{
		string help_flag_set = String.Empty;

		var _help_array = GlobalResources.GLOBAL_RESOURCES.helpBookData.elements;

		m_HelpFlagDict.Clear();

		for (int j = 0; j < _help_array.Length; j++)
		{
			var element = _help_array[j];
			help_flag_set = help_flag_set + $"{element.helpNo}:{(int)ReleaseState.RELEASE}" + ",";
			m_HelpFlagDict.Add(element.helpNo, ReleaseState.RELEASE);
			continue;
		}

		PlayerPrefs.SetString("help_flag", help_flag_set);
	}
}
