/*
 * Keeps an object riding a moving floor by pinning a child locator to the floor beneath it. Update
 * raycasts down and, on a new floor, moves the locator onto that floor at the object's pose; on
 * later frames it copies the locator's position and yaw change back to the object. LateUpdate then
 * re-bases the locator through ResetPosition, so each frame applies only that frame's floor
 * motion.
 */
using UnityEngine;

public class MoveFloorEnable : MoveFloor
{
	private const float groundNearThreshold = 0.2f;

	protected Transform transform;
	protected RaycastHit moveFloorHit;
	protected Vector3 moveFloorPos;
	protected float moveFloorAngleY;

	private Transform _floorLocator;

	public MoveFloorEnable(Transform transform)
	{
		this.transform = transform;
	}

	protected Transform moveFloorTra { get { return moveFloorHit.transform; } }
	protected Transform floorLocator
	{
		get
		{
			if (_floorLocator == null)
			{
				_floorLocator = new GameObject("floorLocator").transform;
				_floorLocator.SetParent(transform, false);
			}

			return _floorLocator;
		}
	}

	public override bool onMoveFloor { get { return moveFloorTra != null; } }
	public override Vector3 moveDelta
	{
		get
		{
			if (moveFloorTra != null)
				return floorLocator.position - moveFloorPos;
			else
				return Vector3.zero;
		}
	}

	public override void Update()
	{
		Transform parent = moveFloorTra;

		Vector3 pos = transform.position;
		pos.y += groundNearThreshold;

		// The ray starts 0.2 above the object and runs 0.4 down. For an object at y=1 it covers
		// y=1.2 to 0.8.
		if (Physics.Raycast(pos, new Vector3(0.0f, -1.0f, 0.0f), out moveFloorHit, 0.4f, 1 << TorrelixLayerMask.inst.MOVE_FLOOR))
		{
			// This is a first contact or a different floor. Moving the locator here sets a fresh
			// baseline and applies no motion.
			if (floorLocator.parent != moveFloorTra)
			{
				floorLocator.SetParent(moveFloorTra);
				floorLocator.position = moveFloorPos = transform.position;
				floorLocator.rotation = transform.rotation;
			}
			else
			{
				transform.position = floorLocator.position;

				Vector3 angle = transform.eulerAngles;
				angle.y += floorLocator.eulerAngles.y - moveFloorAngleY;
				transform.eulerAngles = angle;
			}
		}
		else if (parent != null)
		{
			// The floor was lost this frame, so the locator goes back under the object and stops
			// following the old floor.
			floorLocator.SetParent(transform);
			floorLocator.localPosition = Vector3.zero;
			floorLocator.localRotation = Quaternion.identity;
		}
	}
	public override void LateUpdate()
	{
		if (moveFloorTra != null)
			ResetPosition();
	}
	public override void OnDestroy()
	{
		if (_floorLocator != null)
			GameObject.Destroy(_floorLocator.gameObject);
	}

	public override void ResetPosition()
	{
		floorLocator.position = transform.position;
		moveFloorPos = floorLocator.position;
		moveFloorAngleY = floorLocator.eulerAngles.y;
	}
}
