/*
 * Drives a menu window with three reset actions (status, learned skills, job), each run as a
 * coroutine that hides the menu's child objects, asks a modal yes/no question and then calls the
 * server or the job-change flow. The window's own GameObject stays active while its children are
 * hidden, so the running coroutine is not stopped. Hidden children are shown again when the user
 * answers no or the job change fails. After a successful reset or job change, the whole window is
 * deactivated. m_isBackKey follows the children's visibility, so the back key works only while the
 * menu buttons are shown.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 職メニューウィンドウ
/// </summary>
public class JobMenuWindow : UiPanelControl
{
	[SerializeField] private UILabel m_TitleLabel;
	[SerializeField] private UILabel m_SkillResetButtonLabel;
	[SerializeField] private UILabel m_StatusResetButtonLabel;
	[SerializeField] private UILabel m_ReJobChangeResetButtonLabel;
	[SerializeField] private UILabel m_CloseButton;

	/// <summary>
	/// Stays false until Start has filled the labels. After that, ActiveOnOff keeps it equal to the
	/// children's visibility, so the back key cannot close the window while a dialog from one of
	/// the coroutines is open.
	/// </summary>
	private bool m_isBackKey = false;

	protected override void Awake()
	{
		base.Awake();

		// The focus list is built from the serialized label fields' parent objects, so those
		// references must already be assigned when Awake runs.
		SetFocus();
	}

	private void Start()
	{
		JobWindowManager mng = JobWindowManager.instance;

		// Indexes into the manager's text dictionary; each key used here must be present.
		m_TitleLabel					.text = mng.textDictionary[ 3];
		m_SkillResetButtonLabel			.text = mng.textDictionary[ 2];
		m_StatusResetButtonLabel		.text = mng.textDictionary[ 0];
		m_ReJobChangeResetButtonLabel	.text = mng.textDictionary[ 1];
		m_CloseButton					.text = mng.textDictionary[33];

		m_isBackKey = true;
	}

	/// <summary>
	/// Override this method for implementing functions
	/// </summary>
	/// <param name="component">Component.</param>
	public override void OnChildClick(GameObject component)
	{
		// The child's GameObject name picks the action. Names that match none of the four values
		// are ignored.
		string strTmp = component.name;

		if(strTmp == Module.gxm<string>(1043987462u))
		{
			StartCoroutine(ClickStatusButton());
		}
		else if(strTmp == Module.gxm<string>(2598112653u))
		{
			StartCoroutine(ClickSkillResetButton());
		}
		else if(strTmp == Module.gxm<string>(3162795202u))
		{
			StartCoroutine(ClickJobChangeButton());
		}
		else if(strTmp == Module.gxn<string>(3251582442u))
		{
			// Closes the window directly, without any confirmation dialog.
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Override this method for implementing functions
	/// </summary>
	public override void OnBackKey()
	{
		if(m_isBackKey)
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// ステータスリセットボタン処理
	/// </summary>
	private IEnumerator ClickStatusButton()
	{
		ActiveOnOff(false);

		// The dialog is created as a separate object and is not one of this window's children, so
		// ActiveOnOff(false) does not hide it.
		GameObject resetYesNo = CommonApi.CreateUi(Module.gxm<string>(109596958u), Module.gxn<string>(2636676844u));
		YesNoWindow checkAdvantageWindow = resetYesNo.AddComponent<YesNoWindow>();
		checkAdvantageWindow.SetButtonText(JobWindowManager.instance.textDictionary[35], JobWindowManager.instance.textDictionary[36]);
		checkAdvantageWindow.SetText(JobWindowManager.instance.textDictionary[22], JobWindowManager.instance.textDictionary[23]);
		checkAdvantageWindow.SetModal();

		// The dialog signals that it has been answered by deactivating its own object; the
		// coroutine waits for that.
		yield return new WaitUntil(() => !resetYesNo.activeSelf);

		// The answer is copied before DestroyImmediate, because the window component is destroyed
		// along with its object.
		bool yesnoResult = checkAdvantageWindow.m_result;
		DestroyImmediate(resetYesNo);

		if(yesnoResult)
		{
			ServerApiResult apiResult = ServerApiResult.None;

			// The connect dialog is shown only for the duration of the server call. apiResult is
			// set by the callback before the yield resumes; if the callback never runs, it stays
			// None and the failure text is shown.
			CommonUtilBase.CreateConnectDialog();

			yield return CommonApi.BeginnerStatusResetStart((obj) => {
				apiResult = obj;
			});

			CommonUtilBase.DeleteConnectDialog();

			// The same OK dialog is used for success and failure; only its text (24/25 or 26/27)
			// differs.
			GameObject okDialog = CommonApi.CreateUi(Module.gxl<string>(3341118687u), Module.gxm<string>(4151088005u));
			OKWindow loadErrorMessageWindow = okDialog.AddComponent<OKWindow>();
			loadErrorMessageWindow.SetModal();

			if(apiResult == ServerApiResult.GAMEAPIRESULT_OK)
			{
				loadErrorMessageWindow.SetText(JobWindowManager.instance.textDictionary[24], JobWindowManager.instance.textDictionary[25]);
			}
			else
			{
				loadErrorMessageWindow.SetText(JobWindowManager.instance.textDictionary[26], JobWindowManager.instance.textDictionary[27]);
			}

			yield return new WaitUntil(() => !okDialog.activeSelf);
			DestroyImmediate(okDialog);

			// The window closes after any reset attempt the user confirmed, whether it succeeded
			// or failed. Only a no answer brings the menu back.
			gameObject.SetActive(false);
		}
		else
		{
			ActiveOnOff(true);
		}
		yield break;
	}

	/// <summary>
	/// スキルリセットボタン処理
	/// </summary>
	/// <returns>The skill reset button.</returns>
	private IEnumerator ClickSkillResetButton()
	{
		ActiveOnOff(false);

		GameObject resetYesNo = CommonApi.CreateUi(Module.gxn<string>(3760077192u), Module.gxn<string>(2636676844u));
		YesNoWindow checkAdvantageWindow = resetYesNo.AddComponent<YesNoWindow>();
		checkAdvantageWindow.SetButtonText(JobWindowManager.instance.textDictionary[35], JobWindowManager.instance.textDictionary[36]);
		// The body text is joined from dictionary entries 16 and 17 with two fixed strings between
		// and after them.
		checkAdvantageWindow.SetText(JobWindowManager.instance.textDictionary[15], JobWindowManager.instance.textDictionary[16] + Module.gxo<string>(507147950u) + JobWindowManager.instance.textDictionary[17] + Module.gxm<string>(3709955212u));
		checkAdvantageWindow.SetModal();

		yield return new WaitUntil(() => !resetYesNo.activeSelf);

		bool yesnoResult = checkAdvantageWindow.m_result;
		DestroyImmediate(resetYesNo);

		if(yesnoResult)
		{
			ServerApiResult resetResult = ServerApiResult.None;
			CommonUtilBase.CreateConnectDialog();

			yield return CommonApi.LerningSkillResetStart((obj) => {
				resetResult = obj;
			});

			CommonUtilBase.DeleteConnectDialog();

			GameObject okDialog = CommonApi.CreateUi(Module.gxn<string>(3760077192u), Module.gxn<string>(4023869477u));
			OKWindow loadErrorMessageWindow = okDialog.AddComponent<OKWindow>();
			loadErrorMessageWindow.SetModal();

			if( resetResult == ServerApiResult.GAMEAPIRESULT_OK )
			{
				// Shortcuts are cleared only when the server reports success, so a failed reset
				// leaves the shortcut bar unchanged.
				RemoveSkill();
				loadErrorMessageWindow.SetText(JobWindowManager.instance.textDictionary[18], JobWindowManager.instance.textDictionary[19]);
			}
			else
			{
				loadErrorMessageWindow.SetText(JobWindowManager.instance.textDictionary[20], JobWindowManager.instance.textDictionary[21]);
			}
			yield return new WaitUntil(() => !okDialog.activeSelf);
			DestroyImmediate(okDialog);

			gameObject.SetActive(false);
		}
		else
		{
			ActiveOnOff(true);
		}
		yield break;
	}

	/// <summary>
	/// 習得したスキルをショートカットから削除する
	/// </summary>
	void RemoveSkill()
	{
		var list = ShortCutManager.m_inst.myCharaShortcut.shortcutData;
		List<int> number = new List<int>();

		// Collects the slot indices of every Skill-kind shortcut first. For example, if slots 0
		// and 3 hold skills, number becomes [0, 3]. Each of those slots is then reset, and the
		// buttons are refreshed once at the end.
		for( int i = 0 ; i < list.Length ; ++i )
		{
			var data = list[i];
			if(data.kind != ShortcutKind.Skill)continue;
			number.Add(i);
		}

		for (int i = 0; i < number.Count; ++i)
		{
			ShortCutManager.m_inst.ShortcutReset(number[i]);
		}

		ShortCutManager.m_inst.ShortCutButtonUpdate();
	}

	/// <summary>
	/// ジョブリセットボタン処理
	/// </summary>
	IEnumerator ClickJobChangeButton()
	{
		ActiveOnOff(false);

		GameObject yesnoObject = CommonApi.CreateUi(Module.gxn<string>(3760077192u), Module.gxm<string>(4168079698u));
		YesNoWindow yesnoWindow = yesnoObject.AddComponent<YesNoWindow>();
		yesnoWindow.SetModal();
		yesnoWindow.SetButtonText(JobWindowManager.instance.textDictionary[35], JobWindowManager.instance.textDictionary[36]);
		yesnoWindow.SetText(JobWindowManager.instance.textDictionary[28], JobWindowManager.instance.textDictionary[29]);

		yield return new WaitUntil(() => !yesnoObject.activeSelf);

		bool selected = yesnoWindow.m_result;
		DestroyImmediate(yesnoObject);

		if (selected)
		{
			var data = JobChangeMode.Create();
			// This coroutine ends right after Init, and the menu children stay hidden. The result
			// arrives later through the callback, and 'if (this)' skips starting the follow-up
			// coroutine when this component has already been destroyed.
			data.Init( (res, take_off) => {
				if (this)
				{
					StartCoroutine(JobChangeMsgTask(res, take_off));
				}
			}, JobChangeMode.Mode.ReChange,JobWindowManager.instance.jobNo);
		}
		else
		{
			ActiveOnOff(true);
		}

		yield break;
	}

	/// <summary>
	/// 転職メッセージ処理
	/// </summary>
	/// <returns>The job change message task.</returns>
	/// <param name="res">If set to <c>true</c> res.</param>
	private IEnumerator JobChangeMsgTask(bool res, bool take_off)
	{
		if(res)
		{
			UGUI.PagedMessageWindow window = UGUI.PagedMessageWindow.Create(null);
			window.SetMessageInfo(string.Format(JobWindowManager.instance.textDictionary[32], JobWindowManager.instance.jobName));
			// Waits until the message window object has been destroyed (Unity null check), not
			// merely deactivated.
			yield return new WaitUntil(() => !window);

			gameObject.SetActive(false);

			// take_off comes from the job-change callback. When it is true, an extra informational
			// text from the string table is shown after the window closes.
			if(take_off)
			{
				UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.APP_GO_END), false);
			}
		}
		else
		{
			// On failure, the menu buttons and the back key come back, so the user can try again.
			ActiveOnOff(true);
		}
		yield break;
	}

	/// <summary>
	/// 子ボタンの活性・非活性処理
	/// </summary>
	/// <param name="isActive"></param>
	private void ActiveOnOff(bool isActive)
	{
		int childCount = transform.childCount;
		for(int i = 0 ; i < childCount; i++)
		{
			// Only direct children are toggled. Deeper descendants keep their own active state,
			// but they are hidden along with their parent.
			transform.GetChild(i).gameObject.SetActive(isActive);
		}
		m_isBackKey = isActive;
	}

	/// <summary>
	/// フォーカス処理
	/// </summary>
	void SetFocus()
	{
		// EXCLUSIVE mode limits focus to the four button objects, with this window given as the
		// owner.
		var focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.EXCLUSIVE, gameObject);
	}

	/// <summary>
	/// フォーカス対象オブジェクトリスト取得
	/// </summary>
	/// <returns></returns>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		// Each label's parent is taken as the button object, so each label must sit directly under
		// its button. The order here is the order passed to the focus component.
		list.Add(m_ReJobChangeResetButtonLabel	.transform.parent.gameObject);
		list.Add(m_CloseButton					.transform.parent.gameObject);
		list.Add(m_SkillResetButtonLabel		.transform.parent.gameObject);
		list.Add(m_StatusResetButtonLabel		.transform.parent.gameObject);
		return list;
	}
}
