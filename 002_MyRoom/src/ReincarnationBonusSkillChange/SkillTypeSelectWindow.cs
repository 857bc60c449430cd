/*
 * Window that shows the skill being changed in its own bar beside the base list of alternatives.
 * Clicking a bar stores its id as the change target in the ISkillTypeChangeManager, and the change
 * button is enabled only when that id differs from the source id. The change button hides the
 * window and opens a confirmation that names the use item. Yes sends the request through the
 * manager and shows the reply in an OK window; success runs the finished callback, otherwise the
 * window is shown again. SetSkillTypeChangeManager must be called before any bar is clicked,
 * because ClickSkillBar reads the manager.
 */
namespace ReincarnationBonusSkillChange
{
  using System;
  using System.Collections.Generic;
  using UnityEngine;

  /// <summary>
  /// スキルタイプ変更ウィンドウ
  /// </summary>
  public class SkillTypeSelectWindow : SkillSelectWindow
  {
    /// <summary>
    /// 今選んでいるスキルバー
    /// </summary>
    [SerializeField]
    private SkillBar m_now_skill_bar;

    /// <summary>
    /// 今選んでいるスキルのタイプ
    /// </summary>
    [SerializeField]
    private UILabel m_now_skill_type_label;

    /// <summary>
    /// 変更先のラベル
    /// </summary>
    [SerializeField]
    private UILabel m_change_destination_label;

    /// <summary>
    /// Set by SetSkillTypeChangeManager. It holds both the source id and the chosen target id
    /// between clicks.
    /// </summary>
    private ISkillTypeChangeManager m_skill_type_change_manager;

    /// <summary>
    /// Inserted into the second line of the confirmation dialog.
    /// </summary>
    private string m_use_item_name;

    /// <summary>
    /// Run only after a successful change. It may stay null.
    /// </summary>
    private Action m_finished;

