/*
 * Tracks a remaining seal time for each skill id, and shows a bound effect and a life-bar icon for
 * the condition. StartCondition must run first: it spawns the effect on the target, keeps the
 * given dictionary and panel, and adds the icon. UpdateCondition then counts each timer down, and
 * IsAnyCondition stays true while any timer is above zero. EndCondition removes the effect and the
 * icon that StartCondition created.
 */
using UnityEngine;
using System;

public class SealedSkillCondition : ICondition
{
    public static readonly string kConditionEffectID = FieldPlayerConditionManager.kSealedSkillEffectID;
    public static readonly string kConditionIconName = FieldPlayerConditionManager.kSealedSkillIconName;

    EffectController m_condition_effect = null;
    OverheadPanel.OverheadPanelFPC m_life_bar_panel = null;
    protected CompactDictionary<int,float> sealed_skills {
        get { return m_sealed_skills;}
    }
    CompactDictionary<int,float> m_sealed_skills = new CompactDictionary<int, float>();

    public virtual void StartCondition( float time, FieldPlayerController target_controller, OverheadPanel.OverheadPanelFPC life_bar_panel, CompactDictionary<int,float> sealed_skills )
    {
        // target_controller must be non-null, since its gameObject is read here.
        m_condition_effect = EffectManager.inst.MakeConditionEffect( kConditionEffectID, Vector3.zero, Quaternion.identity, time, 0.0f, 1.0f, target_controller.gameObject, target_controller );
        // The given dictionary replaces the empty one created with the field.
        m_sealed_skills = sealed_skills;
        // The icon is added only when a panel is given, and EndCondition performs the same null
        // check before deleting it.
        if (life_bar_panel != null)
            life_bar_panel.iconCtrl.StatusEffectCreate(time, kConditionIconName);
        m_life_bar_panel = life_bar_panel;
    }

    public int condition_trigger_type { get { return (int)ConditionTriggerType.kConditionInfo; } }

    public virtual void UpdateCondition( float delta_time ) 
    {
        // Each timer drops by delta_time and is floored at zero. For example, 0.5 with a delta of
        // 0.8 becomes 0, not -0.3.
        foreach (var skill_id in m_sealed_skills.Keys)
            m_sealed_skills[skill_id] = Math.Max(0, m_sealed_skills[skill_id] - delta_time );
    }
    public bool IsAnyCondition() 
    {
        foreach (float sealed_time in m_sealed_skills.Values) 
        {
            if (sealed_time > 0)
                return true;
        }
        return false;
    }
    /// <summary>
    /// A sealed-skill condition never blocks the target's actions.
    /// </summary>
    public bool IsNotAction() { return false; }

    public virtual void EndCondition() 
    {
        if (m_condition_effect != null)
            EffectManager.inst.RemoveEffect( m_condition_effect );
        if (m_life_bar_panel != null)
            m_life_bar_panel.iconCtrl.StatusEffectDelete( kConditionIconName );
    }
}
