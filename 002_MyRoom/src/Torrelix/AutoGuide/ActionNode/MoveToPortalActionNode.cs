/*
 * Moves the auto guide to where a portal leads. On start the portal is looked up by
 * TargetPortalId, and its destination field and point become the move target.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Torrelix.AutoGuide.ActionNode
{
  public class MoveToPortalActionNode : MoveBaseActionNode
  {
    public int TargetPortalId;
    
    public MoveToPortalActionNode()
    {
    }

    public override void OnStart()
    {
      base.OnStart();
      FieldPortalElement portal = global::GlobalResources.GLOBAL_RESOURCES.fieldPortalData.FindFromPortalId(this.TargetPortalId);
      this.SetTarget(portal);
    }

    public void SetTarget(FieldPortalElement target)
    {
      Vector3 position = target.to_position;
      // A non-negative spawn number replaces the portal's own destination point with that
      // entrance's position in the destination field.
      if ( target.to_spwan_no >= 0 )
      {
        FieldEntranceElement fieldEntranceElement = global::GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(target.to_field_no, (byte) target.to_spwan_no);
        position = new Vector3(fieldEntranceElement.position_x, fieldEntranceElement.position_y, fieldEntranceElement.position_z);
      }
      this.SetTargetPosition(target.to_field_no, new Vector3?(position));
    }
  }
}
