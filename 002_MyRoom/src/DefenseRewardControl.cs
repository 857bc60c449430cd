/*
 * Fetches a defense result and a ranking for one element, then shows both in a reward window and
 * reports back when that window is closed. Init stores the callback and element and starts
 * StartTask, which runs both requests, waits on each, and only then creates and fills the window.
 * Destroying this component destroys the window; closing also calls the result callback with
 * Close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class DefenseRewardControl : MonoBehaviour
{
	public enum ResultType
	{
		None,
		Close
	}

	protected virtual DefenseRewardWindow window { get; set; }

	private Action<ResultType> resultAction { get; set; }

	private bool isExecuting { get; set; }

	private DefenseElement defenseElement { get; set; }

	public void Init(Action<ResultType> resultAction, DefenseElement defenseElement)
	{
		this.resultAction = resultAction;
		this.defenseElement = defenseElement;
		StartCoroutine(StartTask());
	}

	private void OnDestroy()
	{
		DestroyWindow();
	}

	protected virtual void CreateWindow()
	{
		GameObject windowObj = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "Prefabs/ProductScene/UI/DefenseRewardWindow", true);
		window = windowObj.GetComponent<DefenseRewardWindow>();
		window.onClickClose.AddListener(OnClickCloseButton);
	}

	protected virtual void DestroyWindow()
	{
		// Covers a window that was never created, such as when this is destroyed before the
		// requests finish, or one already destroyed by a close.
		if ((bool)window)
		{
			window.onClickClose.RemoveListener(OnClickCloseButton);
			UnityEngine.Object.Destroy(window.gameObject);
		}
	}

	private IEnumerator StartTask()
	{
		CommonUtilBase.CreateConnectDialog();
		DefenseResultResponsePacket resultRes = null;
		DefenseRankingResponsePacket rankingRes = null;
		// Both requests start before any wait, so they run side by side, and yielding each in turn
		// resumes only after both are done.
		List<Coroutine> coroutineList = new List<Coroutine>();
		coroutineList.Add(CommonApi.DefenseResultGetStart(delegate(DefenseResultResponsePacket res)
		{
			resultRes = res;
		}));
		coroutineList.Add(CommonApi.DefenseRankingGetStart(delegate(DefenseRankingResponsePacket res)
		{
			rankingRes = res;
		}, defenseElement.id));
		for (int num = 0; num < coroutineList.Count; num++)
		{
			yield return coroutineList[num];
		}
		CommonUtilBase.DeleteConnectDialog();
		CreateWindow();
		window.SetElement(defenseElement);
		window.SetResult(resultRes.info);
		window.SetRanking(rankingRes.dataS);
		window.SetMyBestScore(rankingRes.myRankData, rankingRes.bestScore);
	}

	private void OnClickCloseButton()
	{
		DestroyWindow();
		resultAction(ResultType.Close);
	}
}
