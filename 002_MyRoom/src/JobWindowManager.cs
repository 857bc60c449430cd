/*
 * Runs an NPC job-change conversation as one self-destroying UI manager. Create loads a single
 * prefab instance. Awake reads level thresholds and builds the text table. Start fetches the
 * character's job number and base level and picks a branch. A novice sees the NPC's first message
 * and then a job menu. A higher job sees only the NPC's second message when above the re-change
 * level cap; otherwise it sees a skill-reset notice and, if at or above the minimum level, a
 * JobChangeMode flow. Every branch ends in AllClose, which undoes Awake's hiding of the main UI.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UGUI;
public class JobWindowManager : MonoBehaviour
{
	/// <summary>
	/// Resources path that Create instantiates; the prefab must carry a JobWindowManager component.
	/// </summary>
	private static readonly string MANAGER_PATH = "Prefabs/UiPrefabs/JobWaarudo/JobWindowManager";
	/// <summary>
	/// Combined with GameConstants.UI_ROOT_PATH in CommonApi.CreateUi to build the novice job menu.
	/// </summary>
	private static readonly string JOBMENU_UI_PATH = "jobwaarudo/JobMenuWindow";
	/// <summary>
	/// A jobNo equal to this selects the menu branch in CreateWindow and the JC_CHANGE_MSG text in
	/// CloseTask.
	/// </summary>
	private const int NOVICE_NO = 1;
	/// <summary>
	/// Lowest base level that may open JobChangeMode; set by SetConstants, default 5.
	/// </summary>
	private int firstJobChangeMinLv = 0;
	/// <summary>
	/// Base levels above this get only the second NPC message; it also feeds the skill-reset text,
	/// default 30.
	/// </summary>
	private int reChangeJobMaxLv = 0;
	private short jobLv = 0;
	private JobMenuWindow jobMenuWindow = null;
	/// <summary>
	/// Assigned by Create after Instantiate, so after Awake but before Start reads it; if it is
	/// null, Start closes at once.
	/// </summary>
	private NPCElement npcElement;
	/// <summary>
	/// While set, Create returns this object instead of loading another.
	/// </summary>
	public static JobWindowManager instance { get; private set; }
	/// <summary>
	/// Keys into textDictionary, cast to int; LoadText fills one entry per key.
	/// </summary>
	public enum TEXT_KEY
	{
		JM_STATUS, //能力値リセット
		JM_REJOBCHANGE, //２次転生
		JM_SKILLRESET, //スキルリセット
		JM_TITLE, //タイトル
		JC_TITLE, //転職
		JC_CHANGE, //転職する
		JC_CHANGE_MSG, //転職メッセージ
		JC_SKILL_RESET_MSG, //スキルリセットメッセージ
		JC_MSG, //メッセージ
		JD_JC_TITLE, //転職タイトル
		JD_JC_OK, //転職OK 
		JD_JC_MSG, //転職メッセージ
		JD_JC_ALART_MSG, //転職アラートメッセージ
		JD_FAIL_JC_TITLE, //転職失敗タイトル
		JD_FAIL_JC_MSG, //転職失敗メッセージ
		JD_SKILL_RESET_TITLE, //スキルリセットタイトル
		JD_SKILL_RESET_MSG, //スキルリセットメッセージ
		JD_SKILL_RESET_ALART, //スキルリセットアラート
		JD_SKILL_SUCCESS_TITLE, //スキルリセット成功タイトル
		JD_SKILL_SUCCESS_MSG, //スキルリセット成功メッセージ
		JD_SKILL_FAIL_TITLE, //スキルリセット失敗タイトル
		JD_SKILL_FAIL_MSG, //スキルリセット失敗メッセージ
		JD_STATUS_RESET_TITLE, //能力値リセットタイトル
		JD_STATUS_RESET_MSG, //能力値リセットメッセージ
		JD_STATUS_SUCCESS_TITLE, //能力値リセット成功タイトル
		JD_STATUS_SUCCESS_MSG, //能力値リセット成功メッセージ
		JD_STATUS_FAIL_TITLE, //能力値リセット失敗タイトル
		JD_STATUS_FAIL_MSG, //能力値リセット失敗メッセージ
		JD_REJOB_TITLE, //２次転生タイトル
		JD_REJOB_MSG, //２次転生メッセージ
		JD_REJOB_CONF_MSG, //２次転生確認メッセージ
		JD_REJOB_CAUTION, //２次転生注意事項

		REJOB_COMP_MSG, //２次転生完了メッセージ
		CLOSE, //閉じる
		CANCEL, //キャンセル
		YES, //はい
		NO, //いいえ
		OK, //OK
	};
	/// <summary>
	/// Taken from inJobNo in the status response during Start.
	/// </summary>
	public int jobNo { get; private set; }
	public string jobName { get; set; }
	/// <summary>
	/// Written only by the JobChangeMode callback; when true, CloseTask plays the effect, sound and
	/// completion message.
	/// </summary>
	private bool isSuccessJobChange { get; set; }
	/// <summary>
	/// When true, CloseTask shows an extra info text after the completion message.
	/// </summary>
	private bool isEquipStripped { get; set; }
	public CompactDictionary<int, string> textDictionary { get; private set; }

	/// <summary>
	/// If an instance exists, element is ignored and the existing object is returned; otherwise the
	/// prefab is instantiated and element is stored on it.
	/// </summary>
	public static GameObject Create(NPCElement element)
	{
		Object obj;
		GameObject go;
		JobWindowManager createJob;
		if (instance == null)
		{
			obj = Resources.Load(MANAGER_PATH);
			go = null;
			createJob = null;
			if (obj != null)
			{
				go = (GameObject)Instantiate(obj);
				if (go != null)
				{
					createJob = go.GetComponent<JobWindowManager>();
					if (createJob != null)
						instance = createJob;
					createJob.npcElement = element;
				}
			}
			
		}
		return instance.gameObject;
	}
	/// <summary>
	/// SetConstants must run before LoadText, because the skill-reset text is formatted with
	/// reChangeJobMaxLv.
	/// </summary>
	private void Awake()
	{
		SetConstants();
		LoadText();
		// Stays hidden until CloseTask restores it.
		UIManager.MainUIVisible = false;
	}

	/// <summary>
	/// Each constant's first value is parsed with int.Parse, which throws on a non-numeric string;
	/// a missing constant falls back to the default.
	/// </summary>
	private void SetConstants()
	{
		ConstData constData = GlobalResources.GLOBAL_RESOURCES.constData;
		ConstElement item;
		item = constData.Find(GameConstants.FIRST_JOB_CHANGE_LV);
		firstJobChangeMinLv = item != null ? int.Parse(item.value[0]) : 5;
		item = constData.Find(GameConstants.RECHANGE_JOB_MAX_LV);
		reChangeJobMaxLv = item != null ? int.Parse(item.value[0]) : 30;
	}

	/// <summary>
	/// JC_TITLE and JC_CHANGE read the same table entry.
	/// </summary>
	private void LoadText()
	{
		textDictionary = new CompactDictionary<int, string>();
		textDictionary[(int)TEXT_KEY.JM_STATUS]                 = StringTable.GetStringTable((StringTable.TableData)2179); //能力値リセット
		textDictionary[(int)TEXT_KEY.JM_REJOBCHANGE]            = StringTable.GetStringTable((StringTable.TableData)2181); //２次転生
		textDictionary[(int)TEXT_KEY.JM_SKILLRESET]             = StringTable.GetStringTable((StringTable.TableData)2180); //スキルリセット
		textDictionary[(int)TEXT_KEY.JM_TITLE]                  = StringTable.GetStringTable((StringTable.TableData)2182); //タイトル
		textDictionary[(int)TEXT_KEY.JC_TITLE]                  = StringTable.GetStringTable((StringTable.TableData)2159); //転職
		textDictionary[(int)TEXT_KEY.JC_CHANGE]                 = StringTable.GetStringTable((StringTable.TableData)2159); //転職する
		textDictionary[(int)TEXT_KEY.JC_CHANGE_MSG]             = StringTable.GetStringTable((StringTable.TableData)2162); //転職メッセージ
		// The cap and the cap plus one are the format arguments; with the default 30 they are 30
		// and 31.
		textDictionary[(int)TEXT_KEY.JC_SKILL_RESET_MSG]        = string.Format(StringTable.GetStringTable((StringTable.TableData)2186), reChangeJobMaxLv, reChangeJobMaxLv + 1); //スキルリセットメッセージ
		textDictionary[(int)TEXT_KEY.JC_MSG]					= StringTable.GetStringTable((StringTable.TableData)2164); //メッセージ
		textDictionary[(int)TEXT_KEY.JD_JC_TITLE]               = StringTable.GetStringTable((StringTable.TableData)2165); //転職タイトル
		textDictionary[(int)TEXT_KEY.JD_JC_OK]                  = StringTable.GetStringTable((StringTable.TableData)2166); //転職OK
		textDictionary[(int)TEXT_KEY.JD_JC_MSG]                 = StringTable.GetStringTable((StringTable.TableData)2168); //転職メッセージ
		textDictionary[(int)TEXT_KEY.JD_JC_ALART_MSG]           = StringTable.GetStringTable((StringTable.TableData)2169); //転職アラートメッセージ
		textDictionary[(int)TEXT_KEY.JD_FAIL_JC_TITLE]          = StringTable.GetStringTable((StringTable.TableData)2170); //転職失敗タイトル
		textDictionary[(int)TEXT_KEY.JD_FAIL_JC_MSG]            = StringTable.GetStringTable((StringTable.TableData)2171); //転職失敗メッセージ
		textDictionary[(int)TEXT_KEY.JD_SKILL_RESET_TITLE]      = StringTable.GetStringTable((StringTable.TableData)2172); //スキルリセットタイトル
		textDictionary[(int)TEXT_KEY.JD_SKILL_RESET_MSG]        = StringTable.GetStringTable((StringTable.TableData)2173); //スキルリセットメッセージ
		textDictionary[(int)TEXT_KEY.JD_SKILL_RESET_ALART]      = StringTable.GetStringTable((StringTable.TableData)2174); //スキルリセットアラート
		textDictionary[(int)TEXT_KEY.JD_SKILL_SUCCESS_TITLE]    = StringTable.GetStringTable((StringTable.TableData)2175); //スキルリセット成功タイトル
		textDictionary[(int)TEXT_KEY.JD_SKILL_SUCCESS_MSG]      = StringTable.GetStringTable((StringTable.TableData)2176); //スキルリセット成功メッセージ
		textDictionary[(int)TEXT_KEY.JD_SKILL_FAIL_TITLE]       = StringTable.GetStringTable((StringTable.TableData)2177); //スキルリセット失敗タイトル
		textDictionary[(int)TEXT_KEY.JD_SKILL_FAIL_MSG]         = StringTable.GetStringTable((StringTable.TableData)2178); //スキルリセット失敗メッセージ
		textDictionary[(int)TEXT_KEY.JD_STATUS_RESET_TITLE]     = StringTable.GetStringTable((StringTable.TableData)2194); //能力値リセットタイトル
		textDictionary[(int)TEXT_KEY.JD_STATUS_RESET_MSG]       = StringTable.GetStringTable((StringTable.TableData)2195); //能力値リセットメッセージ
		textDictionary[(int)TEXT_KEY.JD_STATUS_SUCCESS_TITLE]   = StringTable.GetStringTable((StringTable.TableData)2190); //能力値リセット成功タイトル
		textDictionary[(int)TEXT_KEY.JD_STATUS_SUCCESS_MSG]     = StringTable.GetStringTable((StringTable.TableData)2191); //能力値リセット成功メッセージ
		textDictionary[(int)TEXT_KEY.JD_STATUS_FAIL_TITLE]      = StringTable.GetStringTable((StringTable.TableData)2192); //能力値リセット失敗タイトル
		textDictionary[(int)TEXT_KEY.JD_STATUS_FAIL_MSG]        = StringTable.GetStringTable((StringTable.TableData)2193); //能力値リセット失敗メッセージ
		textDictionary[(int)TEXT_KEY.JD_REJOB_TITLE]            = StringTable.GetStringTable((StringTable.TableData)2196); //２次転生タイトル
		textDictionary[(int)TEXT_KEY.JD_REJOB_MSG]              = StringTable.GetStringTable((StringTable.TableData)2197); //２次転生メッセージ
		textDictionary[(int)TEXT_KEY.JD_REJOB_CONF_MSG]         = StringTable.GetStringTable((StringTable.TableData)2198); //２次転生確認メッセージ
		textDictionary[(int)TEXT_KEY.JD_REJOB_CAUTION]          = StringTable.GetStringTable((StringTable.TableData)2199); //２次転生注意事項
		textDictionary[(int)TEXT_KEY.REJOB_COMP_MSG]            = StringTable.GetStringTable((StringTable.TableData)2200); //２次転生完了メッセージ
		textDictionary[(int)TEXT_KEY.CLOSE]                     = StringTable.GetStringTable((StringTable.TableData)2160); //閉じる
		textDictionary[(int)TEXT_KEY.CANCEL]                    = StringTable.GetStringTable((StringTable.TableData)2167); //キャンセル
		textDictionary[(int)TEXT_KEY.YES]                       = StringTable.GetStringTable((StringTable.TableData)11); //はい
		textDictionary[(int)TEXT_KEY.NO]                        = StringTable.GetStringTable((StringTable.TableData)12); //いいえ
		textDictionary[(int)TEXT_KEY.OK]                        = StringTable.GetStringTable((StringTable.TableData)10); //OK
	}
	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine, so the status request can be awaited here.
	/// </summary>
	private IEnumerator Start()
	{
		if (npcElement == null)
		{
			AllClose();
			yield break;
		}
		// The callback stores job number and base level before CreateWindow reads them.
		yield return CommonApi.GetCharaStatusStart(res =>
		{
			jobNo = res.inJobNo;
			jobLv = res.inBaseLv;
		});
		yield return CreateWindow();
	}

	/// <summary>
	/// With defaults, base level 35 on a non-novice job gets MessageTask, level 10 gets the
	/// skill-reset notice then JobChangeMode, and level 3 gets the notice then closes.
	/// </summary>
	private IEnumerator CreateWindow()
	{
		if (jobNo == NOVICE_NO)
		{
			yield return JobChangeMessage();
			CreateJobMenuWindow();

			// Blocks until the job menu deactivates itself, then closes everything.
			yield return new WaitWhile(() => jobMenuWindow.gameObject.activeSelf);
			AllClose();
		}
		else
		{	//2次以上
			if (jobLv > reChangeJobMaxLv)
			{
				// Started as its own coroutine, so CreateWindow ends here while MessageTask later
				// calls AllClose itself.
				StartCoroutine(MessageTask());
			}
			else
			{
				UGUI.PagedMessageWindow msg = UGUI.PagedMessageWindow.Create(null, 0f);
				msg.SetMessageInfo(textDictionary[(int)TEXT_KEY.JC_SKILL_RESET_MSG], npcElement.name);
				// Unity's object-to-bool conversion makes this wait until the message window is
				// destroyed.
				yield return new WaitWhile(() => msg);

				if (firstJobChangeMinLv > jobLv)
				{
					AllClose();
				}
				else
				{
					JobChangeMode jobChangeMode = JobChangeMode.Create();
					// The callback receives the success flag and whether equipment was stripped,
					// then closes.
					jobChangeMode.Init(
						(res, isEquipStrip) =>
						{
							isSuccessJobChange = res;
							isEquipStripped = isEquipStrip;
							AllClose();
						},
						JobChangeMode.Mode.FirstChange, jobNo);
				}
			}
		}
		
	}
	private void CreateJobMenuWindow()
	{
		jobMenuWindow = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, JOBMENU_UI_PATH).GetComponent<JobMenuWindow>();
	}

	/// <summary>
	/// Every exit path funnels through here so cleanup happens in one coroutine.
	/// </summary>
	private void AllClose()
	{
		StartCoroutine(CloseTask());
	}

	private IEnumerator CloseTask()
	{
		if (isSuccessJobChange)
		{
			//エフェクト再生
			EffectManager.inst.StartJobChangeEffect();
			//転職成功SE
			UISoundManager.PlaySound(UISoundManager.SoundType.JobChange);
			UGUI.PagedMessageWindow msg = UGUI.PagedMessageWindow.Create(null, 0f);
			// The novice text and the completion text both take jobName as their format argument.
			if (jobNo == NOVICE_NO)
				msg.SetMessageInfo(string.Format(textDictionary[(int)TEXT_KEY.JC_CHANGE_MSG], jobName), npcElement.name);
			else
				msg.SetMessageInfo(string.Format(textDictionary[(int)TEXT_KEY.REJOB_COMP_MSG], jobName), npcElement.name);
			yield return new WaitWhile(() => msg);
			if (isEquipStripped)
				UGUI.InformTextWindow.ShowText(StringTable.GetStringTable((StringTable.TableData)2187), false);
		}
		// Unity's null check skips this when no menu was created or it is already destroyed.
		if(jobMenuWindow)
			NGUITools.Destroy(jobMenuWindow.gameObject);
		// The main UI stays hidden while an ACShopWindowManager instance exists.
		if (!ACShopWindowManager.Inst)
			UIManager.MainUIVisible = true;
		// Destroying the manager last keeps this coroutine alive until the cleanup above has run.
		NGUITools.Destroy(gameObject);
	}

	/// <summary>
	/// Shows the NPC's first message and returns once the player has closed it.
	/// </summary>
	private IEnumerator JobChangeMessage()
	{
		UGUI.PagedMessageWindow msg = UGUI.PagedMessageWindow.Create(null, 0f);
		msg.SetMessageInfo(npcElement.message1, npcElement.name);
		yield return new WaitWhile(() => msg);
	}

	//スキル削除
	private void RemoveSkill()
	{
		// Works in two passes: it collects the indices of skill shortcuts first, then resets them,
		// so the array is never changed while it is being scanned.
		List<int> removecheck = new List<int>();
		// Each element is cast to ShortcutData, so the array must hold only that type.
		object[] shortcutData = ShortCutManager.m_inst.myCharaShortcut.shortcutData;
		for (int index = 0; index < shortcutData.Length; index++)
		{
			ShortcutData b = (ShortcutData)shortcutData[index];
			if(b.kind == ShortcutKind.Skill)
			{
				removecheck.Add(index);
			}
		}
		for (int i = 0; i < removecheck.Count; i++)
		{
			ShortCutManager.m_inst.ShortcutReset(removecheck[i]);
		}
		// Refreshes the shortcut buttons once, after all resets.
		ShortCutManager.m_inst.ShortCutButtonUpdate();
	}

	//２次だった場合のメッセージ
	private IEnumerator MessageTask()
	{
		// Shows the NPC's second message, waits until it closes, then closes the manager.
		UGUI.PagedMessageWindow msg = UGUI.PagedMessageWindow.Create(null, 0f);
		msg.SetMessageInfo(npcElement.message2, npcElement.name);
		yield return new WaitWhile(() => msg);
		AllClose();
	}
}
