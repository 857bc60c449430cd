/*
 * Animates the "_TintColor" property on the renderer's shared material by lerping between from and
 * to. Because the material is shared, every renderer using it sees the change. Begin configures
 * the tween through Tweener.Begin and jumps straight to the end color when the duration is not
 * positive.
 */
using UnityEngine;

namespace uTools
{
	/// <summary>
	/// Tween the shader tint color.
	/// </summary>
	[RequireComponent(typeof(Renderer))]
	[AddComponentMenu("uTools/Tween/Tween Tint Color")]
	public class TweenTintColor : Tween<Color>
	{
		private Material targetMaterial;
		private readonly int TintColorId = Shader.PropertyToID("_TintColor");
		public override Color value
		{
			get
			{
				// Reads as black when the object has no renderer or material.
				return targetMaterial != null ? targetMaterial.GetColor(TintColorId) : Color.black;
			}
			set
			{
				if (targetMaterial != null)
					targetMaterial.SetColor(TintColorId, value);
			}
		}

		private void Awake()
		{
			Renderer renderer = GetComponent<Renderer>();
			if (renderer)
				targetMaterial = renderer.sharedMaterial;
		}
		/// <summary>
		/// Color.Lerp clamps the factor to the range 0..1.
		/// </summary>
		protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }

		static public TweenTintColor Begin(GameObject go, Color from, Color to, float duration, float delay)
		{
			var tweenTintColor = Tweener.Begin<TweenTintColor>(go, duration);

			// The start color is applied at once, so it shows during the delay.
			tweenTintColor.value = from;
			tweenTintColor.from = from;
			tweenTintColor.to = to;
			tweenTintColor.delay = delay;

			// A duration of zero or less samples the final state and disables the component, so no
			// animation runs.
			if (duration <= 0f)
			{
				tweenTintColor.Sample(1f, true);
				tweenTintColor.enabled = false;
			}

			return tweenTintColor;
		}
	}
}
