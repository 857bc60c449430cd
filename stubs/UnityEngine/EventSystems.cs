// Stands in for the Unity engine: UnityEngine.EventSystems (UIBehaviour, EventSystem, event data,
// the pointer/drag/submit handler interfaces and ExecuteEvents to deliver them).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		public virtual bool IsActive() => isActiveAndEnabled;
		public bool IsDestroyed() => this == null;
		protected virtual void OnValidate() { }
		protected virtual void Reset() { }
		protected virtual void OnRectTransformDimensionsChange() { }
		protected virtual void OnBeforeTransformParentChanged() { }
		protected virtual void OnTransformParentChanged() { }
		protected virtual void OnDidApplyAnimationProperties() { }
		protected virtual void OnCanvasGroupChanged() { }
		protected virtual void OnCanvasHierarchyChanged() { }
	}

	public enum MoveDirection { Left = 0, Up = 1, Right = 2, Down = 3, None = 4 }

	public class BaseEventData
	{
		readonly EventSystem m_EventSystem;
		public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
		public bool used { get; private set; }
		public void Use() { used = true; }
		public void Reset() { used = false; }
		/// <summary>
		/// Unity returns the event system's current BaseInputModule here; this stub returns the
		/// EventSystem the data was made with.
		/// </summary>
		public EventSystem currentInputModule => m_EventSystem;
		public GameObject selectedObject { get => m_EventSystem?.currentSelectedGameObject; set => m_EventSystem?.SetSelectedGameObject(value, this); }
	}

	public class AxisEventData : BaseEventData
	{
		public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 moveVector { get; set; }
		public MoveDirection moveDir { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
		public BaseRaycaster module;
		public float distance, index;
		public int depth, sortingLayer, sortingOrder;
		public Vector3 worldPosition, worldNormal;
		public Vector2 screenPosition;
		public bool isValid => gameObject != null;
		public void Clear() { this = default; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }
		public enum FramePressState { Pressed = 0, Released = 1, PressedAndReleased = 2, NotChanged = 3 }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public GameObject pointerEnter { get; set; }
		public GameObject lastPress { get; private set; }
		public GameObject rawPointerPress { get; set; }
		GameObject m_PointerPress;
		public GameObject pointerPress { get => m_PointerPress; set { if (m_PointerPress != value) { lastPress = m_PointerPress; m_PointerPress = value; } } }
		public GameObject pointerDrag { get; set; }
		public GameObject pointerClick { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public RaycastResult pointerPressRaycast { get; set; }
		public List<GameObject> hovered = new List<GameObject>();
		public bool eligibleForClick { get; set; }
		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public float clickTime { get; set; }
		public int clickCount { get; set; }
		public Vector2 scrollDelta { get; set; }
		public bool useDragThreshold { get; set; } = true;
		public bool dragging { get; set; }
		public InputButton button { get; set; }
		public Camera enterEventCamera => pointerCurrentRaycast.module?.eventCamera;
		public Camera pressEventCamera => pointerPressRaycast.module?.eventCamera;
		public bool IsPointerMoving() => delta.sqrMagnitude > 0;
		public bool IsScrolling() => scrollDelta.sqrMagnitude > 0;
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
	public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
	public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
	public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
		public static EventFunction<IPointerEnterHandler> pointerEnterHandler => (h, e) => h.OnPointerEnter((PointerEventData)e);
		public static EventFunction<IPointerExitHandler> pointerExitHandler => (h, e) => h.OnPointerExit((PointerEventData)e);
		public static EventFunction<IPointerDownHandler> pointerDownHandler => (h, e) => h.OnPointerDown((PointerEventData)e);
		public static EventFunction<IPointerUpHandler> pointerUpHandler => (h, e) => h.OnPointerUp((PointerEventData)e);
		public static EventFunction<IPointerClickHandler> pointerClickHandler => (h, e) => h.OnPointerClick((PointerEventData)e);
		public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag => (h, e) => h.OnInitializePotentialDrag((PointerEventData)e);
		public static EventFunction<IBeginDragHandler> beginDragHandler => (h, e) => h.OnBeginDrag((PointerEventData)e);
		public static EventFunction<IDragHandler> dragHandler => (h, e) => h.OnDrag((PointerEventData)e);
		public static EventFunction<IEndDragHandler> endDragHandler => (h, e) => h.OnEndDrag((PointerEventData)e);
		public static EventFunction<IDropHandler> dropHandler => (h, e) => h.OnDrop((PointerEventData)e);
		public static EventFunction<IScrollHandler> scrollHandler => (h, e) => h.OnScroll((PointerEventData)e);
		public static EventFunction<ISelectHandler> selectHandler => (h, e) => h.OnSelect(e);
		public static EventFunction<IDeselectHandler> deselectHandler => (h, e) => h.OnDeselect(e);
		public static EventFunction<IMoveHandler> moveHandler => (h, e) => h.OnMove((AxisEventData)e);
		public static EventFunction<ISubmitHandler> submitHandler => (h, e) => h.OnSubmit(e);
		public static EventFunction<ICancelHandler> cancelHandler => (h, e) => h.OnCancel(e);
		public static EventFunction<IUpdateSelectedHandler> updateSelectedHandler => (h, e) => h.OnUpdateSelected(e);

		static IEnumerable<T> Handlers<T>(GameObject target) where T : IEventSystemHandler =>
			target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled);

		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null || !target.activeInHierarchy) return false;
			var list = Handlers<T>(target).ToList();
			foreach (var h in list) EngineLoop.Guard(() => { functor(h, eventData); return null; });
			return list.Count > 0;
		}
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			for (var t = root?.transform; t != null; t = t.parent)
				if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
			return null;
		}
		public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler => go != null && Handlers<T>(go).Any();
		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			for (var t = root?.transform; t != null; t = t.parent)
				if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
			return null;
		}
	}

	public abstract class BaseRaycaster : UIBehaviour
	{
		public abstract Camera eventCamera { get; }
		public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
		public virtual int sortOrderPriority => int.MinValue;
		public virtual int renderOrderPriority => int.MinValue;
	}

	public class PhysicsRaycaster : BaseRaycaster
	{
		public override Camera eventCamera => GetComponent<Camera>() ?? Camera.main;
		public LayerMask eventMask { get; set; } = -1;
		/// <summary>
		/// Adds nothing in this stub; Unity casts a physics ray from the event camera through the
		/// pointer position and appends each hit.
		/// </summary>
		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
	}

	public abstract class BaseInputModule : UIBehaviour
	{
		public abstract void Process();
		public virtual bool IsPointerOverGameObject(int pointerId) => false;
		public virtual bool ShouldActivateModule() => enabled && gameObject.activeInHierarchy;
		public virtual void ActivateModule() { }
		public virtual void DeactivateModule() { }
		public virtual void UpdateModule() { }
		public virtual bool IsModuleSupported() => true;
	}

	public class StandaloneInputModule : BaseInputModule
	{
		public string horizontalAxis { get; set; } = "Horizontal";
		public string verticalAxis { get; set; } = "Vertical";
		public string submitButton { get; set; } = "Submit";
		public string cancelButton { get; set; } = "Cancel";
		public bool forceModuleActive { get; set; }
		/// <summary>
		/// Empty here, and IsPointerOverGameObject is not overridden, so it stays false; Unity's
		/// module reads mouse, touch and keyboard input each frame and sends the pointer,
		/// navigation, submit and cancel events.
		/// </summary>
		public override void Process() { }
	}

	/// <summary>
	/// Has no Update in this stub, so no input module is ticked; Unity's EventSystem picks the
	/// active module and calls its Process every frame.
	/// </summary>
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> s_Systems = new List<EventSystem>();
		public static EventSystem current
		{
			get => s_Systems.Count > 0 ? s_Systems[0] : null;
			set { if (value != null) { s_Systems.Remove(value); s_Systems.Insert(0, value); } }
		}
		GameObject m_Selected;
		public bool sendNavigationEvents { get; set; } = true;
		public int pixelDragThreshold { get; set; } = 10;
		public bool alreadySelecting { get; private set; }
		public GameObject firstSelectedGameObject { get; set; }
		public GameObject currentSelectedGameObject => m_Selected;
		public GameObject lastSelectedGameObject { get; private set; }
		public BaseInputModule currentInputModule => GetComponent<BaseInputModule>();
		/// <summary>
		/// Fixed to true here; Unity tracks whether the application has focus.
		/// </summary>
		public bool isFocused => true;

		protected override void OnEnable() { base.OnEnable(); if (!s_Systems.Contains(this)) s_Systems.Add(this); }
		protected override void OnDisable() { s_Systems.Remove(this); base.OnDisable(); }

		public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			// A call made while already selecting returns silently here; Unity logs an error
			// first.
			if (alreadySelecting || selected == m_Selected) return;
			alreadySelecting = true;
			ExecuteEvents.Execute(m_Selected, pointer, ExecuteEvents.deselectHandler);
			lastSelectedGameObject = m_Selected;
			m_Selected = selected;
			ExecuteEvents.Execute(m_Selected, pointer, ExecuteEvents.selectHandler);
			alreadySelecting = false;
		}
		public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);
		public bool IsPointerOverGameObject(int pointerId) => currentInputModule != null && currentInputModule.IsPointerOverGameObject(pointerId);
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			// Results keep the order in which the raycasters and their hits come; Unity sorts them
			// after all raycasters have run, by module priority, depth and distance among other
			// keys.
			foreach (var r in Object.FindObjectsOfType<BaseRaycaster>()) r.Raycast(eventData, raycastResults);
		}
		/// <summary>
		/// Empty here; Unity gathers the BaseInputModule components on the object and picks the
		/// active one.
		/// </summary>
		public void UpdateModules() { }
	}

	/// <summary>
	/// Unlike Unity's EventTrigger, this one does not implement the update-selected, move or
	/// initialize-potential-drag handlers, so entries for those three event types are never run
	/// through ExecuteEvents.
	/// </summary>
	public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
		IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler, IScrollHandler, ISelectHandler, IDeselectHandler, ISubmitHandler, ICancelHandler
	{
		[Serializable] public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}
		List<Entry> m_Delegates;
		public List<Entry> triggers { get => m_Delegates ??= new List<Entry>(); set => m_Delegates = value; }
		public List<Entry> delegates { get => triggers; set => triggers = value; }
		void Run(EventTriggerType id, BaseEventData e) { foreach (var t in triggers.ToList()) if (t.eventID == id) t.callback?.Invoke(e); }
		public virtual void OnPointerEnter(PointerEventData e) => Run(EventTriggerType.PointerEnter, e);
		public virtual void OnPointerExit(PointerEventData e) => Run(EventTriggerType.PointerExit, e);
		public virtual void OnPointerDown(PointerEventData e) => Run(EventTriggerType.PointerDown, e);
		public virtual void OnPointerUp(PointerEventData e) => Run(EventTriggerType.PointerUp, e);
		public virtual void OnPointerClick(PointerEventData e) => Run(EventTriggerType.PointerClick, e);
		public virtual void OnBeginDrag(PointerEventData e) => Run(EventTriggerType.BeginDrag, e);
		public virtual void OnDrag(PointerEventData e) => Run(EventTriggerType.Drag, e);
		public virtual void OnEndDrag(PointerEventData e) => Run(EventTriggerType.EndDrag, e);
		public virtual void OnDrop(PointerEventData e) => Run(EventTriggerType.Drop, e);
		public virtual void OnScroll(PointerEventData e) => Run(EventTriggerType.Scroll, e);
		public virtual void OnSelect(BaseEventData e) => Run(EventTriggerType.Select, e);
		public virtual void OnDeselect(BaseEventData e) => Run(EventTriggerType.Deselect, e);
		public virtual void OnSubmit(BaseEventData e) => Run(EventTriggerType.Submit, e);
		public virtual void OnCancel(BaseEventData e) => Run(EventTriggerType.Cancel, e);
	}

	public enum EventTriggerType
	{
		PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7,
		UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14, Submit = 15, Cancel = 16
	}
}
