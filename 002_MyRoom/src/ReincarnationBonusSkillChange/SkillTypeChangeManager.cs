namespace ReincarnationBonusSkillChange
{
  using System;

  /// <summary>
  /// スキルタイプ変更Manager.
  /// </summary>
  public class SkillTypeChangeManager : ISkillTypeChangeManager
  {
    private int m_src_skill_item_id;

    private int m_change_bonus_skill_item_id;

    private long m_use_item_uid;

    /// <summary>
    /// Gets or sets the source skill item identifier.
    /// </summary>
    /// <value>The source skill item identifier.</value>
    public int src_skill_item_id
    {
      get
      {
        return this.m_src_skill_item_id;
      }

      set
      {
        this.m_src_skill_item_id = value;
      }
    }

    /// <summary>
    /// Sets the change bonus skill item identifier.
    /// </summary>
    /// <value>The change bonus skill item identifier.</value>
    public int change_bonus_skill_item_id
    {
      set
      {
        this.m_change_bonus_skill_item_id = value;
      }
    }

    /// <summary>
    /// Sets the use item uid.
    /// </summary>
    /// <value>The use item uid.</value>
    public long use_item_uid
    {
      set
      {
        this.m_use_item_uid = value;
      }
    }

    /// <summary>
    /// Changes the skill type start.
    /// </summary>
    /// <returns>The skill type start.</returns>
    /// <param name="dst">Destination.</param>
    public UnityEngine.Coroutine ChangeSkillTypeStart(Action<ServerApiResult, string> dst)
    {
      ConnectCounter.GetInstance().PlusCount();
      // The ids that are sent are the values at the moment of the call; a
      // change_bonus_skill_item_id that was never set stays at 0.
      return CommonApi.ReincarnationBonusSkillChangeStart(response =>
      {
        ConnectCounter.GetInstance().MinusCount();
        // The message is chosen before the callback runs, so the caller gets the reply text and
        // the result code together.
        var message = response.result == ServerApiResult.GAMEAPIRESULT_OK ?
          StringTable.GetStringTable(StringTable.TableData.STR_MASTER_SKILL_TYPE_CHANGE_REPLY_1) :
          StringTable.GetStringTable(StringTable.TableData.STR_MASTER_SKILL_TYPE_CHANGE_REPLY_2);

        // The shortcuts are updated only after the server confirms success, so a failed request
        // leaves the player's shortcuts as they were.
        if (response.result == ServerApiResult.GAMEAPIRESULT_OK)
        {
          ShortCutManager.m_inst.ChangeSkill(this.m_src_skill_item_id, this.m_change_bonus_skill_item_id);
        }

        // The callback runs only after the shortcut change, so on success the caller sees
        // shortcuts that already hold the new skill.
        dst(response.result, message);
      }, this.m_use_item_uid, this.m_src_skill_item_id, this.m_change_bonus_skill_item_id);
    }
  }
}
