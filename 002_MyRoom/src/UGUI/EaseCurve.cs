using UnityEngine;

namespace UGUI
{
	/// <summary>
	/// Easing curves over a progress from 0 to 1.
	/// </summary>
	public static class EaseCurve
	{
		/// <summary>
		/// Exponential ease in and out: slow at both ends, 0.5 at the middle; 0 and 1 map to themselves.
		/// </summary>
		public static float ExpInOut( float t )
		{
			if( t <= 0f ) return 0f;
			if( t >= 1f ) return 1f;
			if( t < 0.5f )
			{
				return Mathf.Pow( 2f, 20f * t - 10f ) * 0.5f;
			}
			return 1f - Mathf.Pow( 2f, -20f * t + 10f ) * 0.5f;
		}
	}
}
