/*
 * Runs a preset-selection screen. It loads a window prefab under the UI root and fills its select
 * panel with one job per global PvP preset. For the chosen preset it shows job info and skill
 * icons, and an avatar preview that plays the preset's skills in a loop. The isExecuting flag
 * blocks input and the auto-loop while the preview model or skill effects load; coroutines set it
 * and clear it. Each skill's effect prefabs are loaded once and remembered in
 * effectLoadedSkillList. Callers use Create and then Init; OK passes true and the selected preset
 * to the callback, and cancel passes false and null, after which the object destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// プリセットモードモジュール
/// </summary>
public class PresetMode : MonoBehaviour
{
	/// <summary>
	/// Set only by CreateWindow in Start; the panel properties below read through it, so they throw
	/// a NullReferenceException until Start has run.
	/// </summary>
	private PreviewPresetWindow window { get; set; } = null;

	protected virtual SkillAvatarPreview avatarPreview
	{
		get { return window.avatarPreview; }
	}

	protected virtual PresetButtonPanel buttonPanel
	{
		get { return window.buttonPanel; }
	}

	protected virtual PresetSkillSelectPanel skillPanel
	{
		get { return window.skillPanel; }
	}

	protected virtual JobDescriptionPanel descriptionPanel
	{
		get { return window.descriptionPanel; }
	}

	protected virtual PresetSelectPanel selectPanel
	{
		get { return window.selectPanel; }
	}

	/// <summary>
	/// 現在選択されているジョブの要素
	/// </summary>
	public JobElement selectedJobElement { get; private set; } = null;

	/// <summary>
	/// 現在選択されているジョブのID
	/// </summary>
	public int selectedJobNo
	{
		// Throws until OnSelectJob has set selectedJobElement at least once.
		get { return selectedJobElement.id; }
	}

	/// <summary>
	/// 選択中プリセットのデータ
	/// </summary>
	public PresetPvPElement selectedPreset { get; private set; } = null;

	/// <summary>
	/// Skills of the selected preset in display order; LoopSkillUpdate steps through this list.
	/// </summary>
	private List<SkillItemElement> currentSkillList { get; set; }

	/// <summary>
	/// Used by LoopSkillUpdate to find which skill to play next.
	/// </summary>
	private SkillItemElement lastInvokeSkill { get; set; } = null;

	private HelpBookElement helpBookElement { get; set; } = null;

	/// <summary>
	/// Entries are only ever added, so a skill loaded for one preset is not loaded again when
	/// another preset shows it.
	/// </summary>
	private List<SkillItemElement> effectLoadedSkillList { get; set; }

	/// <summary>
	/// Non-null while a SkillEffectLoadAndInvoke coroutine runs; the auto-loop waits while it is
	/// set.
	/// </summary>
	private Coroutine effectLoadTask { get; set; } = null;

	/// <summary>
	/// Called by OK and cancel, so Init must run before either can be pressed.
	/// </summary>
	private Action<bool, PresetPvPElement> resultAction { get; set; }

	//================================================================
	// エフェクト管理
	//================================================================
	private EffectManager effectManager => SceneManager.effectManager;

	/// <summary>
	/// ウインドウの表示状態
	/// </summary>
	private bool visible { get => window.visible; set => window.visible = value; }

	/// <summary>
	/// 動作中フラグ
	/// </summary>
	private bool isExecuting { get; set; } = false;

	/// <summary>
	/// Awake runs during AddComponent, but Start runs only before the first Update, which gives the
	/// caller time to call Init on the returned component.
	/// </summary>
	public static PresetMode Create()
	{
		GameObject controller = new GameObject("PresetMode");

		controller.transform.SetParent(GameSystemBase.UIRoot.transform, false);

		return controller.AddComponent<PresetMode>();
	}

	public void Init(Action<bool, PresetPvPElement> resultAction)
	{
		this.resultAction = resultAction;
	}

	void Awake()
	{
		currentSkillList = new List<SkillItemElement>();
		effectLoadedSkillList = new List<SkillItemElement>();

		CommonApiBase.AddDeleteUIObject(gameObject);
	}

	void Start()
	{
		// The window must exist before RegistEvent and every panel access below.
		CreateWindow();

		// After this, Start fills the select panel with two arrays that share an index (job i
		// belongs to preset i) and selects preset 0 when the list is not empty.
		RegistEvent();

		// PvP視点の設定
		avatarPreview.ResetPreviewCamera(new Rect(0f, 0f, 1f, 1f));

		// プリセット一覧
		List<PresetPvPElement> list = GlobalResources.GLOBAL_RESOURCES.presetPvPData.presetList;

		// プリセットで使用するジョブリストを取得する
		JobElement[] jobList = GetDispJobList(list);

		// プリセット一覧画面を更新する
		selectPanel.SetPresetList(jobList, list.ToArray());

		// 一番最初のセットを選択する
		if (jobList != null && jobList.Length > 0)
		{
			// 先頭のプリセットを初期表示
			OnSelectJob(jobList[0], list[0]);

			// デフォルトが選択状態になってるのでフォーカスをプリセットに設定
			window.SetFocus();
		}
	}

	/// <summary>
	/// Drives the automatic skill loop every frame.
	/// </summary>
	void Update()
	{
		// スキルの呼び出し
		LoopSkillUpdate();
	}

	void OnDestroy()
	{
		// Also stops and destroys the avatar preview before the window itself is destroyed.
		UnregistEvent();

		// 読み込んだオブジェクトを破棄する
		if (window != null)
			Destroy(window.gameObject);
	}

	/// <summary>
	/// プリセット画面生成
	/// </summary>
	protected virtual void CreateWindow()
	{
		UnityEngine.Object orig = Resources.Load("Prefabs/UIParts/PvP/PreviewPresetWindow");

		GameObject go = (GameObject)Instantiate(orig);
		go.transform.SetParent(GameSystemBase.UIRoot.transform, false);

		this.window = go.GetComponent<PreviewPresetWindow>();
	}

	/// <summary>
	/// イベント登録
	/// </summary>
	protected virtual void RegistEvent()
	{
		selectPanel.onSelectJob.AddListener(OnSelectJob);
		skillPanel.onClickSkillIcon.AddListener(OnClickSkillButton);

		buttonPanel.onOkayButtonClick.AddListener(OnClickOkayButton);
		buttonPanel.onCancelButtonClick.AddListener(OnClickCancelButton);

		// バックキーに閉じる処理を紐づける
		window.onBackKey.AddListener(OnClickCancelButton);
	}

	/// <summary>
	/// イベント登録解除
	/// </summary>
	protected virtual void UnregistEvent()
	{
		// The window can be null if the object is destroyed before Start has run.
		if (window != null)
		{
			if (selectPanel != null)
				selectPanel.onSelectJob.RemoveListener(OnSelectJob);
			if (skillPanel != null)
				skillPanel.onClickSkillIcon.RemoveListener(OnClickSkillButton);

			if (buttonPanel != null)
				buttonPanel.onOkayButtonClick.RemoveListener(OnClickOkayButton);

			window.onBackKey.RemoveListener(OnClickCancelButton);

			if (avatarPreview != null)
			{
				// プレビュー停止
				avatarPreview.PreviewEnd();
				Destroy(avatarPreview.gameObject);
			}
		}
	}

	/// <summary>
	/// プリセットリストよりセレクトリストを取得する
	/// </summary>
	/// <param name="presetList"></param>
	/// <returns></returns>
	private JobElement[] GetDispJobList(List<PresetPvPElement> presetList)
	{
		// Builds one entry per preset in the same order; whatever FindByJobID returns is added
		// as-is.
		List<JobElement> jobElements = new List<JobElement>();

		foreach (var element in presetList)
		{
			jobElements.Add(GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(element.job_id));
		}

		return jobElements.ToArray();
	}

	/// <summary>
	/// ジョブ選択時イベント
	/// </summary>
	/// <param name="element"></param>
	private void OnSelectJob(JobElement element, PresetPvPElement preset)
	{
		// Selection is ignored while a load runs or before the current preview model has finished
		// loading.
		if (isExecuting) return;
		if (!avatarPreview.ModelLoadEnd) return;

		selectedJobElement = element;
		selectedPreset = preset;
		descriptionPanel.SetJobInfo(element);

		currentSkillList = GetDispSkillList(preset.skills);

		skillPanel.SetSkills(currentSkillList);

		// 選択中表示
		selectPanel.SetSelect(element);

		// Set here, and not only inside the coroutine, so that input and the auto-loop are blocked
		// from this point on.
		isExecuting = true;

		// Stops an effect load for the previous preset's skill. The stopped coroutine never
		// reaches its own reset lines, so the handle is cleared here.
		if (effectLoadTask != null)
		{
			StopCoroutine(effectLoadTask);
			effectLoadTask = null;
		}

		// This coroutine's handle is not kept in effectLoadTask; only isExecuting guards the time
		// it runs.
		StartCoroutine(PreviewLoadTask(element, currentSkillList));
	}

	/// <summary>
	/// OKボタン押下時
	/// </summary>
	private void OnClickOkayButton()
	{
		// Passes selectedPreset, which is still null if no preset was ever selected.
		if (isExecuting) return;

		resultAction(true, selectedPreset);
		Destroy(gameObject);
	}

	/// <summary>
	/// キャンセルボタン押下時
	/// </summary>
	private void OnClickCancelButton()
	{
		if (isExecuting) return;

		// Blocks a second cancel, for example from the back key, until the deferred Destroy takes
		// effect at the end of the frame.
		isExecuting = true;

		resultAction(false, null);
		Destroy(gameObject);
	}

	/// <summary>
	/// スキルボタンが押されたとき
	/// </summary>
	/// <param name="element"></param>
	private void OnClickSkillButton(SkillItemElement element)
	{
		if (isExecuting) return;

		if (effectLoadTask != null)
		{
			StopCoroutine(effectLoadTask);
			effectLoadTask = null;
		}

		skillPanel.SetSelect(element);

		// A skill whose effects are already loaded plays at once; otherwise a coroutine loads them
		// first and then plays the skill.
		if (effectLoadedSkillList.Contains(element))
		{
			InvokeSkill(element);
		}
		else
		{
			effectLoadTask = StartCoroutine(SkillEffectLoadAndInvoke(element));
		}
	}

	private void InvokeSkill(SkillItemElement element)
	{
		// Skipped while the preview model is still loading, and lastInvokeSkill stays unchanged.
		if (avatarPreview.ModelLoadEnd)
		{
			if (element != null)
			{
				avatarPreview.StartSkill(element, 0);
				lastInvokeSkill = element;
			}
		}
	}

	/// <summary>
	/// スキル上映のアップデート
	/// </summary>
	private void LoopSkillUpdate()
	{
		// Starts the next skill only when nothing is loading, the avatar is not attacking, and the
		// list has at least one skill.
		if (!isExecuting)
		{
			// スキル表示
			if (avatarPreview.isAttacking == false)
			{
				// 上映するスキルがあるときだけ
				if (currentSkillList != null && currentSkillList.Count != 0)
				{
					// エフェクト読み込み中は待つ
					if (effectLoadTask != null)
					{
						return;
					}

					// 現在実行中のスキルの次のスキルを発動
					if (lastInvokeSkill != null)
					{
						// Gives -1 when the last skill is not in the current list, and then
						// nothing starts this frame.
						int no = currentSkillList.IndexOf(lastInvokeSkill);
						if (no >= 0)
						{
							int nextNo;

							// Wraps to the start: with 3 skills and index 2 last played, nextNo is
							// 0.
							if (no + 1 == currentSkillList.Count)
							{
								nextNo = 0;
							}
							else
							{
								nextNo = no + 1;
							}

							// Goes through OnClickSkillButton so the icon selection updates and an
							// unloaded skill's effects load before it plays.
							OnClickSkillButton(currentSkillList[nextNo]);
						}
					}
					else
					{
						// 最後にスキル発動していなかったら、リストの先頭のスキルを発動
						// 先頭のスキルが未ロード状態な可能性もあるので、ロード状態を含めて
						// スキルの呼び出の動作とする。
						OnClickSkillButton(currentSkillList[0]);
					}
				}
			}
		}
	}

	/// <summary>
	/// リストからスキル要素リストを取得します(既存スキルから外されてるスキルは取得しません)
	/// </summary>
	/// <param name="skillIds">スキルIDリスト</param>
	/// <returns>スキル要素リスト</returns>
	private List<SkillItemElement> GetDispSkillList(List<int> skillIds)
	{
		List<SkillItemElement> skillList = new List<SkillItemElement>();

		foreach (var skillId in skillIds)
		{
			// スキル都合上、前作のスキル除外されてたら指定無効とする
			if (skillId == 93)
			{
				// Skill ID 93 is dropped, so it never shows in the panel or the loop.
				continue;
			}

			skillList.Add(GlobalResources.GLOBAL_RESOURCES.skillItemData.find(skillId));
		}

		return skillList;
	}

	/// <summary>
	/// プレビューコルーチン
	/// </summary>
	/// <param name="element">装備ジョブ</param>
	/// <param name="skillList">上映するスキルリスト</param>
	/// <returns></returns>
	private IEnumerator PreviewLoadTask(JobElement element, List<SkillItemElement> skillList)
	{
		isExecuting = true;

		// Starts the preview with the player's avatar; ModelLoadEnd is awaited below.
		this.avatarPreview.PreviewStart(PlayerController.inst.GetAvatar);

		// ローディング中
		window.previewVisible = false;

		// The connect dialog covers loading and is removed once the model is ready.
		CommonUtilBase.CreateConnectDialog();

		// 先頭のスキルは未ロードの可能性があるので
		if (skillList.Count > 0 && !effectLoadedSkillList.Contains(skillList[0]))
		{
			// Loads the first skill's effects in advance so the first playback does not need a
			// separate load.
			yield return SkillEffectLoadTask(skillList[0]);
		}

		// Waits until the preview model has loaded.
		yield return new WaitUntil(() => avatarPreview.ModelLoadEnd);

		window.previewVisible = true;

		CommonUtilBase.DeleteConnectDialog();

		// 基本スキルの発動
		InvokeSkill(skillPanel.selectedSkillElement);

		// Clearing the flag lets input and LoopSkillUpdate continue.
		isExecuting = false;
	}

	/// <summary>
	/// スキルエフェクトの読み込みと同時発動
	/// </summary>
	/// <param name="element"></param>
	/// <returns></returns>
	private IEnumerator SkillEffectLoadAndInvoke(SkillItemElement element)
	{
		// Blocks input while loading, and this blocks other skill clicks too.
		isExecuting = true;

		yield return SkillEffectLoadTask(element);

		// These resets run only when the load completes; callers that stop this coroutine clear
		// effectLoadTask themselves.
		isExecuting = false;
		effectLoadTask = null;

		InvokeSkill(element);
	}

	/// <summary>
	/// スキルエフェクト読み込みタスク
	/// </summary>
	/// <param name="element"></param>
	/// <returns></returns>
	private IEnumerator SkillEffectLoadTask(SkillItemElement element)
	{
		// Uses the item sub-kind of the preview avatar's original weapons, or 0 when an item is
		// not found, to choose which effects to load.
		var rightItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(avatarPreview.PreviewModel.GetAvatar.rightweapon_id_org); // プレビュー用のrightweapon_id_org
		var leftItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(avatarPreview.PreviewModel.GetAvatar.leftweapon_id_org);   // プレビュー用のleftweapon_id_org

		int right_weapon_type = rightItem != null ? rightItem.itemsubKind : 0;
		int left_weapon_type = leftItem != null ? leftItem.itemsubKind : 0;

		List<EffectElement> effectList = GetEffectElementsFromSkillTree(element, right_weapon_type, left_weapon_type);

		var quality = SceneManager.inst.GetEffectQualityType(-1);
		// Each effect prefab load is awaited before the next one starts; the skill is marked as
		// loaded only after all of them.
		for (int i = 0; i < effectList.Count; i++)
		{
			yield return effectManager.LoadEffectPrehabStart(effectList[i], quality);
		}

		// エフェクトロードした
		effectLoadedSkillList.Add(element);
	}

	/// <summary>
	/// ◆スキルを最後までたどるように親の親の親まで追加
	/// -> 再帰
	/// </summary>
	/// <param name="skill"></param>
	/// <param name="right_weapon_type"></param>
	/// <param name="left_weapon_type"></param>
	/// <returns></returns>
	private static List<EffectElement> GetEffectElementsFromSkillTree(SkillItemElement skill, int right_weapon_type, int left_weapon_type)
	{
		// Gets the skill's IDs, expands them with derived skills for the two weapon types, and
		// then collects the effects of all the resulting skills.
		var skillIds = skill.GetSkillIds();
		var skillElements = SkillElement.GetSkillElementsAddDeriveSkills(skillIds, right_weapon_type, left_weapon_type);
		var reslt = SkillElement.GetEffectsBySkills(skillElements);
		return reslt;
	}
}
