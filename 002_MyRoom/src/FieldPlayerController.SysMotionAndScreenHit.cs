/*
 * Picks the motion entry for each action animation and tests whether a screen point lies over this
 * character. Mobs and fixed-avatar monsters read a table indexed by the enum's integer value,
 * built by CreateSysMotionDic. Avatars look up motions by sex, weapon types and a motion name.
 * GetAnimationName turns that entry into a name, and IsHitScreenPosition projects the damage
 * cylinders to the screen.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public partial class FieldPlayerController : MonoBehaviour
{
  private static void CreateSysMotionDic()
  {
    int idx;
    
    FieldPlayerController.ActionAnimationType ACT_IDX;

    // Each slot is indexed by its loop counter cast to the enum, so this expects the enum values
    // to run from 0 to count minus 1.
    var value = (Enum.GetValues(typeof(FieldPlayerController.ActionAnimationType)) as FieldPlayerController.ActionAnimationType[]);
    int vLen = value.Length;
    _mobSysMotionDic = new SysmotionElement[vLen];

    for(idx = 0; idx < vLen; ++idx)
    {
      ACT_IDX = (FieldPlayerController.ActionAnimationType)idx;
      SysmotionElement element = new SysmotionElement();
      element.motion_name = GetMobAnimationName(ACT_IDX);
      _mobSysMotionDic[(int)ACT_IDX] = element;
    }
  }

  public SysmotionElement GetSysMotion(FieldPlayerController.ActionAnimationType atype)
  {
    if(false == isMob)
    {
      if(true == isFixedAvatarMonster)
        return mobSysMotionDic[(int)atype];

      // When sheathed, the lookups below pass 255 and 0 instead of these weapon types.
      byte rIdx = rightAvatarWeaponType, lIdx = dualAvatarWeaponType;

      if(null != ava)
      {        
        switch(atype)
        {
          case ActionAnimationType.None: return null;
          // Sheathed standby, walk, run and jump-end use names ending in "_sheathe"; the two jump
          // lookups keep the same name and change only the weapon arguments.
          case ActionAnimationType.Standby: return (isSheathe ? gr.sysMotionData.findElem((byte)ava.sex_no, 255, 0, "sys_idle_sheathe") : gr.sysMotionData.findElem((byte)ava.sex_no, rIdx, lIdx, "sys_idle"));
          case ActionAnimationType.Walk: return (isSheathe ? gr.sysMotionData.findElem((byte)ava.sex_no, 255, 0, "sys_walk_sheathe") : gr.sysMotionData.findElem((byte)ava.sex_no, rIdx, lIdx, "sys_walk"));
          case ActionAnimationType.Run: return (isSheathe ? gr.sysMotionData.findElem((byte)ava.sex_no, 255, 0, "sys_run_sheathe") : gr.sysMotionData.findElem((byte)ava.sex_no, rIdx, lIdx, "sys_run"));
          case ActionAnimationType.JumpBegin: return (isSheathe ? gr.sysMotionData.findElem((byte)ava.sex_no, 255, 0, "sys_jump_a") : gr.sysMotionData.findElem((byte)ava.sex_no, rIdx, lIdx, "sys_jump_a"));
          case ActionAnimationType.Jumping: return (isSheathe ? gr.sysMotionData.findElem((byte)ava.sex_no, 255, 0, "sys_jump_b") : gr.sysMotionData.findElem((byte)ava.sex_no, rIdx, lIdx, "sys_jump_b"));
          case ActionAnimationType.JumpEnd: return (isSheathe ? gr.sysMotionData.findElem((byte)ava.sex_no, 255, 0, "sys_jump_c_sheathe") : gr.sysMotionData.findElem((byte)ava.sex_no, rIdx, lIdx, "sys_jump_c"));
          // From here on, sheathing is ignored, and Blowed reuses the damage motion.
          case ActionAnimationType.Step: return gr.sysMotionData.findElem((byte)ava.sex_no, rIdx, lIdx, "sys_jump_step");
          case ActionAnimationType.Dead: return gr.sysMotionData.findElem((byte)ava.sex_no, rIdx, lIdx, "sys_dead_b");
          case ActionAnimationType.DeadDown: return gr.sysMotionData.findElem((byte)ava.sex_no, rIdx, lIdx, "sys_dead_d");
          case ActionAnimationType.Damage: return gr.sysMotionData.findElem((byte)ava.sex_no, rIdx, lIdx, "sys_damage");
          case ActionAnimationType.Blowed: return gr.sysMotionData.findElem((byte)ava.sex_no, rIdx, lIdx, "sys_damage");
        }
      }

      // Reached when ava is null or the type has no case above, so callers must handle null.
      return null;
    }

    return mobSysMotionDic[(int)atype];
  }

  public string GetAnimationName(FieldPlayerController.ActionAnimationType atype)
  {
    SysmotionElement e = GetSysMotion(atype);
      
    // A missing entry gives an empty string rather than null.
    return null != e ? e.motion_name : String.Empty;
  }

  public bool IsHitScreenPosition(Vector2 scPos, out float scDist, float limDist, float adjustRadius)
  {
    bool isHit = false;

    // Starting at MaxValue lets the first visible hit win; on a miss the caller still gets
    // MaxValue.
    scDist = float.MaxValue;
    
    if(null != fldPlManager)
    {
      GameObject myObj = gameObject;
      GameObject myPlayer = fldPlManager.GetMyPlayer();

      if(null == myPlayer)
        return false;

      Vector3 dist = myPlayer.transform.position - myObj.transform.position;

      // Comparing squares avoids a square root: with limDist 10, a squared distance above 100
      // rejects this character.
      if(dist.sqrMagnitude > limDist * limDist)
        return false;

      Cylinder[] cList = damage_areaS;

      for(int idx = 0; idx < cList.Length; ++idx)
      {
        Cylinder cyl = cList[idx];
        Vector3 cylPos = cyl.Center;
        Vector3 cylPos2D = Camera.main.WorldToScreenPoint(cylPos);
        
        // Moving the center along the camera's right by radius plus adjustRadius, then projecting
        // it, gives the cylinder's radius in screen pixels as diff.
        cylPos += Camera.main.transform.right.normalized * (cyl.Radius + adjustRadius);
        
        Vector3 scPos3D = Camera.main.WorldToScreenPoint(cylPos);
        Vector2 dPos = scPos - (Vector2)cylPos2D;
        Vector2 diff = (Vector2)scPos3D - (Vector2)cylPos2D;

        // The center must be on screen and in front of the camera (z > 0). The point must fall
        // inside the projected circle, and among the hits the smallest depth is kept.
        if((0f <= cylPos2D.x) && (cylPos2D.x < Screen.width))
          if((0f <= cylPos2D.y) && (cylPos2D.y < Screen.height))
            if(0f < cylPos2D.z)
              if(dPos.sqrMagnitude < diff.sqrMagnitude)
                if(cylPos2D.z < scDist)
                {
                  isHit = true;
                  scDist = cylPos2D.z;
                }
      }
    }

    return isHit;
  }

  public Monster GetMonster()
  {
    return monster;
  }
};
