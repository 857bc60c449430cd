/*
 * Hides the main UI and shows tutorial text entry 1 in a paged window until it is destroyed. It
 * then advances tutorial progress to the movement step, saves it, restores the UI and destroys
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UGUI;

public class TutorialFirstInMessage : MonoBehaviour
{
	private void Start()
	{
		base.StartCoroutine(this.DispMessageWindow());
	}

	private void Update()
	{
	}

	private IEnumerator DispMessageWindow()
	{
		UIManager.MainUIVisible = false;
		PagedMessageWindow pagedMessage = PagedMessageWindow.Create(null, 0f);
		pagedMessage.SetMessageInfo(GlobalResources.GLOBAL_RESOURCES.tutorialTextData.find(1).text);
		while (pagedMessage)
		{
			yield return null;
		}
		TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.CONTROL_TUTORIAL_MOVE;
		TutorialManager.inst.SaveProgress();
		UIManager.MainUIVisible = true;
		TutorialFirstInMessage.Destroy(this.gameObject);
		yield break;
	}
}
