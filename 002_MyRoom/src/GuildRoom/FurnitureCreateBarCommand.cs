/*
 * Chooses a window from the state of the FurnitureCreateBar on the same GameObject and replaces
 * the current window with it. Set must run before Execute, which uses the manager, window object
 * and factory stored there.
 */
using UnityEngine;

namespace GuildRoom
{
	/// <summary>
	/// 製作バーコマンド.
	/// </summary>
	public class FurnitureCreateBarCommand : ButtonCommandComponent
	{
		/// <summary>
		/// ウィンドウ生成用インターフェース.
		/// </summary>
		private IWindowFactory m_window_factory ;
		
		/// <summary>
		/// ウィンドウオブジェクト.
		/// </summary>
		private GameObject m_window_object ;

		/// <summary>
		/// 権限.
		/// </summary>
		private bool m_authority ;

		private ISelectProductionSituationManager m_select_situation_manager ;

		/// <summary>
		/// 各種データを設定.
		/// </summary>
		public void Set ( GameObject window_object , IWindowFactory window_factory , bool authority , ISelectProductionSituationManager select_situation_manager )
		{
			m_window_object = window_object ;
			m_window_factory = window_factory ;
			m_authority = authority ;
			m_select_situation_manager = select_situation_manager ;
		}

		/// <summary>
		/// コマンドを実行.
		/// </summary>
		public override void Execute()
		{
			var bar = gameObject.GetComponent<FurnitureCreateBar> () ;
			
			var meta_data = (FurnitureCreateBar.BarMetaData)bar.MetaData ;

			// The situation is handed to the shared manager before any window is chosen, so it is
			// stored even when no window follows.
			m_select_situation_manager.situation = meta_data.situation ;

			int window_id = 0 ;

			if ( meta_data.situation.is_open )
			{
				// 作成開始待機中.
				if ( meta_data.situation.recipe_id == 0 )
				{
					window_id = 21 ;
				}
				// 作成中.
				else if ( meta_data.situation.finish_time > System.DateTime.Now )
				{
					window_id = 26 ;
				}
				// 完了済み.
				else if ( m_authority )
				{
					window_id = 31 ;
				}
			}
			else if ( m_authority )
			{
				window_id = 32 ;
			}

			// Zero means no window applies, as for a finished or closed slot without authority,
			// and the current window is left in place.
			if ( window_id != 0 )
			{
				DestroyImmediate ( m_window_object ) ;

				m_window_factory.CreateWindow ( window_id ) ;
			}
		}
	}
}
