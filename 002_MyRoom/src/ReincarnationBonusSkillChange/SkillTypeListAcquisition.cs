namespace ReincarnationBonusSkillChange
{
  using System.Collections.Generic;

  /// <summary>
  /// 指定されたItemのスキルタイプのListを取得する
  /// </summary>
  public class SkillTypeListAcquisition : ISkillTypeListAcquisition
  {
    private SkillBar.BarMetaData[] m_skill_items;

    private int m_skill_item_id;

    /// <summary>
    /// Initializes a new instance of the <see cref="T:ReincarnationBonusSkillChange.SkillTypeListAcquisition"/> class.
    /// </summary>
    public SkillTypeListAcquisition()
    {
      // The list starts as an empty array so skill_items can be read before Update has run.
      this.m_skill_items = new SkillBar.BarMetaData[0];
    }

    /// <summary>
    /// Gets the skill items.
    /// </summary>
    /// <value>The skill items.</value>
    public SkillBar.BarMetaData[] skill_items
    {
      get
      {
        return this.m_skill_items;
      }
    }

    /// <summary>
    /// Sets the skill item identifier.
    /// </summary>
    /// <value>The skill item identifier.</value>
    public int skill_item_id
    {
      set
      {
        this.m_skill_item_id = value;
      }
    }

    /// <summary>
    /// 更新
    /// </summary>
    public void Update()
    {
      // The group lookup is given the current skill, and that same skill is then removed, so only
      // the other skills of its group remain as choices.
      var list = new List<ReincarnationBonusSkillElement>(GlobalResources.GLOBAL_RESOURCES.reincarnationBonusSkillData.findSameGroupFromBonusSkillItemNo(this.m_skill_item_id));

      // If the group holds nothing but the current skill, the result is an empty array.
      list.RemoveAll(skill_item => skill_item.bonus_skillitem_no == this.m_skill_item_id);

      this.m_skill_items = list.ConvertAll(item => new SkillBar.BarMetaData(item.bonus_skillitem_no)).ToArray();
    }
  }
}
