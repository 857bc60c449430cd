/*
 * Abstract contract that reports whether an object stands on a moving floor and how far that floor
 * moved.
 */
using UnityEngine;

public abstract class MoveFloor
{
	public abstract bool onMoveFloor { get; }
	public abstract Vector3 moveDelta { get; }

	public abstract void Update();
	public abstract void LateUpdate();
	public abstract void OnDestroy();

	public abstract void ResetPosition();
}
