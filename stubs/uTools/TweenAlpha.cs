// Stands in for uTools (the uGUI tween library): TweenAlpha, fading a CanvasGroup, or else the
// Graphic (Image, Text, RawImage…) on the same object.
using UnityEngine;
using UnityEngine.UI;

namespace uTools
{
	public class TweenAlpha : Tween<float>
	{
		public override float value
		{
			get
			{
				var group = GetComponent<CanvasGroup>();
				if (group != null) return group.alpha;
				var graphic = GetComponent<Graphic>();
				return graphic != null ? graphic.color.a : 1f;
			}
			set
			{
				var group = GetComponent<CanvasGroup>();
				if (group != null) { group.alpha = value; return; }
				var graphic = GetComponent<Graphic>();
				if (graphic != null)
				{
					Color c = graphic.color;
					c.a = value;
					graphic.color = c;
				}
			}
		}

		protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

		public static TweenAlpha Begin(GameObject go, float from, float to, float duration, float delay = 0f)
		{
			var tween = Begin<TweenAlpha>(go, duration);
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
