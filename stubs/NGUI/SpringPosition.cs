// Stands in for NGUI's SpringPosition: eases its object's local position towards a target.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	/// Share of the remaining distance covered in deltaTime by a spring of that strength.
	internal static float SpringFactor(float strength, float deltaTime)
	{
		return 1f - Mathf.Exp(-strength * deltaTime);
	}

	void Update()
	{
		Vector3 pos = transform.localPosition;
		pos = Vector3.Lerp(pos, target, SpringFactor(strength, Time.deltaTime));
		if ((pos - target).magnitude < 0.001f)
		{
			pos = target;
			enabled = false;
		}
		transform.localPosition = pos;
	}
}
