// Stands in for uTools (the uGUI tween library): TweenRect, sizing a RectTransform's sizeDelta.
using UnityEngine;

namespace uTools
{
	public class TweenRect : Tween<Vector2>
	{
		public override Vector2 value
		{
			get
			{
				var rect = transform as RectTransform;
				return rect != null ? rect.sizeDelta : Vector2.zero;
			}
			set
			{
				var rect = transform as RectTransform;
				if (rect != null) rect.sizeDelta = value;
			}
		}

		protected override void OnUpdate(float factor, bool isFinished) { value = Vector2.Lerp(from, to, factor); }
	}
}
