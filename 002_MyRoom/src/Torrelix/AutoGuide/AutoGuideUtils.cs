/*
 * Static helpers for the auto-guide that add carving NavMeshObstacles to players and portals, and
 * that advance or dispose linked chains of action nodes. The list of mesh names to ignore is read
 * from global const data on the first lookup and then kept in static fields. UpdateNode moves a
 * chain forward. It may first switch to a threaded node, then finishes and disposes completed
 * nodes, starting each successor, until it reaches a node that is still running.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;
using System;
using Torrelix.AutoGuide.ActionNode;

namespace Torrelix.AutoGuide
{
    public static class AutoGuideUtils
    {
        /// <summary>
        /// This flag is set after LoadConsts runs even when the const entry is missing, so the
        /// lookup is not repeated on every call.
        /// </summary>
        static bool IsLoadedConst = false;
        /// <summary>
        /// This stays null when the const entry is absent, and IsIgnoreNavMesh then reports every
        /// mesh name as not ignored.
        /// </summary>
        static string[] CONST_IGNORE_NAVMESH_MONSTER_MESH_NAME;

        static void LoadConsts()
        {
            var constData = GlobalResources.GLOBAL_RESOURCES.constData;

            var element = constData.Find("ignore_auto_nav_monster_mesh_name");
            if(element != null)
            {
                // Only the first value of the entry is used, split on commas, so "a,b" becomes
                // {"a","b"}. Names are compared exactly afterwards, so any spaces stay part of a
                // name.
                CONST_IGNORE_NAVMESH_MONSTER_MESH_NAME = element.value[0].Split(',');
            }

            IsLoadedConst = true;
        }

        static bool IsIgnoreNavMesh(string meshName)
        {
            if (IsLoadedConst == false)
            {
                LoadConsts();
            }

            if (CONST_IGNORE_NAVMESH_MONSTER_MESH_NAME != null)
            {
                for(int i = 0; i < CONST_IGNORE_NAVMESH_MONSTER_MESH_NAME.Length; ++i)
                {
                    if(CONST_IGNORE_NAVMESH_MONSTER_MESH_NAME[i] == meshName)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns null for ignored meshes. Otherwise it reuses an existing obstacle or adds one,
        /// and only a newly added obstacle is sized from the hit bounds. The carving settings are
        /// applied again on every call.
        /// </summary>
        public static NavMeshObstacle SetPlayerObstacle(FieldPlayerController fieldPlayerController)
        {
            if( IsIgnoreNavMesh(fieldPlayerController.monster.msh_name) )
            {
                return null;
            }

            var gameObject = fieldPlayerController.gameObject;
            var navMeshCarver = gameObject.GetComponent<NavMeshObstacle>();

            if (navMeshCarver == null)
            {
                navMeshCarver = gameObject.AddComponent<NavMeshObstacle>();
                var hitBounds = fieldPlayerController.CalculateHitBounds();
            
                navMeshCarver.shape = NavMeshObstacleShape.Box;
                navMeshCarver.center = hitBounds.center;
                // The box gets a 20% margin: hit bounds of 1×2×1 give a 1.2×2.4×1.2 box.
                navMeshCarver.size = hitBounds.size * 1.2f;
            }

            navMeshCarver.carving = true;
            // The carve is recut only after the obstacle has moved more than 0.5 units.
            navMeshCarver.carvingMoveThreshold = 0.5f;

            return navMeshCarver;
        }

        /// <summary>
        /// Unlike the player version, the shape, centre and radius are overwritten on every call,
        /// with the radius taken from collidedDist.
        /// </summary>
        public static NavMeshObstacle SetPortalObstacle(PortalController portalController)
        {
            var gameObject = portalController.gameObject;
            var navMeshObs = gameObject.GetComponent<NavMeshObstacle>();

            if (navMeshObs == null)
            {
                navMeshObs = gameObject.AddComponent<NavMeshObstacle>();
            }

            navMeshObs.shape = NavMeshObstacleShape.Capsule;
            navMeshObs.center = UnityEngine.Vector3.zero;
            navMeshObs.radius = portalController.collidedDist;
            navMeshObs.carving = true;

            return navMeshObs;
        }

        /// <summary>
        /// Calls OnFinally on the node. When recursive, it follows TrueNode for condition nodes or
        /// NextNode otherwise, stopping at null or at a node already visited, so cyclic chains
        /// still end.
        /// </summary>
        public static void DestroyNode(IActionNode node, bool recursively = true)
        {
            List<Torrelix.AutoGuide.ActionNode.IActionNode> visitedNodes = null;

            IActionNode temp = node;

            while (true)
            {
                temp.OnFinally();

                if (recursively == false)
                {
                    break;
                }

                // The list is allocated only on the recursive path, so a non-recursive call
                // allocates nothing.
                if(visitedNodes == null)
                {
                    visitedNodes = new List<IActionNode>();
                }

                visitedNodes.Add(temp);
                if (temp is ConditionBaseActionNode)
                {
                    temp = ((ConditionBaseActionNode)temp).TrueNode;
                }
                else
                {
                    temp = temp.NextNode;
                }

                if (temp == null || visitedNodes.Contains(temp))
                {
                    break;
                }
            }
        }

        public static void StartNode(ref IActionNode currentActionNode)
        {
            currentActionNode.OnStart();
        }

        /// <summary>
        /// Works on the caller's variable by reference, leaving it at the first unfinished node or
        /// at null once the chain ends.
        /// </summary>
        public static void UpdateNode(ref IActionNode currentActionNode)
        {
            var threadedAction = currentActionNode as IThreadedAction;

            // A threaded node that is still running hands control to its ThreadedNode, which
            // replaces the current node and is started.
            if (threadedAction != null && threadedAction.IsThreaded && currentActionNode.IsFinish == false)
            {
                currentActionNode = threadedAction.ThreadedNode;
                if (currentActionNode != null)
                {
                    StartNode(ref currentActionNode);
                }
            }

            // At most 100 nodes are passed per call, so a run of nodes that finish instantly, or a
            // cycle, cannot hang a frame. The rest continue on the next call.
            for(int i = 0; i < 100; ++i)
            {
                if (currentActionNode != null)
                {
                    if (currentActionNode.IsFinish)
                    {
                        currentActionNode.OnFinish();

                        // Only this node is finalized. NextNode is read afterwards, so OnFinally
                        // must leave it in place.
                        DestroyNode(currentActionNode, false);

                        currentActionNode = currentActionNode.NextNode;
                        if (currentActionNode != null)
                        {
                            StartNode(ref currentActionNode);
                        }
                    }
                    else
                    {
                        currentActionNode.OnUpdate();
                        break;
                    }
                }
                else
                {
                    break;
                }
            }
        }
    }
}
