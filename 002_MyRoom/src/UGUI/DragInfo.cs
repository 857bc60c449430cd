/*
 * Adds the point where a drag began and the wait before it began to the base touch data, and works
 * out the drag's movement vectors from the stored positions on each read.
 */
using UnityEngine;

namespace UGUI
{
	public class DragInfo : TouchInfo
	{
		public DragInfo(Vector3 touchStartPositon, Vector3 prevPosition, Vector3 currentPositon, float touchTime, int touchId, Vector3 dragStartPosition, float dragTime) : base(touchStartPositon, prevPosition, currentPositon, touchTime, touchId)
		{
			this.dragStartPosition = dragStartPosition;
			this.dragTime = dragTime;
		}

		/// <summary>
		/// ドラッグ開始地点
		/// </summary>
		public  Vector3 dragStartPosition { get; protected set; }

		/// <summary>
		/// ドラッグ開始までの時間
		/// </summary>
		public float dragTime { get; protected set; }

		/// <summary>
		/// 前のフレームからの移動量
		/// </summary>
		public Vector3 delta { get { return this.currentPositon - this.prevPosition; } }

		/// <summary>
		/// Total movement since the drag began. For example, a start of (10,20) and a current
		/// position of (40,60) give (30,40), which dragDistance turns into 50.
		/// </summary>
		public Vector3 dragDirection { get{ return this.currentPositon - this.dragStartPosition; } }

		public TouchInfo.Dir4 dragDirection4 { get{ return this.CalcDir(this.currentPositon - this.dragStartPosition); } }

		public float dragDistance { get{ return this.dragDirection.magnitude; } }
	}

}
