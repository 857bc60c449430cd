using UnityEngine;

/// <summary>
/// フィールドの入力の向きと、攻撃判定の当たりの計算.
/// </summary>
public partial class CommonUtilBase
{
	/// <summary>
	/// スティックの入力(左右 inputH, 前後 inputV)をカメラから見た地面の上の向きにする. 入力が無ければ zero.
	/// カメラが無い時はワールドの向きのまま.
	/// </summary>
	public static Vector3 GetInputDirection(float inputH, float inputV)
	{
		Vector3 input = new Vector3(inputH, 0f, inputV);
		if (input.sqrMagnitude <= 0f)
		{
			return Vector3.zero;
		}
		if (input.sqrMagnitude > 1f)
		{
			input.Normalize();
		}
		Camera camera = Camera.main;
		if (camera == null)
		{
			return input;
		}
		Vector3 forward = camera.transform.forward;
		forward.y = 0f;
		forward.Normalize();
		Vector3 right = new Vector3(forward.z, 0f, -forward.x);
		return right * input.x + forward * input.z;
	}

	/// <summary>まだ破棄されていないオブジェクトか.</summary>
	public static bool IsInstanceAvailable(Object obj)
	{
		return obj != null;
	}

	/// <summary>pos を上下 range の中の地面の高さにした位置. 地面が無ければ pos のまま.</summary>
	public static Vector3 GetFieldPositionAdjustGround(Vector3 pos, float range)
	{
		AdjustHeight(ref pos, range);
		return pos;
	}

	/// <summary>
	/// 球と球. sqrDistance は二つの中心の距離の二乗(呼び出し元で計算済み). 半径の和以内なら当たり.
	/// </summary>
	public static bool HitTestSphereSphere(ref Vector3 center0, ref float radius0, ref Vector3 center1, ref float radius1, ref float sqrDistance)
	{
		float reach = radius0 + radius1;
		return sqrDistance <= reach * reach;
	}

	/// <summary>球と、p0 から p1 までの線分を軸にした半径 capsuleRadius のカプセル.</summary>
	public static bool HitTestCapsuleSphere(ref Vector3 center, ref float radius, ref Vector3 p0, ref Vector3 p1, ref float capsuleRadius)
	{
		Vector3 axis = p1 - p0;
		float t = 0f;
		float length = axis.sqrMagnitude;
		if (length > 0f)
		{
			t = Mathf.Clamp01(Vector3.Dot(center - p0, axis) / length);
		}
		Vector3 nearest = p0 + axis * t;
		float reach = radius + capsuleRadius;
		return (center - nearest).sqrMagnitude <= reach * reach;
	}

	/// <summary>
	/// 球と扇(円錐). apex から direction の向きに長さ length、開き全体が angle(ラジアン)の扇に球が掛かれば当たり.
	/// 当たった時 hitPos は扇の中の球に一番近い点.
	/// </summary>
	public static bool HitTestConeSphere(ref Vector3 center, ref float radius, ref Vector3 apex, ref Vector3 direction, ref float angle, ref float length, ref Vector3 hitPos)
	{
		Vector3 toCenter = center - apex;
		float distance = toCenter.magnitude;
		if (distance > length + radius)
		{
			return false;
		}
		if (distance <= radius)
		{
			hitPos = apex;
			return true;
		}
		// The sphere reaches into the cone when its direction is within half the opening plus the
		// angle the sphere itself covers from the apex.
		float halfAngle = angle * 0.5f;
		float sphereAngle = Mathf.Asin(Mathf.Clamp01(radius / distance));
		float between = Vector3.Angle(direction, toCenter) * Mathf.Deg2Rad;
		if (between > halfAngle + sphereAngle)
		{
			return false;
		}
		hitPos = apex + toCenter.normalized * Mathf.Min(distance, length);
		return true;
	}
}
