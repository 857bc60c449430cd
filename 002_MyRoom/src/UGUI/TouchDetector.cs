/*
 * Turns raw touch or left-mouse input into touch, drag and flick events, one frame at a time. Each
 * Update call reads one InputInfo through the reader chosen at construction and compares it with
 * start snapshots kept from earlier frames. It then fires the matching UnityEvents and finally
 * stores the input as the previous frame. The snapshots use Phase.Non to mean unset, and Reset
 * returns them all to that state, so Update must run once per frame for positions and speeds to
 * make sense.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UGUI
{
	public class TouchDetector
	{
		public virtual TouchEvent onTouchStart { get { return this._onTouchStart; }}
		public virtual TouchEvent onTouchEnd { get { return this._onTouchEnd; }}
		public virtual DragEvent onDragBegin { get { return this._onDragBegin; }}
		public virtual DragEvent onDrag { get { return this._onDrag; }}
		public virtual DragEvent onDragEnd { get { return this._onDragEnd; }}
		public virtual FlickEvent onFlick { get { return this._onFlick; }}
		private TouchEvent _onTouchStart = new TouchEvent();
		private TouchEvent _onTouchEnd = new TouchEvent();
		private DragEvent _onDragBegin = new DragEvent();
		private DragEvent _onDrag = new DragEvent();
		private DragEvent _onDragEnd = new DragEvent();
		private FlickEvent _onFlick = new FlickEvent();

		public class TouchEvent : UnityEvent<TouchInfo> { }
		public class DragEvent : UnityEvent<DragInfo> { }
		public class FlickEvent : UnityEvent<FlickInfo> { }

		/// <summary>
		/// 前回の入力情報
		/// </summary>
		protected InputInfo prevInput { get; set; }


		/// <summary>
		/// タッチ開始時の入力情報
		/// </summary>
		protected InputInfo touchStartInput { get; set; }


		/// <summary>
		/// ドラッグ開始時の入力情報
		/// </summary>
		protected InputInfo dragStartInput { get; set; }

		/// <summary>
		/// Set on the first Drag frame fast enough to count toward a flick, and cleared on a slower
		/// frame or when the touch ends.
		/// </summary>
		protected InputInfo flickStartInput { get; set; }

		/// <summary>
		/// 入力として認識するタッチのID
		/// </summary>
		protected int? enableTouchId { get; set; }

		/// <summary>
		/// Update処理で行う処理
		/// 入力タイプに合わせて変更されます
		/// </summary>
		protected Func<InputInfo> updateFunc { get; set; }

		/// <summary>
		/// フリック判定で使用する速さ
		/// 移動量/unscaledDeltaTime
		/// </summary>
		public float flickEnableSpeed { get; set; }

		/// <summary>
		/// フリック判定をONにできる移動量
		/// </summary>
		public float flickEnableDistance { get; set; }

		public TouchDetector()
		{
			// The reader is picked once here, so a device that reports touch support never falls
			// back to the mouse.
			if (Input.touchSupported)
			{
				this.updateFunc = this.CheckTouchInput;
			}
			else
			{
				this.updateFunc = this.CheckMouseInput;
			}

			// For example, on a 1080-pixel-wide screen a flick needs 108 px of travel and a speed
			// of 1080 px/s, which is about 18 px per frame at 60 fps.
			this.flickEnableDistance = Screen.width * 0.1f;

			this.flickEnableSpeed = this.flickEnableDistance * 10f;

			this.Reset();
		}

		/// <summary>
		/// タッチ検出を初期化します。
		/// </summary>
		public virtual void Reset()
		{
			this.prevInput = new InputInfo();
			this.touchStartInput = new InputInfo();
			this.dragStartInput = new InputInfo();
			this.flickStartInput = new InputInfo();
			this.enableTouchId = null;
		}

		/// <summary>
		/// タッチ検出を更新し、フレームに対応したイベントを発火させます。
		/// </summary>
		public virtual void Update()
		{
			InputInfo.Phase touchStat = InputInfo.Phase.Non;

			InputInfo currentInput = this.updateFunc();

			//タッチがない場合
			if (currentInput.phase == InputInfo.Phase.Non)
			{
				// With no input, every snapshot and the tracked finger are cleared. touchStat
				// stays Non, so control reaches the final branch, where the just-reset snapshots
				// stop any end event from firing.
				this.Reset();
			}
			else
			{
				//タッチイベント
				touchStat = currentInput.phase;
			}

			//タッチ開始なら
			if (touchStat == InputInfo.Phase.Down)
			{
				//タッチイベント発火
				this.onTouchStart.Invoke(new TouchInfo(currentInput.position, Vector3.zero, currentInput.position,  0f, currentInput.touchId));

				this.touchStartInput = currentInput;
			}
			else if (touchStat == InputInfo.Phase.Drag)
			{
				// onDrag starts only on the frame after onDragBegin, because the begin frame takes
				// the other branch.
				if (this.dragStartInput.phase != InputInfo.Phase.Non)
				{

					//ドラッグイベント発火
					this.onDrag.Invoke(new DragInfo(this.touchStartInput.position, this.prevInput.position, currentInput.position, this.touchStartInput.passedTime, this.touchStartInput.touchId, this.dragStartInput.position, this.dragStartInput.passedTime));

				}
				else if ((currentInput.position - this.touchStartInput.position).sqrMagnitude > Mathf.Pow(EventSystem.current.pixelDragThreshold, 2f))
				{
					// A drag begins once the pointer leaves a circle of pixelDragThreshold around
					// the touch start, compared squared. With a threshold of 10, an offset of
					// (6,8) gives 100 and is not enough, while (6,9) gives 117 and is. An active
					// EventSystem must exist here.
					this.dragStartInput = currentInput;

					//ドラックイベント発火
					this.onDragBegin.Invoke(new DragInfo(this.touchStartInput.position, this.prevInput.position, currentInput.position, this.touchStartInput.passedTime, this.touchStartInput.touchId, currentInput.position, 0));
				}


				InputInfo flickStartInput = this.flickStartInput;

				// This is the per-frame movement, not divided by time; the checks below scale the
				// speed limit by unscaledDeltaTime instead.
				Vector3 speed = (currentInput.position - this.prevInput.position);

				//フリック判定開始
				if (flickStartInput.phase != InputInfo.Phase.Non)
				{
					// A frame slower than flickEnableSpeed drops the candidate, so a flick must
					// end on fast frames. A Stationary touch counts as zero movement.
					if (speed.sqrMagnitude < Mathf.Pow(this.flickEnableSpeed * Time.unscaledDeltaTime, 2f))
					{

						this.flickStartInput = new InputInfo();

					}
				}
				else if (speed.sqrMagnitude >= Mathf.Pow(this.flickEnableSpeed * Time.unscaledDeltaTime, 2f))
				{
					this.flickStartInput = currentInput;
				}
			}
			//タッチ終了なら
			else
			{
				if (this.touchStartInput.phase != InputInfo.Phase.Non)
				{
					this.onTouchEnd.Invoke(new TouchInfo(this.touchStartInput.position, this.prevInput.position, currentInput.position , this.touchStartInput.passedTime, currentInput.touchId));
				}

				//ドラック終了イベント発火
				if (this.dragStartInput.phase != InputInfo.Phase.Non)
				{
					this.onDragEnd.Invoke(new DragInfo(this.touchStartInput.position, this.prevInput.position, currentInput.position, this.touchStartInput.passedTime, currentInput.touchId,  this.dragStartInput.position, this.dragStartInput.passedTime));

					this.dragStartInput = new InputInfo();
				}


				InputInfo flickStartInput = this.flickStartInput;

				if (flickStartInput.phase != InputInfo.Phase.Non)
				{
					// A flick fires only when the pointer has travelled more than
					// flickEnableDistance from where the fast movement started. Its speed is the
					// last frame's movement divided by unscaledDeltaTime.
					if ((currentInput.position - flickStartInput.position).sqrMagnitude > Mathf.Pow(this.flickEnableDistance, 2f))
					{

						this.onFlick.Invoke(new FlickInfo(this.touchStartInput.position, this.prevInput.position, currentInput.position, this.touchStartInput.passedTime, currentInput.touchId, flickStartInput.position, (currentInput.position - this.prevInput.position).magnitude / Time.unscaledDeltaTime, flickStartInput.passedTime));
					}

					this.flickStartInput = new InputInfo();
				}

				this.touchStartInput = new InputInfo();
			}


			//最後に情報を更新する
			this.prevInput = currentInput;
		}


		protected virtual InputInfo CheckTouchInput()
		{
			Touch? enableTouch = this.GetEnableTouch();

			// When no touch qualifies, a default InputInfo with Phase.Non is returned, which makes
			// Update reset.
			if (!enableTouch.HasValue)
			{
				return new InputInfo();
			}

			switch(enableTouch.Value.phase)
			{
				case TouchPhase.Began:
					return new InputInfo(InputInfo.Phase.Down, enableTouch.Value.position, enableTouch.Value.fingerId);

				case TouchPhase.Moved:
					return new InputInfo(InputInfo.Phase.Drag, enableTouch.Value.position, enableTouch.Value.fingerId);

				// A finger held still is reported as Drag, so drag events keep firing while it
				// rests.
				case TouchPhase.Stationary:
					return new InputInfo(InputInfo.Phase.Drag, enableTouch.Value.position, enableTouch.Value.fingerId);

				case TouchPhase.Ended:
					return new InputInfo(InputInfo.Phase.Up, enableTouch.Value.position, enableTouch.Value.fingerId);

				case TouchPhase.Canceled:
					return new InputInfo(InputInfo.Phase.Up, enableTouch.Value.position, enableTouch.Value.fingerId);

			}

			return new InputInfo();
		}

		/// <summary>
		/// 継続中のタッチまたは最初のタッチを取得し、有効なタッチが存在しない場合はnullを返します
		/// </summary>
		/// <returns></returns>
		protected virtual Touch? GetEnableTouch()
		{
			if (Input.touchCount <= 0)
			{
				return null;
			}

			// While a finger is tracked, only that finger is returned and other new touches are
			// ignored. If it is not among the touches, the search falls through to new touches.
			if (this.enableTouchId.HasValue)
			{
				for (var i = 0; i < Input.touches.Length; i++)
				{
					Touch touch = Input.touches[i];

					if (touch.fingerId != this.enableTouchId.Value)
					{
						continue;
					}

					// Once the tracked finger ends, tracking is released and the ended touch is
					// returned so its end is reported.
					if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
					{
						this.enableTouchId = null;
						return touch;
					}


					return touch;
				}
			}

			for (var i = 0; i < Input.touches.Length; i++)
			{
				Touch touch = Input.touches[i];

				// Only a touch in its Began phase can become the tracked finger, so a touch that
				// is already moving when tracking is free is never picked up.
				if (touch.phase != TouchPhase.Began)
				{
					continue;
				}
				this.enableTouchId = touch.fingerId;

				return touch;
			}

			return null;
		}

		protected virtual InputInfo CheckMouseInput()
		{
			// Down is tested before Up and before held, so a press frame reports Down even though
			// GetMouseButton is also true then. The mouse always uses id 0.
			if (Input.GetMouseButtonDown(0))
			{
				return new InputInfo(InputInfo.Phase.Down, Input.mousePosition, 0);
			}

			if (Input.GetMouseButtonUp(0))
			{
				return new InputInfo(InputInfo.Phase.Up, Input.mousePosition, 0);
			}

			if (Input.GetMouseButton(0))
			{
				return new InputInfo(InputInfo.Phase.Drag, Input.mousePosition, 0);
			}

			return new InputInfo();
		}

		/// <summary>
		/// A snapshot of one frame's input, stamped with Time.time when it is constructed. The
		/// default value has phase Non, which the detector treats as unset.
		/// </summary>
		public struct InputInfo
		{

			public InputInfo(Phase phase, Vector3 position, int touchId)
			{
				this.phase = phase;

				this.position = position;

				this.touchId = touchId;

				this.inputedTime = GetTime();
			}

			/// <summary>
			/// Uses scaled Time.time, so touchTime and dragTime follow the time scale, unlike the
			/// flick checks. On a default value inputedTime is 0, so this equals Time.time.
			/// </summary>
			public float passedTime { get { return GetTime() - this.inputedTime; } }


			internal static float GetTime()
			{
				return Time.time;
			}

			public Phase phase { get; private set; }

			public Vector3 position { get; private set; }

			public float inputedTime { get; private set; }

			public int touchId { get; private set; }

			public enum Phase { Non, Down, Drag, Up }

		}
	}

}
