/*
 * Steers the auto-guide owner toward a target field and position by producing, each frame, a
 * simulated input direction and an optional jump or step skill. A cross-field route from
 * GuidelineUtils.FindPath is held as a list of legs; the first leg is the goal in the current
 * field. OnUpdate does the following steps: it pauses while play is invalid, and it rebuilds the
 * route after SetTargetPosition or every 5 seconds. It also drops a leg once the next field is
 * reached, disables the target portal's NavMeshObstacle, and pushes through the portal point.
 * Otherwise it steers along NavMesh corners, which it recomputes every 0.5 seconds. The node
 * finishes near the final target, and OnFinally re-enables the disabled obstacle.
 */
using System.Collections.Generic;
using Torrelix.AutoGuide.ActionNode;
using UnityEngine;
using UnityEngine.AI;

namespace Torrelix.AutoGuide.ActionNode
{
  public class MoveBaseActionNode : Torrelix.AutoGuide.ActionNode.IActionNode, Torrelix.AutoGuide.ActionNode.IMoveableAction, Torrelix.AutoGuide.ActionNode.ISkillUsableAction, Torrelix.AutoGuide.ActionNode.IThreadedAction
  {
    /// <summary>
    /// Route legs in travel order. While more than one leg remains, entry 0 holds the portal point
    /// and portal id in the current field. The last entry holds the final field and position.
    /// </summary>
    private List<GuidelineUtils.TargetFieldPosition> moveFieldPath = new List<GuidelineUtils.TargetFieldPosition>();

    /// <summary>
    /// Set to null when the route is rebuilt or the next field is reached, and re-enabled in
    /// OnFinally.
    /// </summary>
    private UnityEngine.AI.NavMeshObstacle targetPortalObstacle;

    protected int currentTargetFieldNo;

    protected UnityEngine.Vector3? currentTargetPosition;

    private bool requiredRefreshFieldPath;

    /// <summary>
    /// Starts at 0, so the first unpaused update always runs RefreshPath.
    /// </summary>
    private float refreshFieldPathTime;

    private UnityEngine.AI.NavMeshPath currentNavPath = new UnityEngine.AI.NavMeshPath();

    /// <summary>
    /// GetCornersNonAlloc fills at most this array's length, so only the first 4 corners of a mesh
    /// path are used. Slot 0 is overwritten with the player position every frame.
    /// </summary>
    private UnityEngine.Vector3[] currentPaths = new UnityEngine.Vector3[4];

    private int currentPathCount;

    // The corner steered at; kept until the next path search, so a corner already reached is not
    // steered back to.
    private int currentPathIndex = 1;

    /// <summary>
    /// Seconds left with zero input. It is held at 1 while play is invalid, so steering stays idle
    /// for about one second after play resumes.
    /// </summary>
    private float inputDelay;

    /// <summary>
    /// Seconds until the next NavMesh.CalculatePath. In between, the cached corners are reused.
    /// </summary>
    private float refindPathDelay;

    private bool isPassThrough;

    private UnityEngine.Vector3 passThroughVector;

    /// <summary>
    /// Frames spent pushing through the portal since the portal point was reached.
    /// </summary>
    private int passThroughCount;

    /// <summary>
    /// Read by SimulateInputSkill to offer the jump skill.
    /// </summary>
    private bool isRequiredJump;

    public virtual bool IsFinish {
      get;
      protected set;
    }

    /// <summary>
    /// Applies only to the final leg. Portal legs use a fixed 0.5 units.
    /// </summary>
    public float StopDistance = 1.0f;

    [field: UnityEngine.SerializeField]
    public Torrelix.AutoGuide.ActionNode.IActionNode NextNode {
      get;
      set;
    }

    [field: UnityEngine.SerializeField]
    public bool IsThreaded {
      get;
      set;
    }

    [field: UnityEngine.SerializeField]
    public Torrelix.AutoGuide.ActionNode.IActionNode ThreadedNode {
      get;
      set;
    }

    public UnityEngine.Vector3 SimulateInputDirection { get; private set; }

