/*
 * Adds an effect-icon condition that also records its icon in the game system's status effect data
 * for its lifetime.
 */
using UnityEngine;

public class PlayerEffectIconCondition : EffectIconCondition {
  public override void StartCondition(float time, FieldPlayerController target_controller,
    OverheadPanel.OverheadPanelFPC life_bar_panel, string effect_id,
    string icon_name, int condition_trigger_type,
    bool is_not_action_condition, GameObject bind_target, float effect_height = -1f,
    bool is_bind_rotation = false) {
    base.StartCondition(time, target_controller, life_bar_panel, effect_id,
      icon_name, condition_trigger_type, is_not_action_condition,
      bind_target, effect_height, is_bind_rotation);
    // Registers the icon with the condition time so the status effect data lists it while the
    // condition runs.
    GameSystem.inst.statusEffectData.Add(icon_name, 0, true, time);
  }

  public override void EndCondition() {
    base.EndCondition();
    // Removes the entry by m_icon_name with the same 0 that StartCondition passed to Add.
    GameSystem.inst.statusEffectData.Delete(m_icon_name, 0);
  }
}
