// Stands in for uTools (the uGUI tween library): TweenLayoutElement, tweening one size of the
// LayoutElement on the same object (added when missing).
using UnityEngine;
using UnityEngine.UI;

namespace uTools
{
	public class TweenLayoutElement : Tween<float>
	{
		public enum Element { minWidth, minHeight, preferredWidth, preferredHeight, flexibleWidth, flexibleHeight }

		public Element tweenType = Element.minHeight;

		LayoutElement target
		{
			get
			{
				var element = GetComponent<LayoutElement>();
				return element != null ? element : gameObject.AddComponent<LayoutElement>();
			}
		}

		public override float value
		{
			get
			{
				var e = target;
				switch (tweenType)
				{
					case Element.minWidth: return e.minWidth;
					case Element.minHeight: return e.minHeight;
					case Element.preferredWidth: return e.preferredWidth;
					case Element.preferredHeight: return e.preferredHeight;
					case Element.flexibleWidth: return e.flexibleWidth;
					default: return e.flexibleHeight;
				}
			}
			set
			{
				var e = target;
				switch (tweenType)
				{
					case Element.minWidth: e.minWidth = value; break;
					case Element.minHeight: e.minHeight = value; break;
					case Element.preferredWidth: e.preferredWidth = value; break;
					case Element.preferredHeight: e.preferredHeight = value; break;
					case Element.flexibleWidth: e.flexibleWidth = value; break;
					default: e.flexibleHeight = value; break;
				}
			}
		}

		protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

		public static TweenLayoutElement Begin(GameObject go, float from, float to, float duration, float delay = 0f)
		{
			var tween = Begin<TweenLayoutElement>(go, duration);
			tween.from = from;
			tween.to = to;
			tween.delay = delay;
			if (duration <= 0f)
			{
				tween.Sample(1f, true);
				tween.enabled = false;
			}
			return tween;
		}
	}
}
