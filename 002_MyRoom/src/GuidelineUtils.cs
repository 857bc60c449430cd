/*
 * Finds the cheapest chain of field portals between two fields, and picks the nearest NPC that
 * runs a given shop. FindPath seeds a cost map with the start field at zero.
 * CalculateFieldPathCost then relaxes that map recursively over the portal table, searching a
 * field again whenever its best cost drops. Portals placed in the loaded scene add fields that the
 * table search did not reach. For each field the map keeps the lowest walking distance and the
 * portal used to enter it, and FindPath walks those portals back to build a route.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GuidelineUtils
{
    /// <summary>
    /// One step of a route returned by FindPath: the portal to walk to, the field it stands in and
    /// its position. The last entry holds the goal field and the optional goal position instead.
    /// </summary>
    public class TargetFieldPosition
    {
        public int TargetPortalId;
        public int TargetFieldNo;
        public Vector3? TargetPosition;
    }

    /// <summary>
    /// Cost map entry for one field: the lowest distance found so far to enter it and the portal
    /// that gives it. The start field holds 0 and a null portal.
    /// </summary>
    private class LinkedPortalCost
    {
        public float              TotalCost;
        public FieldPortalElement LinkedPortal;
    }

    /// <summary>
    /// Each portal in the entered field costs the field's cost plus the walk from the arrival point
    /// to the portal, plus the walk to the goal when the portal enters the target. A strictly lower
    /// cost replaces the entry and recurses from that portal. Example: arriving at (0,0,0) with
    /// cost 0, a portal at (3,4,0) costs 5; if it enters the target and the goal is 2 from its
    /// arrival point, the target gets 7.
    /// </summary>
    private static void CalculateFieldPathCost(ref Dictionary<int, LinkedPortalCost> costMap,
                                               FieldPortalElement enteredPortal,
                                               TargetFieldPosition target)
    {
        // フィールドにあるポータル情報を列挙
        var fromFieldId  = enteredPortal.to_field_no;
        // ゴールのフィールドに到着済み
        if (fromFieldId == target.TargetFieldNo) return;

        // Walking inside this field starts where the portal drops the player: its to_position, or
        // the spawn entrance's position when that entrance resolves.
        var currentPosition = enteredPortal.to_position;
        // 転移先のエントランスが指定されている
        if (enteredPortal.to_spwan_no >= 0)
        {
            var entrancePoint = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(enteredPortal.to_field_no, (byte)enteredPortal.to_spwan_no);
            if (entrancePoint != null)
            {
                currentPosition = new Vector3(entrancePoint.position_x, entrancePoint.position_y, entrancePoint.position_z);
            }
        }

        // Every caller stores an entry for this field before recursing, so this lookup does not
        // miss.
        var currentCost  = costMap[fromFieldId].TotalCost;
        var portalList   = GlobalResources.GLOBAL_RESOURCES.fieldPortalData.FindFieldIDList(fromFieldId);
        for (int i = 0; i < portalList.Count; ++i)
        {
            var portal = portalList[i];
            var linkedFieldId = portal.to_field_no;

            // 移動後の到着地点
            Vector3 arrivalPosition;
            if (portal.to_spwan_no >= 0)
            {
                var arrivalEntrance = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(portal.to_field_no, (byte)portal.to_spwan_no);
                arrivalPosition = arrivalEntrance != null
                    ? new Vector3(arrivalEntrance.position_x, arrivalEntrance.position_y, arrivalEntrance.position_z)
                    : portal.to_position;
            }
            else
            {
                arrivalPosition = portal.to_position;
            }
            
            // 同じところをグルグル回るのを防ぐ
            float portalCost;
            // A field with no entry yet counts as infinite, so any portal into it is recorded. The
            // start field keeps 0, which no portal back into it can beat, so the search does not
            // loop back to it.
            if (costMap.ContainsKey(linkedFieldId))
            {
                portalCost = costMap[linkedFieldId].TotalCost;
            }
            else
            {
                portalCost = float.MaxValue;
            }

            var cost = currentCost + (portal.position - currentPosition).magnitude;
            // The goal distance is added only here, so the target field's cost includes the walk
            // to the goal itself.
            if (target.TargetFieldNo == linkedFieldId && target.TargetPosition.HasValue)
            {
                // ゴール地点が移動後のフィールド内にある
                cost += (target.TargetPosition.Value - arrivalPosition).magnitude;
            }

            if (cost < portalCost)
            {
                costMap[linkedFieldId] = new LinkedPortalCost
                {
                    TotalCost    = cost,
                    LinkedPortal = portal,
                };
                
                // 更新が入ったので再帰で探索
                CalculateFieldPathCost(ref costMap, portal, target);
            }
        }
    }
    
    /// <summary>現在いるフィールドから次にいるフィールドに移動するときの一番効率がいいポータルを探します</summary>
    public static float FindPath(int fromFieldNo, Vector3 fromPosition, int toFieldNo, Vector3? toPosition)
    {
        // A null list makes the main overload return only the cost, without building a route.
        List<TargetFieldPosition> pathList = null;
        return FindPath(fromFieldNo, fromPosition, toFieldNo, toPosition, ref pathList);
    }
    
    /// <summary>現在いるフィールドから次にいるフィールドに移動するときの一番効率がいいポータルを探します</summary>
    public static float FindPath(int fromFieldNo, Vector3 fromPosition, int toFieldNo, Vector3? toPosition, ref List<TargetFieldPosition> pathList)
    {
        // Returns the total distance to the goal, or -1 when the target field is not reached. If
        // both fields are the same, the start entry's 0 is returned and the route holds only the
        // target.
        TargetFieldPosition p, target = new TargetFieldPosition();
        
        var costMap = new Dictionary<int, LinkedPortalCost>();
        costMap[fromFieldNo] = new LinkedPortalCost { TotalCost = 0f, LinkedPortal = null};
        target.TargetFieldNo  = toFieldNo;
        target.TargetPosition = toPosition;

        // フィールドデータにあるポータルから探索
        // The start field is entered at the player's position, so each portal out of it costs the
        // walk from the player to it, plus the walk to the goal when it leads into the target field.
        var startPortal = new FieldPortalElement { to_field_no = fromFieldNo, to_spwan_no = -1, to_position = fromPosition };
        CalculateFieldPathCost(ref costMap, startPortal, target);

        // Scene portals count only when the start field is the loaded one, and only for fields the
        // table search left unreached. Their entries are set directly to the straight walk from
        // the player, with no goal distance, and then searched onward.
        if(SceneManager.currentField!=null) {
            // 現在のフィールドに配置されているポータルから探索
            if(fromFieldNo == SceneManager.currentField.field_no) {
                for (var i = 0; i < SceneManager.portalManager.Portal.Count; ++i)
                {
                    var portal = SceneManager.portalManager.Portal[i];
                    // 進入可能なポータルか判定
                    if(!portal) continue;

                    var toFieldNo1 = portal.toFieldNo;
                    // 探索済みのフィールド
                    if (costMap.ContainsKey(toFieldNo1)) continue;
                    
                    FieldPortalElement fpe = new FieldPortalElement();
                    fpe.field_no    = fromFieldNo;
                    fpe.position    = portal.transform.position;
                    fpe.to_field_no = portal.toFieldNo;
                    // A portal with no send position is treated as arriving at the origin.
                    fpe.to_position = portal.sendPosition ?? Vector3.zero;
                    fpe.to_spwan_no = -1;
                    fpe.portal_id   = portal.portal_id;

                    var lpc = new LinkedPortalCost { LinkedPortal = fpe, TotalCost = (fpe.position - fromPosition).magnitude };

                    costMap[toFieldNo1] = lpc;
                    CalculateFieldPathCost(ref costMap, fpe, target);
                }
            }
        }

        // 最短で到着できるポータルを選ぶ
        if (costMap.ContainsKey(toFieldNo))
        {
            var linkedPortalCost = costMap[toFieldNo];
            var totalCost = linkedPortalCost.TotalCost;
            if (pathList == null)
            {
                return linkedPortalCost.TotalCost;
            }

            // Follows each entering portal back to the field it stands in, inserting at the front
            // so the list runs from the first portal to the last. The loop stops at a portal
            // placed in the start field.
            while (linkedPortalCost.LinkedPortal != null)
            {
                p = new TargetFieldPosition();
                p.TargetPortalId = linkedPortalCost.LinkedPortal.portal_id;
                p.TargetFieldNo  = linkedPortalCost.LinkedPortal.field_no;
                p.TargetPosition = linkedPortalCost.LinkedPortal.position;
                pathList.Insert(0, p);

                if (linkedPortalCost.LinkedPortal.field_no == fromFieldNo)
                {
                    break;
                }
                // A link to a field with no cost entry breaks the chain, and the method then
                // returns -1 even though the target was reached.
                if (!costMap.ContainsKey(linkedPortalCost.LinkedPortal.field_no))
                {
                    return -1;
                }
                linkedPortalCost = costMap[linkedPortalCost.LinkedPortal.field_no];
            }
            // Portals go in ahead of anything already in the list, while the target goes after it,
            // so the list must be empty on entry for the route to read in order.
            pathList.Add(target);
            return totalCost;
        }
        else
        {
            return -1;
        }
    }
    
    /// <summary>同じフィールド or フィールドにあるポータルに進入可能ならば <see cref="true"/> を返却します</summary>
    public static bool isWalkableDistance(int fieldNo)
    {
        // A field counts as walkable when it is the loaded one or a scene portal leads straight
        // into it. currentField is read without a null check.
        var res = fieldNo == SceneManager.currentField.field_no;
        if (!res)
        {
            foreach (var portal in SceneManager.portalManager.Portal)
            {
                if (portal.toFieldNo != fieldNo) continue;
                res = true;
                break;
            }
        }
        return res;
    }
    
    /// <summary>
    /// 現在のフィールドから <paramref name="shopNo"/> の商店を持つ最も距離(移動効率)のいい NPC を返します。
    /// </summary>
    public static NPCElement GetNearestNPCByShopNo(int shopNo, NPCType npcType, bool currentFieldOnly = false)
    {
        var currentCost = float.MaxValue;
        NPCElement npcElement = null;
        foreach (NPCController npcController in SceneManager.npcManager)
        {
            if ((npcController.NpcElement.npcType != (int)npcType) ||
                !npcController.NpcElement.ContainShopNo(shopNo))
            {
                continue;
            }

            var positionVec = (npcController.transform.position - PlayerController.inst.transform.position);
            var distance    = positionVec.magnitude;
            // With >=, a later scene NPC at an equal straight-line distance replaces the earlier
            // one.
            if (currentCost >= distance)
            {
                currentCost = distance;
                npcElement  = npcController.NpcElement;
            }
        }

        if (npcElement == null)
        {
            // The table search runs only when no matching NPC is in the scene. With
            // currentFieldOnly set, the method returns null instead.
            if(currentFieldOnly) return npcElement;
            
            // A null element table gives an empty search rather than an exception.
            var npcList     = Array.FindAll(GlobalResources.GLOBAL_RESOURCES.npcData.elements ?? new NPCElement[0], npc => npc.ContainShopNo(shopNo) && npc.npcType == (int)npcType);

            foreach (var npc in npcList)
            {
                // Candidates are ranked by portal-route cost, and unreachable ones (-1) are
                // skipped. Any NPC in the current field scores 0, because same-field queries
                // return the start entry.
                var distance = FindPath(SceneManager.currentField.field_no, PlayerController.inst.transform.position, npc.fieldNo, npc.position);
                
                if (distance < 0f) continue;

                // Strict comparison keeps the first table entry among equal costs. If none is
                // reachable, the result stays null.
                if (currentCost > distance)
                {
                    currentCost = distance;
                    npcElement  = npc;
                }
            }
        }

        return npcElement;
    }
}
