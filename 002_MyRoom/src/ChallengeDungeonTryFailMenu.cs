/*
 * Challenge-dungeon version of the dungeon-point failure window, sending its buttons, bar tap and
 * state refresh to ChallengeDungeonMenuManager.inst and doing nothing while that manager is
 * absent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeDungeonTryFailMenu : FailInDungeonPointWindow
{
		private void Update()
		{
				string tryNumText = string.Empty;
				string repairTimeText = string.Empty;
				// Without the manager, both labels keep whatever text they already had.
				if (ChallengeDungeonMenuManager.inst != null)
				{
						ChallengeDungeonMenuManager.inst.TimeUpdate(ref tryNumText, ref repairTimeText);
						m_TryNumLabel.text = tryNumText;
						m_RepairTimeLabel.text = repairTimeText;
				}
		}

		protected override void ClickOKButton()
		{
				// UseItem runs as a coroutine, so the item use can span several frames.
				StartCoroutine(UseItem());
		}

		protected override void ClickBackButton()
		{
				if (ChallengeDungeonMenuManager.inst != null)
				{
						ChallengeDungeonMenuManager.inst.DeleteDPRepairWindow();
				}
		}

		protected override void ClickBar()
		{
				if (ChallengeDungeonMenuManager.inst != null)
				{
						ChallengeDungeonMenuManager.inst.ChangeDPItemSelectWindow(isFailInDp);
				}
		}

		protected override IEnumerator UpdateTryState()
		{
				if (ChallengeDungeonMenuManager.inst != null)
				{
						// The try state is fetched first, and the bag items are fetched only after
						// it finishes.
						yield return ChallengeDungeonMenuManager.inst.GetNowTryState();
						yield return ChallengeDungeonMenuManager.inst.GetBagItem();
				}
		}
}
