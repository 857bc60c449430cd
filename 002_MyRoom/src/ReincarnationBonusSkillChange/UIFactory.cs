/*
 * Holds the state shared by the flow's windows (operations, use item name and finished callback)
 * and builds each window through a director and builder pair that receives this factory. The skill
 * select window is built once and shown again on later calls. A new type select window is built on
 * every call. The constructor wraps the caller's callback so the select window is deleted before
 * the callback runs.
 */
namespace ReincarnationBonusSkillChange
{
  using System;

  /// <summary>
  /// UI層で生成するオブジェの工場
  /// </summary>
  public class UIFactory
  {
    private Operations m_operations;

    private Action<bool> m_finished;

    private string m_use_item_name;

    private SkillSelectWindow m_skill_select_window;

    /// <summary>
    /// Initializes a new instance of the <see cref="T:ReincarnationBonusSkillChange.UIFactory"/> class.
    /// </summary>
    /// <param name="finished">終了時のarg.0はtrue->スキルタイプ変更処理、false->変更を中止してメインに遷移する</param>
    public UIFactory(Action<bool> finished)
    {
      // With the wrapper, ending the flow removes the skill select window before the caller's
      // callback runs. A value assigned later through the finished setter replaces the wrapper, so
      // that deletion is skipped.
      this.m_finished = result =>
      {
        if (this.m_skill_select_window != null)
        {
          this.m_skill_select_window.Delete();
        }

        finished(result);
      };
    }

    public Operations operations
    {
      get
      {
        return this.m_operations;
      }

      set
      {
        this.m_operations = value;
      }
    }

    public Action<bool> finished
    {
      get
      {
        return this.m_finished;
      }

      set
      {
        this.m_finished = value;
      }
    }

    public string use_item_name
    {
      get
      {
        return this.m_use_item_name;
      }

      set
      {
        this.m_use_item_name = value;
      }
    }

    public SkillSelectWindow CreateSkillSelectWindow()
    {
      // On the first call the director builds the window. Later calls, for example after returning
      // from a type select window, only show the stored instance again.
      if (this.m_skill_select_window == null)
      {
        var director = new SkillSelectWindowDirector();
        this.m_skill_select_window = director.Create(new SkillSelectWindowBuilder(this));
      }
      else
      {
        this.m_skill_select_window.Show();
      }

      return this.m_skill_select_window;
    }

    /// <summary>
    /// スキルタイプ変更画面生成
    /// </summary>
    /// <returns>The skill type select window.</returns>
    /// <param name="target_skill_item_id">Target skill item identifier.</param>
    public SkillTypeSelectWindow CreateSkillTypeSelectWindow(int target_skill_item_id)
    {
      // Not cached: each call builds a fresh window for the given target skill id.
      var director = new SkillTypeSelectWindowDirector();
      return director.Create(new SkillTypeSelectWindowBuilder(this, target_skill_item_id));
    }
  }
}
