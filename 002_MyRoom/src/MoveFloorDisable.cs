/*
 * No-op variant: it always reports no moving floor and a zero delta, and its Update, LateUpdate,
 * OnDestroy and reset hooks do nothing.
 */
using UnityEngine;

public class MoveFloorDisable : MoveFloor
{
	public MoveFloorDisable()
	{
	}

	public override bool onMoveFloor { get { return false; } }
	public override Vector3 moveDelta { get { return Vector3.zero; } }

	public override void Update()
	{
	}
	public override void LateUpdate()
	{
	}
	public override void OnDestroy()
	{
	}
	public override void ResetPosition()
	{
	}
}
