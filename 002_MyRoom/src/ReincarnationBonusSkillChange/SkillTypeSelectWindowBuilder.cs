/*
 * Builder for the second screen, where a type is chosen for the skill item picked on the first
 * screen. It hands the window the shared change manager and the target id, and fills the list
 * synchronously from the skill type list acquisition. It also shows the item name and wires
 * navigation. Back deletes this window and asks the factory for the skill selection window, while
 * a finished change deletes it and reports finished(true). CreateWindow must come first.
 */
using UnityEngine;

namespace ReincarnationBonusSkillChange
{
    /// <summary>
    /// スキル種類選択画面生成ビルダー.
    /// </summary>
	public class SkillTypeSelectWindowBuilder : ISkillTypeSelectWindowBuilder
    {

		#region MEMBER

        /// <summary>
        /// UIファクトリー.
        /// </summary>
		private UIFactory m_factory;

        /// <summary>
        /// スキル種類選択画面.
        /// </summary>
		private SkillTypeSelectWindow m_window;

        /// <summary>
        /// ターゲットになるスキルアイテムのid.
        /// </summary>
		private int m_target_skill_item_id;

		#endregion // MEMBER

		#region INIT

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="factory">UIファクトリー</param>
        /// <param name="target_skill_item_id">
        /// ターゲットになるスキルアイテムのid
        /// </param>
		public SkillTypeSelectWindowBuilder(UIFactory factory,
									 int target_skill_item_id)
		{
			this.m_factory = factory;
			this.m_target_skill_item_id = target_skill_item_id;
		}

		#endregion // INIT

		#region BUILD
        
        /// <summary>
        /// 画面を作る.
        /// </summary>
		public void CreateWindow()
		{
			this.m_window = SkillTypeSelectWindow.Create();
		}

        /// <summary>
        /// スキル種別変更管理を設定.
        /// </summary>
		public void SetSkillTypeChangeManager()
		{
			this.m_window.SetSkillTypeChangeManager(
				this.m_factory.operations.skill_type_change_manager,
				this.m_target_skill_item_id);
		}

        /// <summary>
        /// スキルを設定する.
        /// </summary>
		public void SetSkills()
		{
			var skill_type_list_acquisition =
				this.m_factory.operations.skill_type_list_acquisition;
			// The target id is written onto the shared acquisition object before Update, so the
			// list it builds belongs to this item.
			skill_type_list_acquisition.skill_item_id = 
				this.m_target_skill_item_id;
			skill_type_list_acquisition.Update();
			// Unlike the first screen, the list is not delivered through a callback: Update is
			// called and skill_items is read straight after.
			this.m_window.SetSkills(skill_type_list_acquisition.skill_items);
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
				// After this window is deleted, control goes back through the factory to the skill
				// selection screen.
				this.m_factory.CreateSkillSelectWindow();
			});
		}

        /// <summary>
        /// 使用アイテム名を設定する.
        /// </summary>
		public void SetUseItemName()
		{
			this.m_window.SetUseItemName(
				this.m_factory.use_item_name);
		}

        /// <summary>
        /// スキル種別変更終了時のイベント.
        /// </summary>
		public void SetSkillTypeChangeFinished()
		{
			this.m_window.SetSkillTypeChangeFinished(
				() =>
				{
					if(this.m_window != null)
					{
						this.m_window.Delete();	
					}
					this.m_factory.finished(true);
				});
		}

        /// <summary>
        /// 生成したウィンドウを取得する.
        /// </summary>
        /// <returns>スキル種類選択画面</returns>
		public SkillTypeSelectWindow GetWindow()
		{
			return this.m_window;
		}

		#endregion // BUILD

	}
}
