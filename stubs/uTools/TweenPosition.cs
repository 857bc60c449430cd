// Stands in for uTools (the uGUI tween library): TweenPosition, moving a RectTransform's anchored
// position, or a plain Transform's local position.
using UnityEngine;

namespace uTools
{
	public class TweenPosition : Tween<Vector3>
	{
		public override Vector3 value
		{
			get
			{
				var rect = transform as RectTransform;
				return rect != null ? rect.anchoredPosition3D : transform.localPosition;
			}
			set
			{
				var rect = transform as RectTransform;
				if (rect != null) rect.anchoredPosition3D = value;
				else transform.localPosition = value;
			}
		}

		protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.Lerp(from, to, factor); }
	}
}
