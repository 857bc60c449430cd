/*
 * Scales the three force bars against the largest rate, so the leading bar fills the full width
 * and the others shrink in proportion, but never below a scale of 1.
 */
using UnityEngine;

namespace WvW
{
	public class ForceBarPanel2 : WvWForceBarPanel
	{
		public override void Init()
		{
			base.Init();
			BarSizeX = RedBar.transform.localScale.x;
		}

		public override void SetForce(float red_rate, float blue_rate, float green_rate)
		{
			var max = Mathf.Max(red_rate, blue_rate, green_rate);

			RedBar.transform.SetLocalScaleX(Mathf.Max(red_rate   / max  * BarSizeX, 1f));
			Bluebar.transform.SetLocalScaleX(Mathf.Max(blue_rate  / max * BarSizeX, 1f));
			GreenBar.transform.SetLocalScaleX(Mathf.Max(green_rate / max* BarSizeX, 1f));
		}
	};
}
