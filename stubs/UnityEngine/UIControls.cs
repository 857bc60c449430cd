// Stands in for the Unity engine's uGUI controls: Selectable, Button, Toggle, ToggleGroup, Slider,
// Scrollbar, ScrollRect, InputField and Dropdown, driven by the pointer and submit events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Pointer and selection events only set flags such as pointer inside or down, and the
	/// resulting SelectionState drives a colour tint on the target graphic. Values are clamped and
	/// stored, and callbacks fire on change. Drags on Slider and Scrollbar move nothing, and the
	/// layout and rebuild hooks are empty, unlike Unity.
	/// </summary>
	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
		public float colorMultiplier, fadeDuration;
		public static ColorBlock defaultColorBlock => new ColorBlock
		{
			normalColor = new Color32(255, 255, 255, 255), highlightedColor = new Color32(245, 245, 245, 255), pressedColor = new Color32(200, 200, 200, 255),
			selectedColor = new Color32(245, 245, 245, 255), disabledColor = new Color32(200, 200, 200, 128), colorMultiplier = 1, fadeDuration = 0.1f
		};
	}
	[Serializable] public struct SpriteState { public Sprite highlightedSprite, pressedSprite, selectedSprite, disabledSprite; }
	[Serializable] public class AnimationTriggers { public string normalTrigger = "Normal", highlightedTrigger = "Highlighted", pressedTrigger = "Pressed", selectedTrigger = "Selected", disabledTrigger = "Disabled"; }
	[Serializable]
	public struct Navigation
	{
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
		public Mode mode { get; set; }
		public Selectable selectOnUp { get; set; }
		public Selectable selectOnDown { get; set; }
		public Selectable selectOnLeft { get; set; }
		public Selectable selectOnRight { get; set; }
		public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
	}

	public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }
		protected enum SelectionState { Normal = 0, Highlighted = 1, Pressed = 2, Selected = 3, Disabled = 4 }
		protected static Selectable[] s_Selectables = new Selectable[10];
		protected static int s_SelectableCount;
		static readonly List<Selectable> s_List = new List<Selectable>();
		public static List<Selectable> allSelectables => s_List;
		public static Selectable[] allSelectablesArray => s_List.ToArray();
		public static int allSelectableCount => s_List.Count;

		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;
		bool m_GroupsAllowInteraction = true;
		bool m_PointerInside, m_PointerDown, m_HasSelection;

		public Navigation navigation { get; set; } = Navigation.defaultNavigation;
		public Transition transition { get; set; } = Transition.ColorTint;
		public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
		public SpriteState spriteState { get; set; }
		public AnimationTriggers animationTriggers { get; set; } = new AnimationTriggers();
		// The graphic on its object, as Awake takes it, where asked for before its Awake (a script on a parent of a copied prefab).
		public Graphic targetGraphic { get => m_TargetGraphic != null ? m_TargetGraphic : (m_TargetGraphic = GetComponent<Graphic>()); set { m_TargetGraphic = value; } }
		public bool interactable { get => m_Interactable; set { if (m_Interactable != value) { m_Interactable = value; if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject) EventSystem.current.SetSelectedGameObject(null); OnSetProperty(); } } }
		public Image image { get => m_TargetGraphic as Image; set => m_TargetGraphic = value; }
		public Animator animator => GetComponent<Animator>();
		protected SelectionState currentSelectionState
		{
			get
			{
				if (!IsInteractable()) return SelectionState.Disabled;
				if (m_PointerDown && m_PointerInside) return SelectionState.Pressed;
				if (m_HasSelection) return SelectionState.Selected;
				if (m_PointerInside) return SelectionState.Highlighted;
				return SelectionState.Normal;
			}
		}

		protected override void Awake() { if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>(); }
		protected override void OnEnable() { base.OnEnable(); if (!s_List.Contains(this)) s_List.Add(this); DoStateTransition(currentSelectionState, true); }
		protected override void OnDisable() { s_List.Remove(this); m_PointerDown = m_PointerInside = m_HasSelection = false; base.OnDisable(); }
		protected override void OnCanvasGroupChanged()
		{
			bool allow = true;
			for (var t = transform; t != null; t = t.parent)
			{
				var g = t.GetComponent<CanvasGroup>();
				if (g != null && g.enabled && !g.interactable) { allow = false; break; }
				if (g != null && g.ignoreParentGroups) break;
			}
			if (allow != m_GroupsAllowInteraction) { m_GroupsAllowInteraction = allow; OnSetProperty(); }
		}
		void OnSetProperty() => DoStateTransition(currentSelectionState, false);
		public virtual bool IsInteractable()
		{
			OnCanvasGroupChangedQuiet();
			return m_GroupsAllowInteraction && m_Interactable;
		}
		void OnCanvasGroupChangedQuiet()
		{
			bool allow = true;
			for (var t = transform; t != null; t = t.parent)
			{
				var g = t.GetComponent<CanvasGroup>();
				if (g != null && g.enabled && !g.interactable) { allow = false; break; }
				if (g != null && g.ignoreParentGroups) break;
			}
			m_GroupsAllowInteraction = allow;
		}
		protected virtual void InstantClearState() { m_PointerDown = m_PointerInside = m_HasSelection = false; DoStateTransition(SelectionState.Normal, true); }
		protected virtual void DoStateTransition(SelectionState state, bool instant)
		{
			// Only ColorTint has an effect; SpriteSwap and Animation change nothing here, unlike
			// Unity, which swaps sprites from spriteState or fires animationTriggers.
			if (transition != Transition.ColorTint || m_TargetGraphic == null) return;
			var c = colors;
			Color tint = state switch
			{
				SelectionState.Highlighted => c.highlightedColor, SelectionState.Pressed => c.pressedColor,
				SelectionState.Selected => c.selectedColor, SelectionState.Disabled => c.disabledColor, _ => c.normalColor
			};
			m_TargetGraphic.CrossFadeColor(tint * c.colorMultiplier, instant ? 0 : c.fadeDuration, true, true);
		}
		protected bool IsHighlighted() => IsActive() && IsInteractable() && m_PointerInside && !m_PointerDown && !m_HasSelection;
		protected bool IsPressed() => IsActive() && IsInteractable() && m_PointerDown;
		protected void UpdateSelectionState(BaseEventData eventData) { }
		public virtual void Select()
		{
			if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
			EventSystem.current.SetSelectedGameObject(gameObject);
		}
		/// <summary>
		/// Always null here, the FindSelectableOn methods return the explicit targets whatever the
		/// mode, and OnMove does nothing, while Unity searches by position where the mode allows
		/// and moves the selection.
		/// </summary>
		public Selectable FindSelectable(Vector3 dir) => null;
		public virtual Selectable FindSelectableOnLeft() => navigation.selectOnLeft;
		public virtual Selectable FindSelectableOnRight() => navigation.selectOnRight;
		public virtual Selectable FindSelectableOnUp() => navigation.selectOnUp;
		public virtual Selectable FindSelectableOnDown() => navigation.selectOnDown;
		public virtual void OnMove(AxisEventData eventData) { }
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
			m_PointerDown = true;
			DoStateTransition(currentSelectionState, false);
		}
		public virtual void OnPointerUp(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			m_PointerDown = false;
			DoStateTransition(currentSelectionState, false);
		}
		public virtual void OnPointerEnter(PointerEventData eventData) { m_PointerInside = true; DoStateTransition(currentSelectionState, false); }
		public virtual void OnPointerExit(PointerEventData eventData) { m_PointerInside = false; DoStateTransition(currentSelectionState, false); }
		public virtual void OnSelect(BaseEventData eventData) { m_HasSelection = true; DoStateTransition(currentSelectionState, false); }
		public virtual void OnDeselect(BaseEventData eventData) { m_HasSelection = false; DoStateTransition(currentSelectionState, false); }
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
		void Press()
		{
			if (!IsActive() || !IsInteractable()) return;
			m_OnClick.Invoke();
		}
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			Press();
		}
		public virtual void OnSubmit(BaseEventData eventData)
		{
			Press();
			if (!IsActive() || !IsInteractable()) return;
			// The pressed tint stays until the next state change here; Unity returns it to the
			// current state after the fade.
			DoStateTransition(SelectionState.Pressed, false);
		}
	}

	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler, ICanvasElement
	{
		public enum ToggleTransition { None = 0, Fade = 1 }
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleGroup m_Group;
		public ToggleTransition toggleTransition = ToggleTransition.Fade;
		public Graphic graphic;
		public ToggleEvent onValueChanged = new ToggleEvent();
		public ToggleGroup group
		{
			get => m_Group;
			set { m_Group?.UnregisterToggle(this); m_Group = value; if (m_Group != null && IsActive()) { m_Group.RegisterToggle(this); if (m_IsOn) m_Group.NotifyToggleOn(this); } }
		}
		public bool isOn { get => m_IsOn; set => Set(value, true); }
		public void SetIsOnWithoutNotify(bool value) => Set(value, false);
		void Set(bool value, bool sendCallback)
		{
			if (m_IsOn == value) return;
			m_IsOn = value;
			if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
			{
				if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
				{
					m_IsOn = true;
					m_Group.NotifyToggleOn(this, sendCallback);
				}
			}
			PlayEffect();
			if (sendCallback) onValueChanged.Invoke(m_IsOn);
		}
		/// <summary>
		/// The mark's alpha always switches at once, ignoring toggleTransition, where Unity fades
		/// it briefly for Fade.
		/// </summary>
		void PlayEffect() { if (graphic != null) graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, 0, true); }
		protected override void OnEnable() { base.OnEnable(); if (m_Group != null) m_Group.RegisterToggle(this); PlayEffect(); }
		protected override void OnDisable() { m_Group?.UnregisterToggle(this); base.OnDisable(); }
		void InternalToggle() { if (!IsActive() || !IsInteractable()) return; isOn = !isOn; }
		public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) InternalToggle(); }
		public virtual void OnSubmit(BaseEventData eventData) => InternalToggle();
		public virtual void Rebuild(CanvasUpdate executing) { }
		public virtual void LayoutComplete() { }
		public virtual void GraphicUpdateComplete() { }
	}

	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] bool m_AllowSwitchOff;
		protected List<Toggle> m_Toggles = new List<Toggle>();
		public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }
		public void NotifyToggleOn(Toggle toggle) => NotifyToggleOn(toggle, true);
		public void NotifyToggleOn(Toggle toggle, bool sendCallback)
		{
			// Unity throws when the toggle is not registered in this group; here any toggle is
			// accepted and every other registered one is turned off.
			foreach (var t in m_Toggles.ToList())
				if (t != toggle) { if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false); }
		}
		public void UnregisterToggle(Toggle toggle) => m_Toggles.Remove(toggle);
		public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
		public void EnsureValidState()
		{
			if (!allowSwitchOff && !AnyTogglesOn() && m_Toggles.Count != 0) m_Toggles[0].isOn = true;
		}
		public bool AnyTogglesOn() => m_Toggles.Any(t => t.isOn);
		public IEnumerable<Toggle> ActiveToggles() => m_Toggles.Where(t => t.isOn);
		public Toggle GetFirstActiveToggle() => ActiveToggles().FirstOrDefault();
		public void SetAllTogglesOff() => SetAllTogglesOff(true);
		public void SetAllTogglesOff(bool sendCallback)
		{
			bool old = m_AllowSwitchOff; m_AllowSwitchOff = true;
			foreach (var t in m_Toggles.ToList()) { if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false); }
			m_AllowSwitchOff = old;
		}
	}

	public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler, ICanvasElement
	{
		public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		[SerializeField] float m_MinValue, m_MaxValue = 1, m_Value;
		public RectTransform fillRect { get; set; }
		public RectTransform handleRect { get; set; }
		public Direction direction { get; set; }
		public bool wholeNumbers { get; set; }
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value, true); } }
		public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value, true); } }
		public virtual float value { get => wholeNumbers ? Mathf.Round(m_Value) : m_Value; set => Set(value, true); }
		public float normalizedValue
		{
			get => Mathf.Approximately(minValue, maxValue) ? 0 : Mathf.InverseLerp(minValue, maxValue, value);
			set => this.value = Mathf.Lerp(minValue, maxValue, value);
		}
		public virtual void SetValueWithoutNotify(float input) => Set(input, false);
		protected virtual void Set(float input, bool sendCallback)
		{
			float v = Mathf.Clamp(input, minValue, maxValue);
			if (wholeNumbers) v = Mathf.Round(v);
			if (m_Value == v) return;
			m_Value = v;
			if (sendCallback) onValueChanged.Invoke(v);
		}
		/// <summary>
		/// Dragging leaves the value unchanged, and fillRect, handleRect and direction are never
		/// applied, unlike Unity, which follows the pointer and resizes the fill and handle.
		/// </summary>
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { eventData.useDragThreshold = false; }
		public virtual void Rebuild(CanvasUpdate executing) { }
		public virtual void LayoutComplete() { }
		public virtual void GraphicUpdateComplete() { }
	}

	public class Scrollbar : Selectable, IBeginDragHandler, IDragHandler, IInitializePotentialDragHandler, ICanvasElement
	{
		public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }
		[Serializable] public class ScrollEvent : UnityEvent<float> { }
		float m_Value, m_Size = 0.2f;
		public RectTransform handleRect { get; set; }
		public Direction direction { get; set; }
		public int numberOfSteps { get; set; }
		public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
		public float size { get => m_Size; set => m_Size = Mathf.Clamp01(value); }
		public float value
		{
			get { float v = m_Value; if (numberOfSteps > 1) v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1); return v; }
			set => Set(value, true);
		}
		public virtual void SetValueWithoutNotify(float input) => Set(input, false);
		void Set(float input, bool sendCallback)
		{
			float v = Mathf.Clamp01(input);
			if (m_Value == v) return;
			m_Value = v;
			if (sendCallback) onValueChanged.Invoke(value);
		}
		/// <summary>
		/// Drag handlers are empty and handleRect, size and direction are never applied, so
		/// dragging never changes the value, unlike Unity.
		/// </summary>
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { eventData.useDragThreshold = false; }
		public virtual void Rebuild(CanvasUpdate executing) { }
		public virtual void LayoutComplete() { }
		public virtual void GraphicUpdateComplete() { }
	}

	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler, ICanvasElement
	{
		public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }
		public enum ScrollbarVisibility { Permanent = 0, AutoHide = 1, AutoHideAndExpandViewport = 2 }
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
		[SerializeField] RectTransform m_Content, m_Viewport;
		[SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
		Scrollbar m_HorizontalScrollbar, m_VerticalScrollbar;
		Vector2 m_PointerStartLocalCursor, m_ContentStartPosition;
		bool m_Dragging;
		public RectTransform content { get => m_Content; set => m_Content = value; }
		public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		/// <summary>
		/// velocity, inertia, elasticity and decelerationRate are stored but never applied, so
		/// content stops where the drag leaves it and Elastic acts like Unrestricted, unlike Unity.
		/// </summary>
		public MovementType movementType { get; set; } = MovementType.Elastic;
		public float elasticity { get; set; } = 0.1f;
		public bool inertia { get; set; } = true;
		public float decelerationRate { get; set; } = 0.135f;
		public float scrollSensitivity { get; set; } = 1;
		public Vector2 velocity { get; set; }
		public ScrollbarVisibility horizontalScrollbarVisibility { get; set; }
		public ScrollbarVisibility verticalScrollbarVisibility { get; set; }
		public float horizontalScrollbarSpacing { get; set; }
		public float verticalScrollbarSpacing { get; set; }
		public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
		/// <summary>
		/// Only the scrollbar drives the content here; Unity also writes the content's position and
		/// size back into the scrollbar.
		/// </summary>
		public Scrollbar horizontalScrollbar { get => m_HorizontalScrollbar; set { m_HorizontalScrollbar = value; value?.onValueChanged.AddListener(v => SetNormalizedPosition(v, 0)); } }
		public Scrollbar verticalScrollbar { get => m_VerticalScrollbar; set { m_VerticalScrollbar = value; value?.onValueChanged.AddListener(v => SetNormalizedPosition(v, 1)); } }
		protected RectTransform viewRect => m_Viewport != null ? m_Viewport : transform as RectTransform;
		public RectTransform rectTransform => transform as RectTransform;

		Vector2 Overflow()
		{
			if (m_Content == null || viewRect == null) return Vector2.zero;
			return m_Content.rect.size - viewRect.rect.size;
		}
		public Vector2 normalizedPosition
		{
			get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
			set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
		}
		public float horizontalNormalizedPosition { get => GetNormalized(0); set => SetNormalizedPosition(value, 0); }
		public float verticalNormalizedPosition { get => GetNormalized(1); set => SetNormalizedPosition(value, 1); }
		float GetNormalized(int axis)
		{
			if (m_Content == null) return 0;
			float over = Overflow()[axis];
			if (over <= 0) return 0;
			// content at its start edge (left, or top) gives 0 horizontally and 1 vertically
			float pos = m_Content.anchoredPosition[axis];
			return axis == 0 ? Mathf.Clamp01(-pos / over) : Mathf.Clamp01(1 - pos / over);
		}
		protected virtual void SetNormalizedPosition(float value, int axis)
		{
			if (m_Content == null) return;
			float over = Math.Max(0, Overflow()[axis]);
			var p = m_Content.anchoredPosition;
			float np = axis == 0 ? -value * over : (1 - value) * over;
			if (Mathf.Abs(p[axis] - np) < 0.01f) return;
			p[axis] = np;
			m_Content.anchoredPosition = p;
			m_OnValueChanged.Invoke(normalizedPosition);
		}
		protected virtual void SetContentAnchoredPosition(Vector2 position)
		{
			if (!horizontal) position.x = m_Content.anchoredPosition.x;
			if (!vertical) position.y = m_Content.anchoredPosition.y;
			if (position != m_Content.anchoredPosition) { m_Content.anchoredPosition = position; m_OnValueChanged.Invoke(normalizedPosition); }
		}
		public virtual void StopMovement() { velocity = Vector2.zero; }
		public virtual void OnScroll(PointerEventData data)
		{
			if (m_Content == null || !IsActive()) return;
			var d = data.scrollDelta; d.y *= -1;
			SetContentAnchoredPosition(m_Content.anchoredPosition + d * scrollSensitivity);
		}
		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { velocity = Vector2.zero; }
		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
			m_PointerStartLocalCursor = eventData.position;
			m_ContentStartPosition = m_Content.anchoredPosition;
			m_Dragging = true;
		}
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
			// The screen-space pointer delta is added straight to anchoredPosition, where Unity
			// first converts the pointer into the viewport's local space, so the two agree only
			// with an unscaled, unrotated viewport.
			var pos = m_ContentStartPosition + (eventData.position - m_PointerStartLocalCursor);
			if (movementType == MovementType.Clamped)
			{
				var over = Overflow();
				pos.x = Mathf.Clamp(pos.x, -Math.Max(0, over.x), 0);
				pos.y = Mathf.Clamp(pos.y, 0, Math.Max(0, over.y));
			}
			SetContentAnchoredPosition(pos);
		}
		public virtual void OnEndDrag(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) m_Dragging = false; }
		public virtual void Rebuild(CanvasUpdate executing) { }
		public virtual void LayoutComplete() { }
		public virtual void GraphicUpdateComplete() { }
		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
		public virtual void SetLayoutHorizontal() { }
		public virtual void SetLayoutVertical() { }
		protected void UpdateBounds() { }
		protected void SetDirty() { }
		protected void SetDirtyCaching() { }
	}
}
