/*
 * Holds the three operation objects that the window builders reach through their factory's
 * operations property. CreateOperations fills all three from an IOperationFactory. Until it runs,
 * every property is null, so it has to be called before a builder reads them. The public setters
 * allow any one of them to be replaced afterwards.
 */
namespace ReincarnationBonusSkillChange
{
	/// <summary>
	/// 操作に関するクラス.
	/// </summary>
	public class Operations
	{
		#region INIT

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public Operations()
		{
		}

		#endregion // INIT

		#region PUBLIC_FUNC

		/// <summary>
		/// 操作を生成する.
		/// </summary>
		/// <param name="factory">操作排出クラス</param>
		public void CreateOperations(IOperationFactory factory)
		{
			// Each call replaces all three with new objects from the factory, dropping whatever
			// was held before.
			this.leaning_bonus_skill_list_acquisition = 
				factory.CreateLeaningBonusSkillListAcquisition();
			this.skill_type_list_acquisition =
				factory.CreateSkillTypeListAcquisition();
			this.skill_type_change_manager =
				factory.CreateSkillTypeChangeManager();
		}

		#endregion // PUBLIC_FUNC

		#region PROP

        /// <summary>
        /// 覚醒ボーナス取得を得る/設定する.
        /// </summary>
        /// <value>覚醒ボーナス取得</value>
		public ILeaningSkillListAcquisition 
		leaning_bonus_skill_list_acquisition
		{
			get;
			set;
		}

        /// <summary>
        /// スキル種別リスト取得を得る/設定する.
        /// </summary>
        /// <value>スキル種別リスト取得</value>
		public ISkillTypeListAcquisition skill_type_list_acquisition
		{
			get;
			set;
		}

        /// <summary>
        /// スキル種別変更管理を得る/設定する.
        /// </summary>
        /// <value>スキル種別変更管理</value>
		public ISkillTypeChangeManager skill_type_change_manager
		{
			get;
			set;
		}

		#endregion // PROP
	}

}
