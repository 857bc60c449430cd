// Stands in for uTools (the uGUI tween library): TweenRotation, turning the local rotation between
// two sets of Euler angles.
using UnityEngine;

namespace uTools
{
	public class TweenRotation : Tween<Vector3>
	{
		public override Vector3 value
		{
			get { return transform.localEulerAngles; }
			set { transform.localRotation = Quaternion.Euler(value); }
		}

		protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.Lerp(from, to, factor); }

		public static TweenRotation Begin(GameObject go, Vector3 from, Vector3 to, float duration, float delay = 0f)
		{
			var tween = Begin<TweenRotation>(go, duration);
			tween.from = from;
			tween.to = to;
			tween.delay = delay;
			tween.value = from;
			if (duration <= 0f)
			{
				tween.Sample(1f, true);
				tween.enabled = false;
			}
			return tween;
		}
	}
}