    /// <summary>
    /// A required, ready jump takes precedence. Otherwise the default step skill is returned once
    /// moveCancelTime reaches 1, and otherwise the getter returns null.
    /// </summary>
    public SkillInstance SimulateInputSkill {
      get {
        var currentPlayer = AutoGuideStatus.Current.Owner;

        if (isRequiredJump) {
          var jumpSkill = currentPlayer.DefaultJumpSkill;
          if (jumpSkill != null && jumpSkill.IsReadyInput) {
            return jumpSkill;
          }
        }

        if (currentPlayer.moveCancelTime >= 1f) {
          var defaultStep = currentPlayer.DefaultStepSkill;
          if (defaultStep != null && defaultStep.IsReadyInput) {
            return defaultStep;
          }
        }

        return null;
      }
    }

    public FieldPlayerController SimulateInputSkillTarget {
      get {
        return null;
      }
    }

    public void SetTargetPosition(UnityEngine.Vector3 position)
    {
      // Targets the field the player is in now.
      this.SetTargetPosition(SceneManager.currentField.field_no, /* position = */ position);
    }

    public void SetTargetPosition(int fieldNo, UnityEngine.Vector3? position = default)
    {
      // A repeated identical target returns early, so calling this every frame does not keep
      // forcing re-searches. Comparing the lifted Vector3? values is equal when both are null, and
      // Vector3 equality is approximate.
      if (currentTargetFieldNo == fieldNo && this.currentTargetPosition == position)
      {
        // do nothing
        return;
      }

      currentTargetFieldNo = fieldNo;
      currentTargetPosition = position;

      requiredRefreshFieldPath = true;
      refindPathDelay = 0f;
    }

    /// <summary>
    /// If the route already ends in the target field, only the last leg's position changes, and the
    /// remaining legs and portal choice are kept. For example, a target moving inside field B keeps
    /// the route A→B. A target in a new field needs a full search.
    /// </summary>
    private void RefreshPath()
    {
      if (moveFieldPath.Count <= 0)
      {
        // 기존 path가 없을 때
        FindFieldPath(
          fieldNo: currentTargetFieldNo,
          position: currentTargetPosition
        );
      }
      else
      {
        if (moveFieldPath[moveFieldPath.Count - 1].TargetFieldNo == currentTargetFieldNo)
        {
          // 기존 path의 마지막 위치만 업데이트
          moveFieldPath[moveFieldPath.Count - 1].TargetPosition = currentTargetPosition;
        }
        else
        {
          // 기존 path에 field가 새로 추가됨
          FindFieldPath(
            fieldNo: currentTargetFieldNo,
            position: currentTargetPosition
          );
        }
      }

      requiredRefreshFieldPath = false;
    }

    /// <summary>
    /// In the current field, the route is a single leg. Otherwise GuidelineUtils.FindPath fills the
    /// list, and a negative result stops the guide. The stop is forced through
    /// AutoGuidePlayerController when that is the controller.
    /// </summary>
    private void FindFieldPath(int fieldNo, UnityEngine.Vector3? position)
    {
      // path 탐색 시작

      var destination = new GuidelineUtils.TargetFieldPosition
      {
        TargetFieldNo = fieldNo,
        TargetPosition = position
      };

      moveFieldPath.Clear();
      targetPortalObstacle = null;

      if (SceneManager.currentField.field_no == fieldNo)
      {
        moveFieldPath.Add(destination);
        return;
      }

      moveFieldPath.Clear();
      if (GuidelineUtils.FindPath(
        fromFieldNo: SceneManager.currentField.field_no,
        fromPosition: AutoGuideStatus.Current.Owner.transform.position,
        toFieldNo: fieldNo,
        toPosition: position,
        pathList: ref moveFieldPath) < 0
      )
      {
        var guideController = AutoGuideStatus.Current.Controller as AutoGuidePlayerController;
        if (guideController != null)
        {
          guideController.StopNodeForced();
        }
        else
        {
          AutoGuideStatus.Current.StopNode();
        }
      }
    }

    /// <summary>
    /// Resets only per-run steering state. The route and target are kept, so a target set before
    /// the start survives.
    /// </summary>
    public virtual void OnStart()
    {
      this.inputDelay = 0f;
      this.isRequiredJump = false;
      this.SimulateInputDirection = UnityEngine.Vector3.zero;
      this.isPassThrough = false;
      this.passThroughCount = 0;
      this.IsFinish = false;
    }

