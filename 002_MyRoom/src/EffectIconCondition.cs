/*
 * Tracks one timed status condition on a field player. StartCondition optionally spawns an effect
 * bound to a target object and an icon on the overhead panel, and stores the trigger type and the
 * cannot-act flag. UpdateCondition counts the remaining time down to zero. IsAnyCondition and
 * IsNotAction read that countdown. EndCondition removes the effect and deletes the icon by its
 * stored name.
 */
using UnityEngine;
using System;

public class EffectIconCondition : ICondition
{
	private float m_rest_time;								// 残り秒数.

	private EffectController m_condition_effect;			// エフェクト.

	private OverheadPanel.OverheadPanelFPC m_life_bar_panel;// ライフゲージUI

	private int m_condition_trigger_type;					// 状態異常発動トリガー.

	private bool m_is_not_action_condition;					// 動けなくなるかのフラグ.

	protected string m_icon_name;							// アイコン名.


	public virtual void StartCondition(float time, FieldPlayerController target_controller, OverheadPanel.OverheadPanelFPC life_bar_panel, string effect_id, string icon_name, int condition_trigger_type, bool is_not_action_condition)
	{
		// Binds the effect to the target's own object with rotation binding on, placed 0.2 below
		// its height; for example, a tall of 1.8 puts it at y 1.6.
		StartCondition(	time, 
						target_controller, 
						life_bar_panel,
						effect_id,
						icon_name, 
						condition_trigger_type, 
						is_not_action_condition, 
						target_controller.gameObject,
						target_controller.fieldPlayer.tall - 0.2f,
						true);
	}

	/// <summary>
	/// 開始
	/// </summary>
	/// <param name="time">継続時間.</param>
	/// <param name="target_controller">ターゲットの挙動制御オブジェクト.</param>
	/// <param name="life_bar_panel">状態アイコン、ライフゲージパネル.</param>
	/// <param name="effect_id">エフェクトのID.</param>
	/// <param name="icon_name">状態異常アイコン名.</param>
	/// <param name="condition_trigger_type">Condition表示トリガー</param>
	/// <param name="is_not_action_condition">行動不可状態か.</param>
	public virtual void StartCondition(float time, FieldPlayerController target_controller, OverheadPanel.OverheadPanelFPC life_bar_panel, string effect_id, string icon_name, int condition_trigger_type, bool is_not_action_condition, UnityEngine.GameObject bind_target, float effect_height, bool is_bind_rotation)
	{
		m_rest_time = time;

		// With a null or empty effect_id no effect is made, and m_condition_effect is left as it
		// was.
		if( !string.IsNullOrEmpty( effect_id ) )
		{
			m_condition_effect = EffectManager.inst.MakeConditionEffect(effect_id, new Vector3(0, effect_height, 0), Quaternion.identity, time, 0, 1, bind_target, target_controller);
		}

		if( m_condition_effect != null )
		{
			m_condition_effect.is_bind_rotation = is_bind_rotation;
		}

		// The icon is only created when both a panel and a name are given, and it lasts the same
		// time as the condition.
		if( life_bar_panel != null && !string.IsNullOrEmpty( icon_name ) )
		{
			life_bar_panel.iconCtrl.StatusEffectCreate( time, icon_name );
		}

		m_condition_trigger_type = condition_trigger_type;

		m_is_not_action_condition = is_not_action_condition;

		m_life_bar_panel = life_bar_panel;

		m_icon_name = icon_name;
	}

	public int condition_trigger_type
	{
		get
		{
			return m_condition_trigger_type;
		}
	}

	/// <summary>
	/// 更新
	/// </summary>
	/// <param name="delta_time">１秒数.</param>
	public void UpdateCondition(float delta_time)
	{
		if(m_rest_time > 0)
		{
			 // Clamps at zero, so the countdown never goes negative; for example, 0.3 remaining
			 // with a delta of 0.5 gives 0. Once it reaches zero it stays zero until the next
			 // StartCondition.
			 m_rest_time = Math.Max(0, (m_rest_time - delta_time));
		}
	}
	
	// 状態異常中か?.
	// 動けないとは限らない.
	public bool IsAnyCondition()
	{
		return m_rest_time > 0;
	}

	// 動けない状態か.
	public bool IsNotAction()
	{
		// The cannot-act flag only counts while time remains, so it lapses on its own when the
		// countdown ends.
		return m_is_not_action_condition && IsAnyCondition ();
	}

	public virtual void EndCondition()
	{
		if( m_condition_effect != null )
		{
			EffectManager.inst.RemoveEffect(m_condition_effect);
		}

		// 状態異常終了.
		if( m_life_bar_panel != null )
		{
			m_life_bar_panel.iconCtrl.StatusEffectDelete( m_icon_name );
		}
	}

	/// <summary>
	/// False 表示。True	非表示
	/// </summary>
	/// <param name="flag"></param>
	public void SetRender(bool flag)
	{
		// This only changes the effect's rendering; the panel icon is not touched.
		if( m_condition_effect != null )
			CommonUtilBase.RenderChange(m_condition_effect.gameObject, flag);
	}
}
