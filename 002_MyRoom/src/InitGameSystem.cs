/*
 * Runs the app's start-up sequence as a Unity coroutine, reports loading progress to the logo
 * scene's loading window, and forces lighter graphics options when memory is short. Most private
 * methods only return coroutines or enumerators defined elsewhere in this partial class. Progress
 * is a single ratio built from this object's counters plus static counters on GameSystemBase.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public partial class InitGameSystem : MonoBehaviour {
	/// <summary>
	/// Step counter measured against subtask_num; SubtaskCountUp is what advances it.
	/// </summary>
	private int subtask_count;
	private float multilingual_task_count;
	private float sys_dat_task_count;
	private float sys_motion_task_count;
	private string err_text;
	private bool isPubPlayer;
	private bool timeoutWebApi;
	public static int usedMemAtAppStart;
	public static int freeMemAtAppStart;
	private int subtask_num = 27;
	/// <summary>
	/// Fixed weights for the multilingual, system data and motion phases, against which the
	/// matching counters above are measured.
	/// </summary>
	private readonly float multilingual_task_num = 30f;
	private readonly float sys_dat_task_num = 20f;
	private readonly float sys_motion_task_num = 5f;

	public bool IsDoneInit {
		get;
		private set;
	}

	public bool AllowShowDialog {
		get;
		set;
	}

	public int? charaCount {
		get;
		private set;
	}

	/// <summary>
	/// Unity runs a returned IEnumerator from Start as a coroutine, so the whole start-up sequence
	/// lives in Initialize.
	/// </summary>
	private IEnumerator Start() {
		return Initialize();
	}

	/// <summary>
	/// Each finished step also resets the sub-progress bar to zero, so the next step's detail bar
	/// starts empty. Nothing is shown when there is no GameLogoScene instance.
	/// </summary>
	private void SubtaskCountUp() {
		subtask_count++;
		if (GameLogoScene.Instance != null) {
			GameLogoScene.Instance.LoadingWindow.SetSubProgress(0f);
		}
	}

	public void updateProgress() {
		if (GameLogoScene.Instance != null) {
			// Example: 27 of 27 subtasks and 15 of 30 multilingual units done, with every other
			// counter and GameSystemBase total at zero, gives 42 / 82, about 0.51.
			float current = (float)subtask_count + (float)GameSystemBase.currentProgress + multilingual_task_count + sys_dat_task_count + sys_motion_task_count + GameSystemBase.currentShaderProgress;
			float total = (float)subtask_num + (float)GameSystemBase.totalProgress + multilingual_task_num + sys_dat_task_num + sys_motion_task_num + GameSystemBase.totalShaderProgress;
			GameLogoScene.Instance.LoadingWindow.SetMainProgress(current / total);
		}
	}

	private IEnumerator DisplayTermsOfService() {
		return TermsAgreeTask();
	}

	private IEnumerator ShowOfficialSiteDialog(string msg, string err_code, string err_text, bool useRetry) {
		return OfficialSiteDialogWaitTask(msg, err_code, err_text, useRetry);
	}

	public static IEnumerator OfficialSiteDialogTask(string msg, string err_code, string err_text, bool useRetry) {
		return DisplayErrorMessage(msg, err_code, err_text, useRetry);
	}

	private IEnumerator ShowErrorDialog(string msg, string err_text) {
		return DisplayMessageOnMenu(msg, err_text);
	}

	private IEnumerator ShowDialog(string msg) {
		return DisplayMessage(msg);
	}

	public IEnumerator wait_for_init_playerctrl() {
		return WaitForPlayerController();
	}

	public IEnumerator wait_for_init_scene() {
		return WaitForInitFinished();
	}

	/// <summary>
	/// Static entry point that runs Init on the given instance; a null argument throws at once.
	/// </summary>
	public static IEnumerator VersionCheck(InitGameSystem initGameSystem) {
		return initGameSystem.Init();
	}

	public static IEnumerator ServerVersionCheck() {
		return InitPrivateModule();
	}

	/// <summary>
	/// The heap size is converted from bytes to MiB before it is compared with the threshold. Only
	/// Android checks memory; other platforms reach the writes below only through
	/// NeedForceOptionSetting.
	/// </summary>
	private void CheckFreeMemorySpace() {
		long heapAvailableSize = PluginUtil.GetHeapAvailableSize();

		bool needOptionSetting = false;
		if (Application.platform == RuntimePlatform.Android) {
			needOptionSetting = heapAvailableSize / 1024L / 1024L < TorrelixSetting.Instance.GetDataOnPlatform().FreeMemorySpaceThreshold;
		}
		if (!needOptionSetting) {
			needOptionSetting = TorrelixSetting.Instance.NeedForceOptionSetting;
		}
		if (!needOptionSetting) {
			return;
		}

		// These writes overwrite any graphics choices the player saved earlier.
		PlayerPrefs.SetInt("unreadable_prefs_key_1", 0);
		PlayerPrefs.SetInt("unreadable_prefs_key_2", 2);
		PlayerPrefs.SetInt(OptionGraphicSettingWindow.GRA_PET_DISP_PREFS_KEY, 0);
		PlayerPrefs.SetInt(OptionGraphicSettingWindow.GRA_SUMMON_DISP_PREFS_KEY, 2);
		PlayerPrefs.SetInt("unreadable_prefs_key_3", 2);
		PlayerPrefs.SetInt(OptionGraphicSettingWindow.GRA_SCREEN_SIZE_PREFS_KEY, 0);
		PlayerPrefs.SetInt("unreadable_prefs_key_4", 1);
		PlayerPrefs.SetInt("unreadable_prefs_key_5", 4);
		PlayerPrefs.SetInt("unreadable_prefs_key_6", 0);
		PlayerPrefs.SetInt("unreadable_prefs_key_7", 1);
	}

	private IEnumerator CheckReviewInfo(string webApiRequestParam) {
		return CheckReviewMode();
	}

	/// <summary>
	/// The maintenance outcome reaches the caller through the result callback, not through the
	/// returned enumerator.
	/// </summary>
	private IEnumerator CheckMaintenanceState(Action<bool> result, string webApiRequestParam) {
		return CommonUtil.GetWebMaintenanceState(result, this);
	}

	private IEnumerator CheckOpenBrowser(string webApiRequestParam) {
		return GetMasterData(webApiRequestParam);
	}

	private IEnumerator CheckDispTitle(string webApiRequestParam) {
		return StartupWebApiAll(webApiRequestParam);
	}

	private IEnumerator DownloadSystemDatRevisionInfo() {
		return WebApiRequestXlsDatDateInfo();
	}

	private IEnumerator LoadMultiLanguage() {
		// The owner is set before the enumerator is handed back, so it holds this instance from
		// its first step.
		LoadMultilingualEnumerator iterator = new LoadMultilingualEnumerator();
		iterator.owner = this;
		return iterator;
	}

	private IEnumerator LoadSystemData() {
		LoadDatZipEnumerator iterator = new LoadDatZipEnumerator();
		iterator.owner = this;
		return iterator;
	}
}