    /// <summary>
    /// Clearing the route makes a later update return at the empty-route check until the target is
    /// refreshed.
    /// </summary>
    private void SetFinish()
    {
      this.moveFieldPath.Clear();
      this.isRequiredJump = false;
      this.SimulateInputDirection = UnityEngine.Vector3.zero;
      this.IsFinish = true;
    }

    public virtual void OnUpdate()
    {
      if (SceneManager.currentField == null || SceneManager.invalidGamePlay)
      {
        // 대화 등 플레이 불가능 상태
        this.inputDelay = 1f;
      }

      if (this.inputDelay > 0f)
      {
        this.inputDelay -= UnityEngine.Time.deltaTime;
        this.isRequiredJump = false;
        this.SimulateInputDirection = UnityEngine.Vector3.zero;
        return;
      }

      // Refresh happens at the latest every 5 seconds, or immediately after a target change.
      this.refreshFieldPathTime -= UnityEngine.Time.deltaTime;
      if (requiredRefreshFieldPath || refreshFieldPathTime < 0f)
      {
        RefreshPath();
        refreshFieldPathTime = 5f;
      }

      if (moveFieldPath.Count == 0)
      {
        // path가 없으면 곧 다시 탐색
        if (refreshFieldPathTime > 0.5f)
        {
          refreshFieldPathTime = 0.5f;
        }
        return;
      }

      var player = AutoGuideStatus.Current.Owner;
      if (!player)
      {
        return;
      }
      var currentPos = player.transform.position;

      // For example, with the route [A portal, B final], arriving in B drops the A leg. Appearing
      // in some other field C rebuilds the route toward the last leg.
      if (SceneManager.currentField.field_no != moveFieldPath[0].TargetFieldNo)
      {
        if (moveFieldPath.Count > 1 && SceneManager.currentField.field_no == moveFieldPath[1].TargetFieldNo)
        {
          // 포탈을 넘어 다음 field에 도착함
          targetPortalObstacle = null;
          moveFieldPath.RemoveAt(0);
        }
        else
        {
          // 경로를 벗어났으면 재탐색
          var finalDest = moveFieldPath[moveFieldPath.Count - 1];
          this.FindFieldPath(finalDest.TargetFieldNo, finalDest.TargetPosition);
        }
        return;
      }

      // A leg without a position means that entering the field is the goal.
      if (!moveFieldPath[0].TargetPosition.HasValue)
      {
        this.SetFinish();
        return;
      }

      // current scene에 targetPortal이 있으면 막지 않도록 비활성화
      if (this.targetPortalObstacle == null && moveFieldPath.Count > 1)
      {
        // The frame that looks up the portal obstacle disables it and returns without steering.
        // Steering starts on the next frame, once the mesh path can cross the portal.
        foreach (var portal in SceneManager.portalManager.Portal)
        {
          if (portal.portal_id == moveFieldPath[0].TargetPortalId)
          {
            this.targetPortalObstacle = portal.navMeshObstacle;
            break;
          }
        }
        targetPortalObstacle.enabled = false;
        return;
      }

      Vector3 destinationPos = moveFieldPath[0].TargetPosition.Value;
      var dist = UnityEngine.Vector3.Distance(currentPos, destinationPos);

      // Keeps pushing along the stored direction while within 3 units of the portal point, and for
      // at least two frames. Once farther than 3 units after two frames, normal steering resumes.
      if (isPassThrough)
      {
        if (dist <= 3f || passThroughCount < 2)
        {
          isRequiredJump = false;
          SimulateInputDirection = passThroughVector;
          passThroughCount++;
          return;
        }

        isPassThrough = false;
        passThroughCount = 0;
      }

      if (moveFieldPath.Count > 1)
      {
        // Reaching within 0.5 units of a portal point fixes a flat direction through it. That
        // direction keeps moving the player after the target point itself is passed.
        if (dist <= 0.5f)
        {
          // 포탈 지점에 도달하면 포탈을 통과하는 방향으로 계속 이동
          isPassThrough = true;
          passThroughCount = 0;

          var passThroughDirection = destinationPos - currentPos;
          passThroughDirection.y = 0f;
          passThroughVector = passThroughDirection.normalized;

          isRequiredJump = false;
          SimulateInputDirection = passThroughVector;
          return;
        }
      }
      else if (dist <= StopDistance)
      {
        // 최종 도착 지점에 도달
        refindPathDelay = 0f;
        isRequiredJump = false;
        this.SetFinish();
        return;
      }

      if (refindPathDelay <= 0f)
      {
        refindPathDelay = 0.5f;

        bool isSuccess = false;
        // ~0 allows every NavMesh area.
        if (!(isSuccess = NavMesh.CalculatePath(currentPos, destinationPos, /* AREA_WALKABLE */ ~0, currentNavPath)))
        {
          // NOTE: 지정한 좌표 근처에 이동할 수 없는 구간이 있어 실패 시 sampling 해서 이동
          NavMeshHit currentNavmeshHit;
          NavMeshHit destinationNavmeshHit;
          // Both ends are snapped to the mesh within 3 units before a second attempt.
          bool isCurrentSuccess = NavMesh.SamplePosition(currentPos, out currentNavmeshHit, 3f, /* AREA_WALKABLE */ ~0);
          bool isDestSuccess = NavMesh.SamplePosition(destinationPos, out destinationNavmeshHit, 3f, /* AREA_WALKABLE */ ~0);
          if (isCurrentSuccess && isDestSuccess)
          {
            isSuccess = NavMesh.CalculatePath(currentNavmeshHit.position, destinationNavmeshHit.position, /* AREA_WALKABLE */ ~0, currentNavPath);
          }
        }

        // 경로를 찾지 못하면 guide 중단
        if (!isSuccess)
        {
          var guideController = AutoGuideStatus.Current.Controller as AutoGuidePlayerController;
          if (guideController != null)
          {
            guideController.StopNodeForced();
          }
          else
          {
            AutoGuideStatus.Current.StopNode();
          }
          return;
        }

        currentPathCount = currentNavPath.GetCornersNonAlloc(currentPaths);
        // Index 1 is used because corner 0 is the path's start.
        currentPathIndex = 1;
      }
      else
      {
        refindPathDelay -= UnityEngine.Time.deltaTime;
      }

      // With two or fewer corners, the target itself is used as the far point.
      if (currentPathCount <= 2)
      {
        // For example, a one-segment path becomes [player, target], so the loop below aims
        // straight at the target.
        currentPaths[0] = currentPos;
        currentPaths[1] = destinationPos;
        currentPathCount = 2;
      }
      else
      {
        currentPaths[0] = currentPos;
        // The corners of the mesh path are kept, so the steering follows intermediate corners
        // rather than aiming straight at the path's end.
      }

      // The first corner at least 1 unit away on x, z, from the one steered at last, is used as
      // the steering point.
      Vector3 destinationVector = UnityEngine.Vector3.zero;
      Vector3 mergedVector = UnityEngine.Vector3.zero;
      // The search starts from the last chosen corner, so progress along the path never steps
      // back. If no corner is at least 1 unit away, the last corner is used with its short offset.
      for (int i = currentPathIndex; i < currentPathCount; i++)
      {
        currentPathIndex = i;
        destinationVector = currentPaths[i];
        mergedVector = destinationVector - currentPos;
        mergedVector.y = 0f;

        // x, z가 매우 근접하면 이동할 필요 없음
        if (mergedVector.magnitude >= 1f)
          break;
      }

      // The jump is requested toward the corner actually being steered at, not toward the final
      // target.
      if (NavMeshJumpArea.Current != null && NavMeshJumpArea.Current.CanJump(currentPos, destinationVector))
      {
        isRequiredJump = true;
      }
      else
      {
        isRequiredJump = false;
      }

      // Clamps the input to unit length but keeps shorter offsets. An offset of (3,0,4) becomes
      // (0.6,0,0.8), while (0.3,0,0.4) stays as a weaker input near the corner.
      if (mergedVector.magnitude > 1f)
      {
        SimulateInputDirection = mergedVector.normalized;
      }
      else
      {
        SimulateInputDirection = mergedVector;
      }
    }

    public virtual void OnFinish()
    {
    }

    public virtual void OnFinally()
    {
      // Restores the portal obstacle that was disabled for path search, so it blocks again after
      // the node ends.
      if (targetPortalObstacle != null)
      {
        targetPortalObstacle.enabled = true;
        targetPortalObstacle = null;
      }
    }
  }
}
