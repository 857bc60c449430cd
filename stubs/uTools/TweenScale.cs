// Stands in for uTools (the uGUI tween library): TweenScale, scaling the local scale.
using UnityEngine;

namespace uTools
{
	public class TweenScale : Tween<Vector3>
	{
		public override Vector3 value
		{
			get { return transform.localScale; }
			set { transform.localScale = value; }
		}

		protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.Lerp(from, to, factor); }
	}
}
