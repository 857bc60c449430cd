/*
 * Supplies the player-specific condition classes to the field condition manager and starts the
 * anti-heal effect with them.
 */
using UnityEngine;

public class PlayerConditionManager : FieldPlayerConditionManager {
  protected override EffectIconCondition CreateEffectIconCondition() {
    return new PlayerEffectIconCondition();
  }
  protected override SealedSkillCondition CreateSealedSkillCondition() {
    return new PlayerSealedSkillCondition();
  }
  protected override void StartAntiHeal(float time,
      FieldPlayerController target_controller,
      OverheadPanel.OverheadPanelFPC life_bar_panel) {
    // Uses the factory so the condition is a PlayerEffectIconCondition; it starts with the
    // anti-heal effect ID and icon, trigger type 1, then is added.
    var c = CreateEffectIconCondition();
    c.StartCondition(time, target_controller, life_bar_panel,
      FieldPlayerConditionManager.kAntiHealEffectID, FieldPlayerConditionManager.kAntiHealIconName,
      1, false);
    AddCondition(c);
  }
}
