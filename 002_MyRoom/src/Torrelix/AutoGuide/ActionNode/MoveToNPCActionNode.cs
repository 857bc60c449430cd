/*
 * Moves the auto guide toward an NPC. On start it looks up the NPC either by its number or by
 * field, shop number and NPC type, then turns that NPC into a field and a position for the base
 * move node. The found NPC is kept between runs unless RefindWhenStart is set. When the move
 * finishes, the NPC is handed to every node in DeliverTargetNodes.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Torrelix.AutoGuide.ActionNode
{
  public class MoveToNPCActionNode : MoveBaseActionNode
  {
    private const float DISTANCE_TOWARD_NPC = 2f;
    
    private global::NPCElement TargetNpc;
    public MoveToNPCActionNode.FindNPCType TargetFindType;
    public int TargetNPCNo;
    public MoveToNPCActionNode.FindFieldType TargetFieldType;
    public int TargetFieldNo;
    public int TargetShopNo;
    public NPCType TargetNPCType;
    public bool RefindWhenStart;
    
    public IDeliverablesAction<NPCElement>[] DeliverTargetNodes;
    
    public MoveToNPCActionNode()
    {
    }

    public override void OnStart()
    {
      base.OnStart();
      int fieldNo = 0;
      // A cached NPC is reused on later starts, but a failed lookup leaves it null, so the next
      // start searches again.
      if ( this.TargetNpc == null || this.RefindWhenStart )
      {
        if ( this.TargetFindType == MoveToNPCActionNode.FindNPCType.NPCNo )
        {
          this.TargetNpc = global::GlobalResources.GLOBAL_RESOURCES.npcData.find(this.TargetNPCNo);
        }
        else if ( this.TargetFindType == MoveToNPCActionNode.FindNPCType.FieldShopType )
        {
          // Manual, the remaining case, uses TargetFieldNo as given.
          if ( this.TargetFieldType == MoveToNPCActionNode.FindFieldType.Current )
            fieldNo = global::SceneManager.currentField.field_no;
          else if ( this.TargetFieldType == MoveToNPCActionNode.FindFieldType.Home )
            fieldNo = global::NetManager.inst.homeFieldNo;
          else
            fieldNo = this.TargetFieldNo;
          this.TargetNpc = global::GlobalResources.GLOBAL_RESOURCES.npcData.findByFieldAndNpcType(fieldNo, this.TargetShopNo, this.TargetNPCType);
        }
      }
      this.SetTarget(this.TargetNpc);
    }

    public void SetTarget(NPCElement target)
    {
      this.TargetNpc = target;
      if ( this.TargetNpc == null )
      {
        // With no NPC, the target is the current field with no position.
        this.SetTargetPosition(global::SceneManager.currentField.field_no, new Vector3?());
      }
      else
      {
        // directionY is in degrees, and the point sits 2 units out along the NPC's facing; for
        // example, 90 degrees gives an angle of π/2 and an offset of (2, 0, 0).
        float angle = this.TargetNpc.directionY / 180f * Mathf.PI;
        Vector3 offset = new Vector3(Mathf.Sin(angle), 0.0f, Mathf.Cos(angle)) * 2f;
        this.SetTargetPosition(this.TargetNpc.fieldNo, new Vector3?(this.TargetNpc.position + offset));
      }
    }

    public override void OnFinish()
    {
      base.OnFinish();
      // The NPC sent is null when no lookup matched.
      foreach ( IDeliverablesAction<NPCElement> deliverTargetNode in DeliverTargetNodes )
        deliverTargetNode.SendParameter(this.TargetNpc);
    }
    
    public enum FindNPCType
    {
      NPCNo,
      FieldShopType,
    }
    
    public enum FindFieldType
    {
      Manual, // 특정 필드
      Current, // 현재 필드
      Home, // 하우징 필드
    }
  }
}
