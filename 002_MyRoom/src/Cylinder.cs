using UnityEngine;

/// <summary>
/// An upright cylinder that takes hits on a field character: its centre, radius, height and the
/// body part (slot) it stands for.
/// </summary>
public struct Cylinder
{
	public Vector3 Center;
	public float Radius;
	public float Height;
	public int PartsID;

	public Cylinder(Vector3 center, float radius, float height, int partsId)
	{
		Center = center;
		Radius = radius;
		Height = height;
		PartsID = partsId;
	}

	/// <summary>Half the height: from the centre to the top or the bottom.</summary>
	public float HalfHeight
	{
		get { return Height * 0.5f; }
	}

	/// <summary>
	/// Whether another upright cylinder centred at pos touches this one: their circles overlap on
	/// the ground plane and their heights overlap about the centres.
	/// </summary>
	public bool isHit(Vector3 pos, float radius, float height)
	{
		if (Mathf.Abs(pos.y - Center.y) > (Height + height) * 0.5f)
		{
			return false;
		}
		float dx = pos.x - Center.x;
		float dz = pos.z - Center.z;
		float reach = Radius + radius;
		return dx * dx + dz * dz <= reach * reach;
	}
}