    /// <summary>
    /// Create this instance.
    /// </summary>
    /// <returns>The create.</returns>
    public static SkillTypeSelectWindow Create()
    {
      // Instantiates the window prefab under the UI root and returns its SkillTypeSelectWindow
      // component.
      return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ReincarnationBonusSkillChange/Prefabs/ReincarnationBonusSkillChange/WindowSetew").GetComponent<SkillTypeSelectWindow>();
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void Awake()
    {
      base.Awake();

      this.SetTitleText(StringTable.GetStringTable(StringTable.TableData.STR_FRIEND_SELECT_0));
      this.m_now_skill_bar.gameObject.AddComponent<UiComponentControl>().panelControll = this;
      this.m_now_skill_type_label.text = StringTable.GetStringTable(StringTable.TableData.STR_FRIEND_SELECT_1);
      this.m_change_destination_label.text = StringTable.GetStringTable(StringTable.TableData.STR_FRIEND_SELECT_2);

      this.change_button_label_text = StringTable.GetStringTable(StringTable.TableData.STR_MASTER_SKILL_CHANGE);
      this.SetChangeButtonCommand(this.ClickSelectButton);

      // Clicking the current skill bar goes through the same ClickSkillBar path, so picking it
      // selects the source skill again and disables the change button.
      this.m_now_skill_bar.gameObject.AddComponent<ActionCommandComponent>().action = () =>
      {
        this.ClickSkillBar(this.m_now_skill_bar);
      };
    }

    /// <summary>
    /// Sets the skill type change manager.
    /// </summary>
    /// <param name="skill_type_change_manager">Skill type manager.</param>
    /// <param name="target_skill_item_id">Target skill item identifier.</param>
    public void SetSkillTypeChangeManager(ISkillTypeChangeManager skill_type_change_manager, int target_skill_item_id)
    {
      this.m_skill_type_change_manager                     = skill_type_change_manager;
      // Storing the source id on the manager is what lets ClickSkillBar compare each clicked id
      // against it.
      this.m_skill_type_change_manager.src_skill_item_id = target_skill_item_id;

      // The top bar always shows the source skill, separate from the list of alternatives.
      this.m_now_skill_bar.MetaData = new SkillBar.BarMetaData(target_skill_item_id);
    }

    public void SetUseItemName(string use_item_name)
    {
      this.m_use_item_name = use_item_name;
    }

    /// <summary>
    /// Sets the skill type change finished.
    /// </summary>
    /// <param name="action">Action.</param>
    public void SetSkillTypeChangeFinished(Action action)
    {
      this.m_finished = action;
    }

    /// <summary>
    /// フォーカスオブジェクトを取得する
    /// </summary>
    /// <returns>フォーカスオブジェクト</returns>
    protected override GameObject[] GetFocusObjects()
    {
      // The current skill bar comes first in the focus order, followed by the base window's focus
      // objects.
      var list = new List<GameObject>
      {
        this.m_now_skill_bar.gameObject
      };
      list.AddRange(base.GetFocusObjects());

      return list.ToArray();
    }

    /// <summary>
    /// Clicks the skill bar.
    /// </summary>
    /// <param name="bar">Bar.</param>
    protected override void ClickSkillBar(BarBase bar)
    {
      base.ClickSkillBar(bar);

      var meta_data = (SkillBar.BarMetaData)bar.MetaData;

      // The target id is recorded even when it equals the source. In that case the button is
      // disabled, so a request with identical ids is not started from this window.
      this.m_skill_type_change_manager.change_bonus_skill_item_id = meta_data.skill_item_id;

      // Example: source 100; clicking bar 100 disables the button, highlights the top bar and
      // clears the list selection, while clicking bar 105 enables the button and unhighlights the
      // top bar.
      var is_selected = meta_data.skill_item_id == this.m_skill_type_change_manager.src_skill_item_id;

      this.change_button_enabled = !is_selected;

      this.m_now_skill_bar.IsSelected = is_selected;

      if (is_selected)
      {
        this.skill_list.ResetSelectedFlags();
      }
    }

    /// <summary>
    /// 変更ボタンが押下された場合の動作
    /// </summary>
    private void ClickSelectButton()
    {
      // Captured so the callback can check whether the window's GameObject still exists before
      // calling Show on it; Unity treats a destroyed object as false.
      GameObject game_object = this.gameObject;
      YesNoWindowWithMultiMessage.Create(
        result =>
        {
          if (result)
          {
            this.ClickSkillTypeChangeDialogYesButton();
          }
          else if (game_object)
          {
            this.Show();
          }
        },
        R.ui_yes_no_with_multi_message,
        GameSystemBase.UIRoot.gameObject,
        StringTable.GetStringTable(StringTable.TableData.STR_FRIEND_SELECT_0),
        new string[]
        {
          StringTable.GetStringTable(StringTable.TableData.STR_MASTER_SKILL_TYPE_CHANGE_DIALOG_1),
          string.Format(StringTable.GetStringTable(StringTable.TableData.STR_MASTER_SKILL_TYPE_CHANGE_DIALOG_2), this.m_use_item_name)
        },
        StringTable.GetStringTable(StringTable.TableData.STR_FRIEND_SELECT_0),
        StringTable.GetStringTable(StringTable.TableData.CANCEL));

      // The window stays hidden while the dialog is open, and only Cancel brings it back.
      this.Hide();
    }

    /// <summary>
    /// スキルタイプ変更ダイアログで決定を押下した場合に動作
    /// </summary>
    private void ClickSkillTypeChangeDialogYesButton()
    {
      GameObject game_object = this.gameObject;
      // The window stays hidden during the request. On success it is not shown again, and control
      // passes to m_finished.
      this.m_skill_type_change_manager.ChangeSkillTypeStart((result, message) =>
      {
        OKWindowWithMultiMessage.Create(() =>
        {
          if (result == ServerApiResult.GAMEAPIRESULT_OK)
          {
            // If no finished action was set, nothing runs here and the window stays hidden.
            this.m_finished?.Invoke();
          }
          else if (game_object)
          {
            this.Show();
          }
        }, StringTable.GetStringTable(StringTable.TableData.STR_FRIEND_SELECT_0), message);
      });
    }
  }
}
