/*
 * Tracks the timed status conditions shown on one field player and drives their updates, start-up
 * and removal. SetCondition and SetBuf each clear their own group of entries and then rebuild it
 * from a server-style info record, starting one condition object per active status. Each condition
 * is built through an overridable factory, started with an effect ID and icon name from the static
 * tables, and appended to one shared list. UpdateCondition then ticks that list each frame and
 * drops entries that report nothing active, while IsNotAction and SetEffectRender query or adjust
 * every entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class FieldPlayerConditionManager
{
    /// <summary>
    /// Effect IDs, paired by name with the icon names below; each Start method passes one ID and
    /// its matching icon name to StartCondition.
    /// </summary>
    public static readonly string kStunEffectID = Module.gxp<string>(1787253481u);
    public static readonly string kPoisonEffectID = Module.gxp<string>(1282405695u);
    public static readonly string kSleepEffectID = Module.gxp<string>(145871324u);
    public static readonly string kSickEffectID = Module.gxo<string>(3535266156u);
	public static readonly string kSilenceEffectID = Module.gxm<string>(2279693548u);
	public static readonly string kResistanceEffectID = Module.gxo<string>(750773963u);
	public static readonly string kSealedSkillEffectID = Module.gxn<string>(781091541u);
	public static readonly string kBreakWeaponEffectID = Module.gxo<string>(2239752883u);
	public static readonly string kBreakArmorEffectID = Module.gxm<string>(2630825821u);
	public static readonly string kAntiHealEffectID = string.Empty;
	public static readonly string kFrostbiteEffectID = Module.gxn<string>(2761692097u);

	public static readonly string kStunIconName = Module.gxo<string>(836758695u);
	public static readonly string kPoisonIconName = Module.gxp<string>(1279898285u);
	public static readonly string kSleepIconName = Module.gxp<string>(3806644625u);
	public static readonly string kSickIconName = Module.gxn<string>(807072344u);
	public static readonly string kSilenceIconName = string.Empty;
	public static readonly string kResistanceIconName = Module.gxo<string>(41399924u);
	public static readonly string kSealedSkillIconName = Module.gxl<string>(2629414024u);
	public static readonly string kBreakWeaponIconName = Module.gxm<string>(2614549817u);
	public static readonly string kBreakArmorIconName = Module.gxn<string>(988937965u);
	public static readonly string kAntiHealIconName = Module.gxl<string>(1317655730u);
	public static readonly string kFrostbiteIconName = Module.gxl<string>(2904466819u);

	//派生状態の管理
	List<ICondition> conditions = new List<ICondition>();

	//状態の更新
	public virtual void UpdateCondition(float delta_time)
	{
		// Walks backwards so that RemoveAt(i) only shifts entries already visited; with three
		// entries, removing index 2 still leaves indices 1 and 0 valid.
		for (int i = conditions.Count - 1; 0 <= i; --i)
		{
			conditions[i].UpdateCondition(delta_time);
			// An entry is ticked first and then checked, so one that runs out during this tick
			// gets its EndCondition call and is removed in the same frame.
			if (!conditions[i].IsAnyCondition())
			{
				conditions[i].EndCondition();
				conditions.RemoveAt(i);
			}
		}
	}
	public bool IsAnyCondition()
	{
		return 0 < conditions.Count;
	}
	//一つでも行動不可能な状態が存在していればtrue
	public bool IsNotAction()
	{
		// Returns on the first entry that blocks action. With no entries it returns false. Stun
		// and sleep are the only conditions started here with true as the last flag argument.
		for (int i = 0; i < conditions.Count; ++i)
		{
			if (conditions[i].IsNotAction())
			{
				return true;
			}
		}
		return false;
	}
	//状態の作成
	protected virtual EffectIconCondition CreateEffectIconCondition()
	{
		return new EffectIconCondition();
	}
	protected virtual SealedSkillCondition CreateSealedSkillCondition()
	{
		return new SealedSkillCondition();
	}
	//状態を追加
	protected void AddCondition(ICondition condition)
	{
		conditions.Add(condition);
	}
	//状態の設定
	public virtual void SetCondition(FieldPlayerControllerInfo.ConditionInfo info, FieldPlayerController target_controller, OverheadPanel.OverheadPanelFPC life_bar_panel)
	{
		// Removes only the entries whose trigger type is 1 and leaves type 2 entries, such as
		// weapon or armor breaks, in place. The statuses in info are then re-added, so calling
		// this twice with the same info does not stack duplicates.
		for (int i = conditions.Count - 1; 0 <= i; --i)
		{
			if (conditions[i].condition_trigger_type == 1)
			{
				conditions[i].EndCondition();
				conditions.RemoveAt(i);
			}
		}

		//ステコン
		if (info.stun_restTime > 0f)
			StartStun(info.stun_restTime, target_controller, life_bar_panel);

		//スリープパラライズ
		if (info.sleep_restTime > 0f)
			StartSleep(info.sleep_restTime, target_controller, life_bar_panel);

		//スキル封印
		if (info.is_sealed_skill == true)
			StartSealedSkill(info.longest_restrict_skill_rest_time, target_controller, life_bar_panel, info.restrictSkill);

		//ポイズン
		if (info.poison_restTime > 0f)
			StartPoison(info.poison_restTime, target_controller, life_bar_panel);

		//凍結
		if (info.frostbite_restTime > 0f)
			StartFrostbite(info.frostbite_restTime, target_controller, life_bar_panel);

		//シック
		if (info.sick_restTime > 0f)
			StartSick(info.sick_restTime, target_controller, life_bar_panel);

		//サイレンス
		if (info.silence_restTime > 0f)
			StartSilence(info.silence_restTime, target_controller, life_bar_panel);

		//アンチヒール
		if (info.antiHeal_restTime > 0f)
			StartAntiHeal(info.antiHeal_restTime, target_controller, life_bar_panel);

		//レジストコンディション
		if (info.resistcond_restTime > 0f)
			StartResistance(info.resistcond_restTime, target_controller, life_bar_panel);

		//ブラックリスト耐性のエフェクトを非表示
		if (true == OPCManager.inst.IsBlackListUnDisp)
		{
			if (target_controller.fieldPlayer.playerType == GameConstants.PlayerType.MOB)
			{
				if (true == target_controller.IsBlackListResist)
					SetEffectRender(false);
			}
		}
	}
	//軽減上下の設定
	public virtual void SetBuf(FieldPlayerController.IncompleteBufInfo buf, FieldPlayerController target_controller, OverheadPanel.OverheadPanelFPC life_bar_panel)
	{
		// Mirrors SetCondition but clears trigger type 2 entries. For example, weaponRate_val -10
		// with a rest time of 5 restarts the weapon break. A value of 10 or 0 adds nothing, and
		// any earlier break entry is already removed by this loop.
		for (int i = conditions.Count - 1; 0 <= i; --i)
		{
			if (conditions[i].condition_trigger_type == 2)
			{
				conditions[i].EndCondition();
				conditions.RemoveAt(i);
			}
		}

		//武器破損
		if (buf.weaponRate_val < 0)
		{
			if (buf.weaponRate_restTime > 0f)
				StartBreakWeapon(buf.weaponRate_restTime, target_controller, life_bar_panel);
		}

		//装飾品破損
		if (buf.armorRate_val < 0)
		{
			if (buf.armorRate_restTime > 0f)
				StartBreakArmor(buf.armorRate_restTime, target_controller, life_bar_panel);
		}

		//ブラックリスト耐性のエフェクトを非表示
		if (true == OPCManager.inst.IsBlackListUnDisp)
		{
			if (target_controller.fieldPlayer.playerType == GameConstants.PlayerType.MOB)
			{
				if (true == target_controller.IsBlackListResist)
					SetEffectRender(false);
			}
		}
	}
	//初期状態に戻す
	public virtual void StartNormal(OverheadPanel.OverheadPanelFPC life_bar_panel)
	{
		// EndCondition is called on every entry before the list is cleared, so no condition is
		// dropped without its end step.
		for (int i = 0; i < conditions.Count; ++ i) conditions[i].EndCondition();
		conditions.Clear();
	}
	//派生状態の開始
	//ステコン開始
	protected virtual void StartStun(float time, FieldPlayerController target_controller, OverheadPanel.OverheadPanelFPC life_bar_panel)
	{
		EffectIconCondition status_condition = CreateEffectIconCondition();
		status_condition.StartCondition(time, target_controller, life_bar_panel, kStunEffectID, kStunIconName, 1, true);
		AddCondition(status_condition);
	}
	//ポイズン開始
	protected virtual void StartPoison(float time, FieldPlayerController target_controller, OverheadPanel.OverheadPanelFPC life_bar_panel)
	{
		EffectIconCondition status_condition = CreateEffectIconCondition();
		status_condition.StartCondition(time, target_controller, life_bar_panel, kPoisonEffectID, kPoisonIconName, 1, false);
		AddCondition(status_condition);
	}
	//スリープ開始
	protected virtual void StartSleep(float time, FieldPlayerController target_controller, OverheadPanel.OverheadPanelFPC life_bar_panel)
	{
		EffectIconCondition status_condition = CreateEffectIconCondition();
		status_condition.StartCondition(time, target_controller, life_bar_panel, kSleepEffectID, kSleepIconName, 1, true);
		AddCondition(status_condition);
	}
	//シック開始
	protected virtual void StartSick(float time, FieldPlayerController target_controller, OverheadPanel.OverheadPanelFPC life_bar_panel)
	{
		EffectIconCondition status_condition = CreateEffectIconCondition();
		status_condition.StartCondition(time, target_controller, life_bar_panel, kSickEffectID, kSickIconName, 1, false);
		AddCondition(status_condition);
	}
	//サイレンス開始
	protected virtual void StartSilence(float time, FieldPlayerController target_controller, OverheadPanel.OverheadPanelFPC life_bar_panel)
	{
		EffectIconCondition status_condition = CreateEffectIconCondition();
		status_condition.StartCondition(time, target_controller, life_bar_panel, kSilenceEffectID, kSilenceIconName, 1, false);
		AddCondition(status_condition);
	}
	//レジスト開始
	protected virtual void StartResistance(float time, FieldPlayerController target_controller, OverheadPanel.OverheadPanelFPC life_bar_panel)
	{
		EffectIconCondition status_condition = CreateEffectIconCondition();
        // The extra arguments attach to the controller's root object with a height offset of tall
        // - 2.3; for example, tall 3.0 gives 0.7.
        status_condition.StartCondition(time, target_controller, life_bar_panel, kResistanceEffectID, kResistanceIconName, 1, false, target_controller.gameObject, target_controller.fieldPlayer.tall - 2.3f, true);
		AddCondition(status_condition);
    }
	//スキル封印開始
	protected virtual void StartSealedSkill(float time, FieldPlayerController target_controller, OverheadPanel.OverheadPanelFPC life_bar_panel, CompactDictionary<int, float> sealed_skills)
	{
		// Built through its own factory and started with the map of sealed skills instead of an
		// effect ID and icon name.
		SealedSkillCondition status_condition = CreateSealedSkillCondition();
		status_condition.StartCondition(time, target_controller, life_bar_panel, sealed_skills);
		AddCondition(status_condition);
	}
	//装備破損開始
	protected virtual void StartBreakWeapon(float time, FieldPlayerController target_controller, OverheadPanel.OverheadPanelFPC life_bar_panel)
	{
		// Attaches to the right weapon transform when it is set and falls back to the controller's
		// root object otherwise. It passes trigger value 2 and an offset of -1.
		GameObject parent_bone = target_controller.gameObject;
		if (null != target_controller.right_weapon_transform)
			parent_bone = target_controller.right_weapon_transform.gameObject;

		EffectIconCondition status_condition = CreateEffectIconCondition();
		status_condition.StartCondition(time, target_controller, life_bar_panel, kBreakWeaponEffectID, kBreakWeaponIconName, 2, false, parent_bone, -1f, false);
		AddCondition(status_condition);
	}
	//装飾品破損開始
	protected virtual void StartBreakArmor(float time, FieldPlayerController target_controller, OverheadPanel.OverheadPanelFPC life_bar_panel)
	{
		// Looks up a named bone and falls back to the controller's root object when getBone
		// returns null.
		Transform neck = target_controller.getBone(Module.gxp<string>(3682313236u));
		GameObject parent_bone = target_controller.gameObject;
		if (null != neck)
			parent_bone = neck.gameObject;

		EffectIconCondition status_condition = CreateEffectIconCondition();
		status_condition.StartCondition(time, target_controller, life_bar_panel, kBreakArmorEffectID, kBreakArmorIconName, 2, false, parent_bone, -1f, false);
		AddCondition(status_condition);
	}
	//アンチヒール開始
	protected virtual void StartAntiHeal(float time, FieldPlayerController target_controller, OverheadPanel.OverheadPanelFPC life_bar_panel)
	{
		EffectIconCondition status_condition = CreateEffectIconCondition();
		status_condition.StartCondition(time, target_controller, life_bar_panel, kAntiHealEffectID, kAntiHealIconName, 1, false);
		AddCondition(status_condition);
	}
	//凍結開始
	protected virtual void StartFrostbite(float time, FieldPlayerController target_controller, OverheadPanel.OverheadPanelFPC life_bar_panel)
	{
		EffectIconCondition status_condition = CreateEffectIconCondition();
		status_condition.StartCondition(time, target_controller, life_bar_panel, kFrostbiteEffectID, kFrostbiteIconName, 1, false);
		AddCondition(status_condition);
	}
	public void SetEffectRender(bool flag)
	{
		// Only EffectIconCondition entries have a render switch, and entries of any other type are
		// skipped.
		for (int i = 0; i < conditions.Count; ++i)
		{
			EffectIconCondition icons = conditions[i] as EffectIconCondition;
			if (icons != null)
			{
				icons.SetRender(flag);
			}
		}
	}
}
