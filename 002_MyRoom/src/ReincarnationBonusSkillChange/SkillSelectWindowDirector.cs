/*
 * Calls the builder steps in a fixed order and returns the finished window. The window is created
 * first because every later step uses it; title, skills, back command and change command follow.
 */
namespace ReincarnationBonusSkillChange
{
	/// <summary>
	/// スキル選択画面監督者.
	/// </summary>
	public class SkillSelectWindowDirector
	{
		#region INIT

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public SkillSelectWindowDirector()
		{
		}

		#endregion // INIT

		#region PUBLIC_FUNC

		/// <summary>
		/// 生成.
		/// </summary>
		/// <param name="builder">スキル選択画面生成ビルダー</param>
		/// <returns>スキル選択画面</returns>
		public SkillSelectWindow Create(
			ISkillSelectWindowBuilder builder)
		{
			builder.CreateWindow();
			builder.SetTitleText();
			builder.SetSkills();
			builder.SetBackButtonCommand();
			builder.SetChangeButtonCommand();
			return builder.GetWindow();
		}

		#endregion // PUBLIC_FUNC

	}
}
