/*
 * Failure window for the evolution dungeon that passes its button handlers to the
 * EvolutionDungeonMenuManager singleton and, each frame, shows the try count and repair time text
 * the manager fills in. Manager calls are skipped while no instance exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EvolutionDungeonTryFailMenu : FailInDungeonPointWindow
{
	private void Update()
	{
		// Both start empty, so the labels are cleared when no manager exists.
		var str = string.Empty;
		var repairTimeText = string.Empty;

		if(EvolutionDungeonMenuManager.Instance != null)
		{
			EvolutionDungeonMenuManager.Instance.TimeUpdate(ref str, ref repairTimeText);
		}

		m_TryNumLabel.text = str;

		m_RepairTimeLabel.text = repairTimeText;
	}

	protected override void ClickOKButton()
	{
		StartCoroutine(UseItem());
	}

	protected override void ClickBackButton()
	{
		if(EvolutionDungeonMenuManager.Instance != null)
		{
			EvolutionDungeonMenuManager.Instance.ReturnFailWindow();
		}
	}

	protected override void ClickBar()
	{
		if(EvolutionDungeonMenuManager.Instance != null)
		{
			EvolutionDungeonMenuManager.Instance.ChangeRepairItemSelect(isFailInDp);
		}
	}

	protected override IEnumerator UpdateTryState()
	{
		if(EvolutionDungeonMenuManager.Instance != null)
		{
			// Waits for the try state to finish updating before the bag items are refreshed.
			yield return StartCoroutine( EvolutionDungeonMenuManager.Instance.GetNowTryState() );

			yield return EvolutionDungeonMenuManager.Instance.UpdateBagItem();
		}
	}
}
