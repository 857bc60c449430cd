using UnityEngine;

/// <summary>
/// Turns offsets between cartesian (x, y, z) and polar form (radius, angle round y, angle up from
/// the horizontal, both in radians).
/// </summary>
public static class AttackTest
{
	public static Vector3 polarCoord2cartesianCoord(float radius, float theta, float phi)
	{
		float horizontal = radius * Mathf.Cos(phi);
		return new Vector3(horizontal * Mathf.Sin(theta), radius * Mathf.Sin(phi), horizontal * Mathf.Cos(theta));
	}

	public static Vector3 cartesianCoord2polarCoord(float x, float y, float z)
	{
		float radius = Mathf.Sqrt(x * x + y * y + z * z);
		float theta = Mathf.Atan2(x, z);
		float phi = radius > 0f ? Mathf.Asin(y / radius) : 0f;
		return new Vector3(radius, theta, phi);
	}
}
