/*
 * Touch data for a flick, adding the flick's start point, current speed and elapsed time to the
 * base touch info. Every derived value comes from flickDirection, which is the start position
 * minus the current position. Its angle feeds the horizontal test, and its length feeds the
 * average speed.
 */
using UnityEngine;

namespace UGUI
{
    //タッチ情報クラス
	public class FlickInfo : TouchInfo
	{
		public FlickInfo(Vector3 touchStartPositon, Vector3 prevPosition, Vector3 currentPositon, float touchTime, int touchId
			, Vector3 flickStartPositon, float currentSpeed, float flickTime)
			: base(touchStartPositon, prevPosition, currentPositon, touchTime, touchId)
		{
			this.flickStartPositon = flickStartPositon;
			this.currentSpeed = currentSpeed;
			this.flickTime = flickTime;
		}

		public Vector3 flickStartPositon { get; protected set; }
		public float currentSpeed { get; protected set; }
		public float flickTime { get; protected set; }

		//フリック移動量
		public Vector3 flickDirection
		{
			get
			{
				// Points from the current position back toward the flick's start.
				return this.flickStartPositon - this.currentPositon;
			}
		}

		// 4方向のタッチ情報
		public Dir4 flickDirection4
		{
			get
			{
				return this.CalcDir(this.flickDirection);
			}
		}

		public float flickAngle
		{
			get
			{
				return this.CalcAngle(this.flickDirection);
			}
		}

		public const float HorixontalAngleRight = 15f;
		public const float HorixontalAngleLeft = 165f;

		// 横フリック判定
		public bool flickIsHorizontal()
		{
			bool isHFlick = false;

			// An angle from CalcAngle below 15 or above 165 counts as horizontal. Anything in
			// between does not.
			if (this.flickAngle < HorixontalAngleRight)             isHFlick = true;
			else if (HorixontalAngleLeft < this.flickAngle)         isHFlick = true;

			return isHFlick;
		}

		//フリック距離
		public float flickDistance
		{
			get
			{
				return this.flickDirection.magnitude;
			}
		}

		//フリック平均速度
		public float averageSpeed
		{
			get
			{
				// With a flickTime of zero, float division gives infinity, or NaN when the
				// distance is also zero.
				return this.flickDistance / this.flickTime;
			}
		}
	}
}
