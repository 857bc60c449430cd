/*
 * Supplies the concrete operation objects for the bonus skill change screens. Each Create method
 * returns a new instance on every call. Operations.CreateOperations calls all three once to fill
 * its properties, so passing in a different IOperationFactory changes which implementations the
 * windows use.
 */
namespace ReincarnationBonusSkillChange
{
	/// <summary>
	/// 操作排出クラス.
	/// </summary>
	public class OperationFactory : IOperationFactory
	{
		#region INIT

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public OperationFactory()
		{
		}

		#endregion // INIT

		#region IMPLEMENT_OPERATION_FACTORY

		/// <summary>
		/// 覚醒ボーナススキルリスト取得を作る.
		/// </summary>
		/// <returns>覚醒ボーナススキルリスト取得</returns>
		public ILeaningSkillListAcquisition 
		CreateLeaningBonusSkillListAcquisition()
		{
			return new LeaningBonusSkillListAcquisition();
		}

        /// <summary>
        /// スキル種別リスト取得を作る.
        /// </summary>
        /// <returns>スキル種別リスト取得</returns>
		public ISkillTypeListAcquisition
		CreateSkillTypeListAcquisition()
		{
			return new SkillTypeListAcquisition();
		}

        /// <summary>
        /// スキル種別変更管理を作る.
        /// </summary>
        /// <returns>スキル種別変更管理</returns>
		public ISkillTypeChangeManager
		CreateSkillTypeChangeManager()
		{
			return new SkillTypeChangeManager();
		}

		#endregion // IMPLEMENT_OPERATION_FACTORY

	}
	
}
