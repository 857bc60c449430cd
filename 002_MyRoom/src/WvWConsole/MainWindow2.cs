/*
 * Extends the object console window with WvW rank awareness: LoadPacket fetches the player's rank
 * under a connect dialog before the base load runs, and heal menu selections get a confirm window
 * that receives that rank.
 */
using UnityEngine;
using System.Collections;

namespace WvWConsole
{
	public class MainWindow2 : WvWObjectConsoleWindow
	{
		private int m_wvw_rank;

		public MainWindow2() : base()
		{
		}

		public static MainWindow2 Create(int id)
		{
			GameObject obj =  CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, "Main2Console");
			// Create instantiates the Main2Console prefab under the UI root and sets the id on its
			// MainWindow2 component.
			MainWindow2 window = obj.GetComponent<MainWindow2>();
			window.Id = id;
			return window ;
		}

		protected override IEnumerator LoadPacket()
		{
			// 依存する可能性があるからランク情報は最初に取りに行く
			CommonUtilBase.CreateConnectDialog();
			yield return CommonApi.WvWGetRankInfo(response =>
			{
				m_wvw_rank = response.RankId;
			});
			CommonUtilBase.DeleteConnectDialog();

			yield return base.LoadPacket ();
		}

		protected override WvWObjectConsoleConfirmWindow CreateWvWObjectConsoleConfirmWindow(System.Action<bool> result)
		{
			WvWControlObjectMenuElement element = GetSelectSkillBarData ();
			if (element.isHealMenu) 
			{
				return HealConfirmWindow.Create (result, GetSelectSkillBarData (), GetInputCrystalCount (), m_wvw_rank);
			}
			// Selections that are not heal menus fall through to the base window.
			return base.CreateWvWObjectConsoleConfirmWindow (result);
		}
	}
}
