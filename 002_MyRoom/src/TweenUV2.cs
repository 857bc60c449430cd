/*
 * Scrolls a material's texture offset with separate curves, timers and enable flags for the U and
 * V axes. Each axis multiplies its component of to by its curve value, so the offset runs from
 * zero toward to; for example, to.x of 0.5 at a curve value of 0.4 gives u of 0.2. An axis that
 * has stopped keeps its last value in result_uv, and the offset is written only while at least one
 * axis is still enabled.
 */
using UnityEngine;
using System;


public class TweenUV2 : MonoBehaviour
{
	
	[Serializable()]
	public class TweenUVData
	{
		public bool enabled_texu = true;
		public bool enabled_texv = true;
		public enum Style
		{
			Once,
			Loop,
		}

		public Material targetMat;
		
		public Vector2 to;
		public AnimationCurve animationCurveTexU = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
		public AnimationCurve animationCurveTexV = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
		private float deltaTime_texu;
		private float deltaTime_texv;
		public Style style = Style.Loop;
		
		private Vector2 result_uv;

		internal void Update()
		{
			if (enabled_texu)
			{
				deltaTime_texu += Time.deltaTime;

				if (targetMat != null)
				{
					float f = animationCurveTexU.Evaluate(deltaTime_texu);
					result_uv.x = to.x * f;

					var ex = animationCurveTexU[animationCurveTexU.length - 1];
					// Loop restarts this axis at its curve's first key time once the timer passes
					// the last key, and Once turns the axis off. The end check sits inside the
					// material test, so without a material the timer keeps growing.
					if (ex.time < deltaTime_texu)
					{
						if (style == Style.Loop)
						{
							deltaTime_texu = animationCurveTexU[0].time;
						}
						else
						{
							enabled_texu = false;
						}
					}
				}
			}

			if (enabled_texv)
			{
				deltaTime_texv += Time.deltaTime;

				if (targetMat != null)
				{
					float f = animationCurveTexV.Evaluate(deltaTime_texv);
					result_uv.y = to.y * f;

					var ey = animationCurveTexV[animationCurveTexV.length - 1];
					if (ey.time < deltaTime_texv)
					{
						if (style == Style.Loop)
						{
							deltaTime_texv = animationCurveTexV[0].time;
						}
						else
						{
							enabled_texv = false;
						}
					}
				}
			}

			if ((enabled_texu || enabled_texv) && targetMat != null)
				targetMat.mainTextureOffset = result_uv;
		}
	}

	private bool init_status;

    [SerializeField()]
	private TweenUVData[] m_DataList = new TweenUVData[1]; 



	void Update()
	{
		var datas = m_DataList;

		for (var j = 0; j < datas.Length; ++j)
		{
				var data = datas[j];
				data.Update(); 
		}
	}
}
