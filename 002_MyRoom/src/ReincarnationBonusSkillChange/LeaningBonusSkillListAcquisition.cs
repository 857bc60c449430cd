/*
 * Loads the learned skill lists from the server through CommonApi.LerningSkillLoadListStart and
 * keeps only those reincarnation skill ids that reincarnationBonusSkillData.IsChangeable accepts,
 * each wrapped as a SkillBar.BarMetaData. Until the callback runs, skill_items returns the
 * previous array. The connection counter is raised before the request and lowered when the
 * response arrives, and dst is called only after the array has been replaced.
 */
namespace ReincarnationBonusSkillChange
{
  using System;

  /// <summary>
  /// 習得済みの生まれ変わりボーナススキルdata取得
  /// </summary>
  public class LeaningBonusSkillListAcquisition : ILeaningSkillListAcquisition
  {
    private SkillBar.BarMetaData[] m_skill_items;

    /// <summary>
    /// Initializes a new instance of the <see cref="T:ReincarnationBonusSkillChange.LeaningBonusSkillListAcquisition"/> class.
    /// </summary>
    public LeaningBonusSkillListAcquisition()
    {
      // Starts empty so skill_items can be read before the first load finishes.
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
    /// 習得済み生まれ変わりボーナススキル取得開始
    /// </summary>
    /// <returns>The start.</returns>
    /// <param name="dst">Dst.</param>
    public UnityEngine.Coroutine UpdateStart(Action dst)
    {
      ConnectCounter.GetInstance().PlusCount();
      return CommonApi.LerningSkillLoadListStart((int[] skill_infos, int[] slot_skill_items, int[] reincarnation_skill_items) =>
      {
        ConnectCounter.GetInstance().MinusCount();
        // skill_infos and slot_skill_items are ignored. If five reincarnation ids arrive and two
        // pass IsChangeable, the new array holds those two.
        var bonus_skill_items = Array.FindAll(reincarnation_skill_items, GlobalResources.GLOBAL_RESOURCES.reincarnationBonusSkillData.IsChangeable);

        var skill_item_count = bonus_skill_items.Length;

        this.m_skill_items = new SkillBar.BarMetaData[skill_item_count];

        for (var i = 0; i < skill_item_count; i++)
        {
          this.m_skill_items[i] = new SkillBar.BarMetaData(bonus_skill_items[i]);
        }

        dst();
      }, true, false);
    }
  }
}
