/*
 * Builder that the director drives to set up the skill selection window. It creates the window,
 * titles it with the factory's item name, and loads the learned bonus skills. It also wires both
 * buttons into the factory's flow: back deletes the window and reports finished(false), while
 * change hides the window and asks the factory for the skill-type window for the selected id.
 * CreateWindow must run before the other steps, because each of them uses m_window.
 */
using UnityEngine;

namespace ReincarnationBonusSkillChange
{
	/// <summary>
	/// スキル選択画面生成ビルダー.
	/// </summary>
	public class SkillSelectWindowBuilder : ISkillSelectWindowBuilder
	{

        #region MEMBER

		/// <summary>
		/// UIファクトリー.
		/// </summary>
		private UIFactory m_factory;

		/// <summary>
		/// スキル選択画面.
		/// </summary>
		private SkillSelectWindow m_window;

		#endregion // MEMBER

		#region INIT

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="factory">UIファクトリー</param>
		public SkillSelectWindowBuilder(UIFactory factory)
		{
			this.m_factory = factory;
		}

		#endregion // INIT

		#region BUILD

		/// <summary>
		/// 画面を作る.
		/// </summary>
		public void CreateWindow()
		{
			this.m_window = SkillSelectWindow.Create();
		}

		/// <summary>
		/// タイトルを設定する.
		/// </summary>
		public void SetTitleText()
		{
			this.m_window.SetTitleText(this.m_factory.use_item_name);
		}

		/// <summary>
		/// スキルを設定する.
		/// </summary>
		public void SetSkills()
		{	
			var skill_list_acquisition =
				this.m_factory.operations.leaning_bonus_skill_list_acquisition;
			// The list arrives in a callback. The null check skips it if the window was destroyed
			// in the meantime, since a destroyed Unity object compares equal to null.
			skill_list_acquisition.UpdateStart(() => {

				if(this.m_window != null)
				{
					this.m_window.SetSkills(skill_list_acquisition.skill_items);
				}
			});
		}

		/// <summary>
		/// 戻るボタンコマンドをセットする.
		/// </summary>
		public void SetBackButtonCommand()
		{
			this.m_window.SetBackButtonCommand(() =>
			{
				if(this.m_window != null)
				{
					this.m_window.Delete();
				}
				this.m_factory.finished(false);
			});
		}

		/// <summary>
		/// 変更ボタンコマンドをセットする.
		/// </summary>
		public void SetChangeButtonCommand()
		{
			this.m_window.SetChangeButtonCommand(() =>
			{
				if(this.m_window != null)
				{
					this.m_window.Hide();
				}
				// The window is only hidden, not deleted, so select_skill_item_id can still be
				// read from it here.
				this.m_factory.CreateSkillTypeSelectWindow(
					this.m_window.select_skill_item_id);
			});
		}

		/// <summary>
		/// 生成したウィンドウを取得する.
		/// </summary>
		/// <returns>スキル選択画面</returns>
		public SkillSelectWindow GetWindow()
		{
			return this.m_window;
		}

		#endregion // BUILD

	}
}
