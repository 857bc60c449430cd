/*
 * Has the auto-guided player cast a skill on another nearby player, by default a party member. At
 * most once per interval, an update walks the shortcut buttons in random order, takes the first
 * ready skill with a living target in range, and publishes the skill, the nearest target and the
 * direction to it through the Simulate properties. The next update clears them and finishes the
 * node; it also finishes when no button holds a suitable skill or a required party is missing.
 * Range and interval values are read from the const table into static fields shared by all
 * instances.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Torrelix.AutoGuide.ActionNode
{
  public class PlayerTargetSkillActionNode : 
    IActionNode, 
    IMoveableAction, 
    ISkillUsableAction
  {
    /// <summary>
    /// This is set only once the const table has elements, so an instance built before the table
    /// loads keeps the defaults and the next instance retries.
    /// </summary>
    private static bool IsLoadedConst;
    /// <summary>
    /// The default of 0 becomes "no lower bound" in OnUpdate.
    /// </summary>
    private static float CONST_MELEE_TYPE_MIN_DISTANCE;  // 근접 캐릭터 스킬 최소 사용 거리
    private static float CONST_MELEE_TYPE_MAX_DISTANCE = 1f;  // 근접 캐릭터 스킬 최대 사용 거리
    private static float CONST_RANGED_TYPE_MIN_DISTANCE = 2f; // 원거리 캐릭터 스킬 최소 사용 거리
    private static float CONST_RANGED_TYPE_MAX_DISTANCE = 6f; // 원거리 캐릭터 스킬 최대 사용 거리
    /// <summary>
    /// Seconds that must pass between two skill scans, measured with Time.time.
    /// </summary>
    private static float CONST_CONSUME_SKILL_INTERVAL = 5f;

    [SerializeField]
    public bool IsPartyOnly = true;
    
    public PlayerTargetSkillActionNode()
    {
      if ( !IsLoadedConst )
        LoadConsts();
    }

    private static void LoadConsts()
    {
      if ( GlobalResources.GLOBAL_RESOURCES.constData.elements != null )
      {
        ConstElement element1 = GlobalResources.GLOBAL_RESOURCES.constData.Find("AUTOGUIDE_MELEE_MIN_RANGE");
        if ( element1 != null )
          CONST_MELEE_TYPE_MIN_DISTANCE = float.Parse(element1.value[0]);
        ConstElement element2 = GlobalResources.GLOBAL_RESOURCES.constData.Find("AUTOGUIDE_MELEE_MAX_RANGE");
        if ( element2 != null )
          CONST_MELEE_TYPE_MAX_DISTANCE = float.Parse(element2.value[0]);
        ConstElement element3 = GlobalResources.GLOBAL_RESOURCES.constData.Find("AUTOGUIDE_RANGED_MIN_RANGE");
        if ( element3 != null )
          CONST_RANGED_TYPE_MIN_DISTANCE = float.Parse(element3.value[0]);
        ConstElement element4 = GlobalResources.GLOBAL_RESOURCES.constData.Find("AUTOGUIDE_RANGED_MAX_RANGE");
        if ( element4 != null )
          CONST_RANGED_TYPE_MAX_DISTANCE = float.Parse(element4.value[0]);
        ConstElement element5 = GlobalResources.GLOBAL_RESOURCES.constData.Find("AUTOGUIDE_CONSUME_SKILL_INTERVAL");
        if ( element5 != null )
          CONST_CONSUME_SKILL_INTERVAL = float.Parse(element5.value[0]);
        PlayerTargetSkillActionNode.IsLoadedConst = true;
      }
    }

    public bool IsFinish { get; protected set; }
    
    [field: SerializeField]
    public IActionNode NextNode { get; set; }

    public Vector3 SimulateInputDirection { get; private set; }

    public SkillInstance SimulateInputSkill { get; private set; }

    public FieldPlayerController SimulateInputSkillTarget { get; private set; }

    public virtual void OnStart()
    {
      // Clears output from a previous run; lastConsumeSkillTime is not reset, so the interval
      // carries over between runs.
      this.SimulateInputSkill = null;
      this.SimulateInputSkillTarget = null;
      this.SimulateInputDirection = Vector3.zero;
      this.IsFinish = false;
    }
    
    private float lastConsumeSkillTime;
    
    /// <summary>
    /// Fills 0..count-1 and then swaps each slot with a randomly picked slot, giving a permutation;
    /// with count 3, one result is {2, 0, 1}, and count 0 gives an empty array.
    /// </summary>
    private void createShuffleIndex(int count, out int[] indexList)
    {
      indexList = new int[count];
      int index = 0;
      while ( index < count )
      {
        indexList[index] = index;
        ++index;
      }
      int i = 0;
      while ( i < count )
      {
        int randomIndex = UnityEngine.Random.Range(0, count);
        int swap = indexList[i];
        indexList[i] = indexList[randomIndex];
        indexList[randomIndex] = swap;
        ++i;
      }
    }
    
    public virtual void OnUpdate()
    {
      // A skill was chosen on the previous update, so its output stays readable for one update
      // before being cleared here.
      if ( this.SimulateInputSkill != null )
      {
        SimulateInputSkill = null;
        SimulateInputSkillTarget = null;
        SimulateInputDirection = Vector3.zero;
        IsFinish = true;
        return;
      }

      if ( this.IsPartyOnly && ( PartyManager.inst == null || !PartyManager.inst.IsPartyAffiliation() ) )
      {
        IsFinish = true;
        return;
      }
      
      PlayerController player = AutoGuideStatus.Current.Owner;
      if ( player == null || !player )
        return;

      // While the player is busy, the node waits without finishing.
      if ( player.isAnyAction() )
        return;

      if ( Time.time - lastConsumeSkillTime <= CONST_CONSUME_SKILL_INTERVAL )
        return;
      
      int[] randomedList;
      
      createShuffleIndex( player.ShortcutButtonCount, out randomedList );
      
      bool available = false;
      for (int i = 0; i < randomedList.Length; ++i)
      {
        var curButton = player.GetShortcutButton(randomedList[i]);
        if ( curButton == null || curButton.skillInstance == null )
          continue;
        if ( curButton.IsUnavailable || curButton.notUseButton )
          continue;
        if ( curButton.kind != ShortcutKind.Skill && curButton.kind != ShortcutKind.SkillBoost )
          continue;
        byte autoTarget = curButton.skillInstance.normalSkill.auto_skill_target;
        if ( autoTarget != 1 && autoTarget != 4 )
          continue;

        // This is set before the readiness check, so a suitable skill that is not yet ready keeps
        // the node running instead of finishing it.
        available = true;

        if ( !curButton.skillInstance.IsReadyInput )
          continue;
        
        SkillInstance skillInstance = curButton.skillInstance;
        byte rangeType = skillInstance.normalSkill.auto_skill_range;
        float min = skillInstance.normalSkill.min_range;
        float max = skillInstance.normalSkill.max_range;

        // Zero for both means the skill gives no range; auto_skill_range 2 takes the ranged
        // constants (2 to 6 by default), and any other value takes the melee ones (0 to 1).
        if ( min == 0.0 && max == 0.0 )
        {
          min = rangeType == 2 ? CONST_RANGED_TYPE_MIN_DISTANCE : CONST_MELEE_TYPE_MIN_DISTANCE;
          max = rangeType == 2 ? CONST_RANGED_TYPE_MAX_DISTANCE : CONST_MELEE_TYPE_MAX_DISTANCE;
        }
        // With the default melee range, min 0 becomes float.MinValue, so a target 0.8 away
        // qualifies while one 1.5 away does not.
        if ( min <= 0f )
          min = float.MinValue;

        FieldPlayerController ctrl = null;
        float nearestDistance = float.MaxValue;
        int opcIndex = 0;
        while ( opcIndex < SceneManager.opcManager.GetOPCCount() )
        {
          FieldPlayerController opcCtrl = SceneManager.opcManager.GetOPCCtrl(opcIndex);
          // Without a PartyManager the party filter is skipped, so any living player counts.
          if ( opcCtrl != null
            && ( !this.IsPartyOnly || PartyManager.inst == null || PartyManager.inst.IsPartyMemberBySeatId(opcCtrl.seatId) )
            && !opcCtrl.IsDead )
          {
            Vector3 position = opcCtrl.transform.position - player.transform.position;
            float magnitude = position.magnitude;
            if ( min <= magnitude && magnitude <= max && nearestDistance > magnitude )
            {
              ctrl = opcCtrl;
              nearestDistance = magnitude;
            }
          }
          ++opcIndex;
        }

        if ( ctrl == null )
          continue;
                  
        // Not normalized; its length is the target's distance.
        SimulateInputDirection = ctrl.transform.position - player.transform.position;
        SimulateInputSkill = skillInstance;
        SimulateInputSkillTarget = ctrl;
        break;
      }

      // Updated after every scan, whether or not a skill was chosen, so a failed scan also waits
      // the full interval.
      lastConsumeSkillTime = Time.time;
      
      if ( !available )
        IsFinish = true;
    }

    public virtual void OnFinish()
    {
      
    }

    public virtual void OnFinally()
    {
    }
  }
}
