/*
 * A selectable button that fires its click event once on a short press, and repeatedly, in
 * speeding-up stages, while the left button stays held. OnPointerDown starts the hold, and
 * LateUpdate fires clicks on a timer taken from the current stage. OnPointerUp either sends the
 * single click or ends the repeat, and then resets all counters. Submit fires one click and shows
 * the pressed state.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/RepeatButton")]
	public class RepeatButton :
		Selectable,
		IEventSystemHandler,
		ISubmitHandler
	{
		#region STRUCT
		/// <summary>
		/// One stage of repeating: the seconds between clicks and how many clicks the stage lasts.
		/// </summary>
		[System.Serializable]
		protected struct StepCongig
		{
			public float	duration;
			public int		stepCount;
			public StepCongig( float duration, int stepCount )
			{
				this.duration = duration;
				this.stepCount = stepCount;
			}
		}
		#endregion

		#region UNITY EVENT
		[System.Serializable]
		public class ButtonClickedEvent : UnityEvent {}
		#endregion

		#region FIELD
		/// <summary>
		/// With these defaults, a held button fires five clicks 0.3 s apart, then six 0.2 s apart,
		/// then one every 0.1 s until release.
		/// </summary>
		[SerializeField]		StepCongig[]			_repeatConfig =
		new StepCongig[]
		{
			new StepCongig( 0.3f, 4 ),
			new StepCongig( 0.2f, 6 ),
			new StepCongig( 0.1f, 8 ),
		};
		#endregion

		#region FIELD SERIALIZED
		[SerializeField]		Button.ButtonClickedEvent		_onClick = new Button.ButtonClickedEvent();
		#endregion

		#region PROTECTED PROPERTY
		protected virtual	StepCongig[]	repeatConfig		{ get { return _repeatConfig; } }

		protected virtual	StepCongig		currentConfig
		{
			get
			{
				// Once past the last stage the index is clamped, so the final stage repeats
				// without end.
				return repeatConfig[ Mathf.Clamp( repeatStepIndex, 0, repeatConfig.Length - 1 ) ];
			}
		}

		protected virtual	int		repeatStepIndex		{ get; set; }

		protected virtual	int		repeatStepCount		{ get; set; }

		protected virtual	float	deltaTimeFromLast	{ get; set; }

		protected virtual	bool	isRepeating			{ get; set; }

		protected virtual	bool	isPointerDown		{ get; set; }
		#endregion

		#region PUBLIC PROPERTY
		public virtual	Button.ButtonClickedEvent	onClick
		{
			get { return _onClick; }
			set { _onClick = value; }
		}
		#endregion

		#region MONO BEHAVIOUR
		protected virtual void LateUpdate()
		{
			if ( isPointerDown == false ) return;

			deltaTimeFromLast += Time.deltaTime;

			if ( deltaTimeFromLast >= currentConfig.duration )
			{
				deltaTimeFromLast = 0f;

				// The stage change is checked before counting, so the click that ends a stage
				// still waited for that stage's duration.
				if ( repeatStepCount >= currentConfig.stepCount )
				{
					ChangeNextRepeatConfig();
				}

				repeatStepCount++;

				// Marks that a repeat has fired, so the release will not add an extra single
				// click.
				isRepeating = true;

				InvokeOnClickEvent();
			}
		}
		#endregion

		#region PointerHandler
		public override void OnPointerDown( PointerEventData eventData )
		{
			if ( eventData.button != PointerEventData.InputButton.Left ) return;

			isPointerDown = true;

			base			.OnPointerDown( eventData );
		}

		public override void OnPointerUp( PointerEventData eventData )
		{
			if ( eventData.button != PointerEventData.InputButton.Left ) return;

			// A press released before the first interval fires exactly one click here.
			if ( isRepeating == false )
			{
				if ( isPointerDown )
				{
					InvokeOnClickEvent();
				}
			}

			ResetRepeatConfig();

			base			.OnPointerUp( eventData );
		}

		public override void OnPointerExit( PointerEventData eventData )
		{
			// Counters and timer are left as they are; since isPointerDown is now false, a later
			// release sends no click and then resets them.
			isPointerDown = false;

			isRepeating = false;

			base			.OnPointerExit( eventData );
		}
		#endregion

		#region SubmitHandler
		public virtual void OnSubmit( BaseEventData eventData )
		{
			InvokeOnClickEvent();

			// The click is sent first; these checks only guard the pressed-state visual.
			if ( IsActive() == false ) return;
			if ( IsInteractable() == false ) return;

			DoStateTransition( SelectionState.Pressed, false );
		}
		#endregion

		#region PRIVATE METHOD
		private void ChangeNextRepeatConfig()
		{
			if ( repeatStepIndex < repeatConfig.Length )
			{
				repeatStepIndex++;
			}

			repeatStepCount = 0;
		}

		/// <summary>
		/// Resets the repeat config.
		/// </summary>
		private void ResetRepeatConfig()
		{
			isPointerDown = false;

			isRepeating = false;
			deltaTimeFromLast = 0f;
			repeatStepIndex = 0;
			repeatStepCount = 0;
		}

		private void InvokeOnClickEvent()
		{
			// Clicks from hold, release and submit all pass through here, so an inactive or
			// non-interactable button sends none.
			if ( IsActive() == false ) return;
			if ( IsInteractable() == false ) return;

			onClick.Invoke();
		}
		#endregion
	}
}
