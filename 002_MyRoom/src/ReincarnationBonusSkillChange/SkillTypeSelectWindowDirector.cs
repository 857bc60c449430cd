/*
 * Builds the skill type window by calling the builder steps in a fixed order and returns the
 * result. The window is created first. The change manager and target id are set before the skills
 * and back command, and the item name and the change-finished event come last.
 */
namespace ReincarnationBonusSkillChange
{
	/// <summary>
	/// スキル種類選択画面監督者.
	/// </summary>
	public class SkillTypeSelectWindowDirector
	{
		#region INIT

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public SkillTypeSelectWindowDirector()
		{
		}

		#endregion // INIT

		#region PUBLIC_FUNC

        /// <summary>
        /// 生成.
        /// </summary>
        /// <param name="builder">スキル種類選択画面生成ビルダー</param>
        /// <returns>スキル種類選択画面</returns>
		public SkillTypeSelectWindow Create(
			ISkillTypeSelectWindowBuilder builder)
		{
			builder.CreateWindow();
			builder.SetSkillTypeChangeManager();
			builder.SetSkills();
			builder.SetBackButtonCommand();
			builder.SetUseItemName();
			builder.SetSkillTypeChangeFinished();
			return builder.GetWindow();
		}

		#endregion // PUBLIC_FUNC

	}
	
}
