/*
 * Marks the area around a NavMeshLink where a jump may start, and decides whether a given
 * start-to-end move counts as a jump over that link. Each FixedUpdate rebuilds two boxes, one near
 * each end of the link. The boxes share one local size and each is placed by its own matrix. While
 * the player stands in either box, the static Current is set to this area. CanJump tests points
 * against the boxes from the latest FixedUpdate, and the gizmo methods draw the same boxes in play
 * mode.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshLink))]
public class NavMeshJumpArea : MonoBehaviour
{
    /// <summary>
    /// Shared by all areas. An area sets itself here when the player is inside one of its boxes and
    /// clears it only if it still holds it, so when areas overlap, the one processed last in a
    /// physics step wins.
    /// </summary>
    public static NavMeshJumpArea Current { get; private set; }

    public enum JumpDirectionType
    {
        Both, // 양쪽 방향 모두 가능
        StartToEnd, // 시작점 -> 종료점 만 가능
        EndToStart, // 종료점 -> 시작점 만 가능
    }
    
    /// <summary>
    /// Further limits the allowed directions. The reverse direction also needs the NavMeshLink
    /// itself to be bidirectional.
    /// </summary>
    public JumpDirectionType jumpDirection;

    NavMeshLink _navMeshLink;

    /// <summary>
    /// World placement of the start-side and end-side boxes. They are built from translation and
    /// the transform's rotation only, so the transform's scale is not applied to the boxes.
    /// </summary>
    Matrix4x4 _startBoundsMatrix;
    Matrix4x4 _endBoundsMatrix;
    
    /// <summary>
    /// Local-space box shared by both matrices. Its center stays at the default origin, so each box
    /// is centered on its matrix's translation.
    /// </summary>
    Bounds _boundsArea;

    void Awake()
    {
        _navMeshLink = GetComponent<NavMeshLink>();
    }

    /// <summary>
    /// Each box is centered at the quarter point between the link's midpoint and one end. Example:
    /// startPoint (0,0,-2), endPoint (0,1,2) and width 1 give half the link vector (0,0.5,2); x
    /// becomes the width, giving (1,0.5,2); adding the margin (2,0,2) gives size (3,0.5,4). With an
    /// unrotated transform at the origin, the start box is centered at (0,0.25,-1).
    /// </summary>
    void UpdateBounds()
    {
        var startPos = base.transform.position + (base.transform.rotation * _navMeshLink.startPoint);
        var endPos = base.transform.position + (base.transform.rotation * _navMeshLink.endPoint);

        var center = (startPos + endPos) * 0.5f;
        var direction = _navMeshLink.endPoint - _navMeshLink.startPoint;
        var size = direction * 0.5f;
        size.x = _navMeshLink.width;

        // 중앙 위치로 오프셋 이동 후 회전
        _boundsArea.size = size + (new Vector3(2, 0, 2));
        
        var startCenter = (center + startPos) * 0.5f;
        _startBoundsMatrix = Matrix4x4.Translate(startCenter) * Matrix4x4.Rotate(base.transform.rotation);
        
        var endCenter = (center + endPos) * 0.5f;
        _endBoundsMatrix = Matrix4x4.Translate(endCenter) * Matrix4x4.Rotate(base.transform.rotation);
    }

    void FixedUpdate()
    {
        UpdateBounds();

        if (PlayerController.inst != null)
        {
            // Inverse matrices bring the player's world position into each box's local space, so
            // the axis-aligned Contains test works on rotated boxes.
            var localMatrix = _startBoundsMatrix.inverse;
            var localMatrixEnd = _endBoundsMatrix.inverse;

            var playerPosition = PlayerController.inst.transform.position;
            var positionStart = localMatrix.MultiplyPoint3x4(playerPosition);
            var positionEnd = localMatrixEnd.MultiplyPoint3x4(playerPosition);
            
            if (_boundsArea.Contains(positionStart) || _boundsArea.Contains(positionEnd))
            {
                if (Current != this)
                {
                    Current = this;
                }
            }
            else
            {
                if (Current == this)
                {
                    Current = null;
                }
            }
        }   
    }

    /// <summary>
    /// Forward case: start must lie in the start box, the move must run the same way along local z
    /// as the link, and either the height changes by at least 0.5 or end lies in the end box. The
    /// reverse case mirrors this with the boxes swapped and is only tried on a bidirectional link.
    /// Uses the boxes from the most recent FixedUpdate.
    /// </summary>
    public bool CanJump(Vector3 start, Vector3 end)
    {
        var localMatrix = _startBoundsMatrix.inverse;
        var pointStart = localMatrix.MultiplyPoint3x4(start);
        var localMatrixEnd = _endBoundsMatrix.inverse;
        var pointEndReverse = localMatrixEnd.MultiplyPoint3x4(end);
        var localPosition = transform.InverseTransformPoint(start);
        var localPositionEnd = transform.InverseTransformPoint(end);

        if ((jumpDirection == JumpDirectionType.Both || jumpDirection == JumpDirectionType.StartToEnd)
            && _boundsArea.Contains(pointStart))
        {
            // Mathf.Sign returns 1 for zero, so a move with no local z change counts as positive.
            // Example: a link from z -2 to 2 gives endSign 1, and a move from local z -1 to 1
            // gives statSign 1, so the direction test passes.
            var statSign = Mathf.Sign(localPositionEnd.z - localPosition.z);
            var endSign = Mathf.Sign(_navMeshLink.endPoint.z - _navMeshLink.startPoint.z);

            if (statSign == endSign
                && (Mathf.Abs(end.y - start.y) >= 0.5f || _boundsArea.Contains(pointEndReverse)))
            {
                return true;
            }
        }

        // A one-way link stops here even when jumpDirection allows EndToStart.
        if (!_navMeshLink.bidirectional)
        {
            return false;
        }

        if (jumpDirection == JumpDirectionType.Both || jumpDirection == JumpDirectionType.EndToStart)
        {
            // pointEnd is end expressed in start-box space; the reverse case uses it to accept a
            // level jump that lands in the start box.
            var pointEnd = localMatrix.MultiplyPoint3x4(end);
            var pointStartReverse = localMatrixEnd.MultiplyPoint3x4(start);

            if (_boundsArea.Contains(pointStartReverse))
            {
                var statSign = Mathf.Sign(localPosition.z - localPositionEnd.z);
                var endSign = Mathf.Sign(_navMeshLink.startPoint.z - _navMeshLink.endPoint.z);

                if (statSign == endSign
                    && (Mathf.Abs(start.y - end.y) >= 0.5f || _boundsArea.Contains(pointEnd)))
                {
                    return true;
                }
            }
        }

        return false;
    }
    
    /// <summary>
    /// Only on the area that is Current, fills whichever of its boxes holds the player, then
    /// restores the previous Gizmos.matrix.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (Application.isPlaying)
        {
            if (PlayerController.inst != null && Current == this)
            {
                var playerPosition = PlayerController.inst.transform.position;
                
                var matrix = Gizmos.matrix;

                {
                    var localMatrix = _startBoundsMatrix.inverse;
                    var position = localMatrix.MultiplyPoint3x4(playerPosition);

                    if (_boundsArea.Contains(position))
                    {
                        Gizmos.matrix = _startBoundsMatrix;
                        Gizmos.DrawCube(_boundsArea.center, _boundsArea.size);
                    }                    
                }

                // The end box is drawn only for bidirectional links, while FixedUpdate counts it
                // for Current either way.
                if (_navMeshLink.bidirectional)
                {
                    var localMatrix = _endBoundsMatrix.inverse;
                    var position = localMatrix.MultiplyPoint3x4(playerPosition);

                    if (_boundsArea.Contains(position))
                    {
                        Gizmos.matrix = _endBoundsMatrix;
                        Gizmos.DrawCube(_boundsArea.center, _boundsArea.size);
                    }                    
                }
                

                Gizmos.matrix = matrix;
            }
        }
    }

    /// <summary>
    /// Outlines both boxes while selected. This is limited to play mode because the matrices are
    /// filled in only by FixedUpdate.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        if (Application.isPlaying)
        {
            var matrix = Gizmos.matrix;

            Gizmos.matrix = _startBoundsMatrix;
            Gizmos.DrawWireCube(_boundsArea.center, _boundsArea.size);

            if (_navMeshLink.bidirectional)
            {
                // 반대방향도 존재할 경우
                Gizmos.matrix = _endBoundsMatrix;
                Gizmos.DrawWireCube(_boundsArea.center, _boundsArea.size);
            }

            Gizmos.matrix = matrix;
        }
    }
}
