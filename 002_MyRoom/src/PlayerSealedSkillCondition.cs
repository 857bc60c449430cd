/*
 * Shows the player's seal on screen: starting marks shortcut buttons for skills with positive seal
 * time and adds a timed status icon, updates release skills whose time reached zero, and ending
 * removes both.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerSealedSkillCondition : SealedSkillCondition
{
    public override void StartCondition( float time, FieldPlayerController target_controller, OverheadPanel.OverheadPanelFPC life_bar_panel, CompactDictionary <int, float> sealed_skills )
    {
        base.StartCondition( time, target_controller, life_bar_panel, sealed_skills );

        GameSystem.inst.statusEffectData.Add( kConditionIconName, 0, true, time );

        // Resets shortcut seal marks before applying this seal; a skill whose time is zero or less
        // is set unsealed.
        ShortCutManager.m_inst.ResetSealedSkillButton();
        foreach( KeyValuePair<int, float> seal in GenericDictionaryExtention.GetEnumerable( sealed_skills ) )
        {
            ShortCutManager.m_inst.SetSealedSkillButton( seal.Value > 0f, seal.Key );
        }
    }

    public override void UpdateCondition( float delta_time )
    {
        base.UpdateCondition( delta_time );

        foreach ( int seal_key in sealed_skills.Keys )
        {
            // An entry still above zero stays sealed; at zero or below it is removed and its
            // button released.
            if ( sealed_skills[ seal_key ] > 0f )
                continue;

            sealed_skills.Remove( seal_key );
            ShortCutManager.m_inst.SetSealedSkillButton( false, seal_key );
        }
    }

    public override void EndCondition()
    {
        base.EndCondition();

        GameSystem.inst.statusEffectData.Delete( kConditionIconName, 0 );
        ShortCutManager.m_inst.ResetSealedSkillButton();
    }
}
