/*
 * Holds the positions, duration and finger id of one touch event and derives direction and
 * distance from them, with helpers that classify or measure a vector.
 */
using UnityEngine;


namespace UGUI
{

	public class TouchInfo
	{
		public TouchInfo(Vector3 touchStartPositon, Vector3 prevPosition, Vector3 currentPositon, float touchTime, int touchId)
		{
			this.touchStartPositon = touchStartPositon;
			this.prevPosition = prevPosition;
			this.currentPositon = currentPositon;
			this.touchTime = touchTime;
			this.touchId = touchId;
		}



		protected TouchInfo.Dir4 CalcDir(Vector3 dir)
		{
			// Vertical wins ties: (3,3) and (0,5) give Up, and (3,-3) gives Down. The x axis
			// decides only when it strictly exceeds |y|, and the zero vector gives None.
			if (dir.x == 0 && dir.y == 0)
			{
				return Dir4.None;
			}

			if (dir.y >= Mathf.Abs(dir.x))
			{
				return Dir4.Up;
			}

			if (dir.y <= -Mathf.Abs(dir.x))
			{
				return Dir4.Down;
			}

			if (dir.x > Mathf.Abs(dir.y))
			{
				return Dir4.Left;
			}

			if (dir.x < -Mathf.Abs(dir.y))
			{
				return Dir4.Right;
			}

			return Dir4.None;
		}


		/// <summary>
		/// 上方向を基準に角度を計算する
		/// </summary>
		protected float CalcAngle(Vector3 to)
		{
			Vector3 up = new Vector3(-1f, 0, 0);

			float angle = Vector3.Angle(up, to);

			return angle;
		}


		public enum Dir4{ Up, Down, Left, Right, None }


		/// <summary>
		/// 触り始めた位置
		/// </summary>
		public Vector3 touchStartPositon { get; protected set; }

		/// <summary>
		/// 前のフレームでの指の位置
		/// </summary>
		public Vector3 prevPosition { get; protected set; }

		/// <summary>
		/// 現在の指の位置
		/// </summary>
		public Vector3 currentPositon { get; protected set; }

		/// <summary>
		/// タッチを離すまでの時間
		/// </summary>
		public float touchTime { get; protected set; }

		/// <summary>
		/// タッチ時のID
		/// **特に影響ありません。
		/// </summary>
		public int touchId { get; protected set; }

		/// <summary>
		/// Points from the current position back to the start, the reverse of
		/// DragInfo.dragDirection. For example, a start of (0,0) and a current position of (3,4)
		/// give (-3,-4) and a touchDistance of 5.
		/// </summary>
		public Vector3 touchDirection { get{ return this.touchStartPositon - this.currentPositon; } }

		public float touchDistance { get{ return this.touchDirection.magnitude; } }


	}

}
