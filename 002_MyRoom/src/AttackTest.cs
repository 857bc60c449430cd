using UnityEngine;

/// <summary>
/// Hit-test helper: polar/cartesian conversion used by skills and camera placement, and the
/// debug drawing of hit areas (the "TestScript" object of a test scene).
/// </summary>
public class AttackTest : MonoBehaviour
{
	/// <summary>Sphere drawn on each hit area of a monster.</summary>
	public GameObject prefabBlueSphere;

	/// <summary>
	/// (r, theta, phi) to (x, y, z): theta turns about the Y axis from +Z towards +X, phi raises
	/// from the ground plane; both in radians.
	/// </summary>
	public static Vector3 polarCoord2cartesianCoord(float r, float theta, float phi)
	{
		float ground = r * Mathf.Cos(phi);
		return new Vector3(ground * Mathf.Sin(theta), r * Mathf.Sin(phi), ground * Mathf.Cos(theta));
	}

	/// <summary>
	/// (x, y, z) to (r, theta, phi), the inverse of polarCoord2cartesianCoord; the zero vector gives zero angles.
	/// </summary>
	public static Vector3 cartesianCoord2polarCoord(float x, float y, float z)
	{
		float r = Mathf.Sqrt(x * x + y * y + z * z);
		if (r <= 0f)
		{
			return Vector3.zero;
		}
		return new Vector3(r, Mathf.Atan2(x, z), Mathf.Asin(Mathf.Clamp(y / r, -1f, 1f)));
	}

	/// <summary>
	/// A sphere the size of the hit area (its radius scaled by the owner's collision rate).
	/// </summary>
	public GameObject createHitAreaDrawer(AttackCollisionElement atkCol, float adjustColShape)
	{
		GameObject drawer = prefabBlueSphere != null ? Instantiate(prefabBlueSphere) : new GameObject();
		drawer.name = "HitArea";
		float diameter = atkCol.shape_radius * adjustColShape * 2f;
		drawer.transform.localScale = new Vector3(diameter, diameter, diameter);
		return drawer;
	}
}
