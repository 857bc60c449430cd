// Stands in for uTools (the uGUI tween library): TweenColor, blending the colour of the Graphic on
// the same object.
using UnityEngine;
using UnityEngine.UI;

namespace uTools
{
	public class TweenColor : Tween<Color>
	{
		public override Color value
		{
			get
			{
				var graphic = GetComponent<Graphic>();
				return graphic != null ? graphic.color : Color.white;
			}
			set
			{
				var graphic = GetComponent<Graphic>();
				if (graphic != null) graphic.color = value;
			}
		}

		protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }

		public static TweenColor Begin(GameObject go, Color from, Color to, float duration, float delay = 0f)
		{
			var tween = Begin<TweenColor>(go, duration);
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
