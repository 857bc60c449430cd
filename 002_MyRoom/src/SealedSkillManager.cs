/*
 * Tracks which skills are sealed as a list of skill item numbers. Sealing adds a number at most
 * once, unsealing removes it, and a reset clears the whole list. Queries scan the list linearly.
 */
using System.Collections.Generic;

/// <summary>
/// 封印しているスキル管理クラス
/// </summary>
public class SealedSkillManager
{
    // スキルの封印状態リスト
    private List<int> m_sealed_skill_items = new List<int>();

    // constructor.
    public SealedSkillManager()
    {
    }

    /// <summary>
    /// スキルの封印状態を設定する
    /// </summary>
    /// <param name="is_sealed"></param>
    /// <param name="skill_item_no"></param>
    public void SetSealedSkill(bool is_sealed, int skill_item_no)
    {
        // Sealing a number that is already in the list does nothing, so each number is stored at
        // most once.
        if (is_sealed == true)
        {
            int index = m_sealed_skill_items.FindIndex(sealed_skill => sealed_skill == skill_item_no);
            if (index < 0)
            {
                m_sealed_skill_items.Add(skill_item_no);
            }
        }
        else
        {
            // RemoveAll removes every copy of the number and is a no-op when the number was never
            // sealed.
            m_sealed_skill_items.RemoveAll(sealed_skill => sealed_skill == skill_item_no);
        }
    }

    /// <summary>
    /// スキルの封印状態をリセットする
    /// </summary>
    public void ResetSealedSkill()
    {
        m_sealed_skill_items.Clear();
    }

    /// <summary>
    /// 指定したスキルが封印しているスキルかどうかを返す
    /// </summary>
    /// <param name="skill_item_no"></param>
    /// <returns></returns>
    public bool IsSealdSkill(int skill_item_no)
    {
        // Returns true only while the number is in the list, meaning it was sealed and not since
        // unsealed or reset.
        return m_sealed_skill_items.Exists(sealed_skill => sealed_skill == skill_item_no);
    }
}
