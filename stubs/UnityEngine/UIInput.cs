// Stands in for the Unity engine's uGUI: InputField, Dropdown and the layout components
// (layout groups, LayoutElement, ContentSizeFitter, AspectRatioFitter, LayoutRebuilder, LayoutUtility).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable, IUpdateSelectedHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, ISubmitHandler, ICanvasElement
	{
		public enum ContentType { Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5, EmailAddress = 6, Password = 7, Pin = 8, Custom = 9 }
		public enum InputType { Standard = 0, AutoCorrect = 1, Password = 2 }
		public enum CharacterValidation { None = 0, Integer = 1, Decimal = 2, Alphanumeric = 3, Name = 4, EmailAddress = 5 }
		public enum LineType { SingleLine = 0, MultiLineSubmit = 1, MultiLineNewline = 2 }
		public delegate char OnValidateInput(string text, int charIndex, char addedChar);
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class EndEditEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] protected Text m_TextComponent;
		[SerializeField] protected Graphic m_Placeholder;
		[SerializeField] protected string m_Text = "";
		protected int m_CaretPosition, m_CaretSelectPosition;
		bool m_HasFocus;
		public Text textComponent { get => m_TextComponent; set => m_TextComponent = value; }
		public Graphic placeholder { get => m_Placeholder; set => m_Placeholder = value; }
		/// <summary>
		/// Unlike Unity, where setting contentType also sets lineType, inputType,
		/// characterValidation and keyboardType to match, this stub only stores the value, so a
		/// Password content type masks the label but changes nothing else.
		/// </summary>
		public ContentType contentType { get; set; }
		public InputType inputType { get; set; }
		public LineType lineType { get; set; }
		public CharacterValidation characterValidation { get; set; }
		public TouchScreenKeyboardType keyboardType { get; set; }
		public int characterLimit { get; set; }
		public bool readOnly { get; set; }
		public bool shouldHideMobileInput { get; set; }
		public bool customCaretColor { get; set; }
		public Color caretColor { get; set; } = Color.black;
		public Color selectionColor { get; set; } = new Color(0.65f, 0.8f, 1f, 0.75f);
		public int caretWidth { get; set; } = 1;
		public float caretBlinkRate { get; set; } = 0.85f;
		public char asteriskChar { get; set; } = '*';
		public bool multiLine => lineType != LineType.SingleLine;
		public bool isFocused => m_HasFocus;
		public bool wasCanceled { get; private set; }
		/// <summary>
		/// Always null in this stub, even where Unity would open an on-screen keyboard.
		/// </summary>
		public TouchScreenKeyboard touchScreenKeyboard => null;
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		public SubmitEvent onSubmit { get; set; } = new SubmitEvent();
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public OnChangeEvent onValueChange { get => onValueChanged; set => onValueChanged = value; }
		public OnValidateInput onValidateInput { get; set; }
		public int caretPosition { get => m_CaretSelectPosition; set { selectionAnchorPosition = value; selectionFocusPosition = value; } }
		public int selectionAnchorPosition { get => m_CaretPosition; set => m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); }
		public int selectionFocusPosition { get => m_CaretSelectPosition; set => m_CaretSelectPosition = Mathf.Clamp(value, 0, m_Text.Length); }
		public string text { get => m_Text; set => SetText(value, true); }
		public void SetTextWithoutNotify(string input) => SetText(input, false);
		void SetText(string value, bool sendCallback)
		{
			value ??= "";
			if (lineType == LineType.SingleLine) value = value.Replace("\n", "").Replace("\t", "");
			if (onValidateInput != null || characterValidation != CharacterValidation.None)
			{
				var sb = new System.Text.StringBuilder();
				foreach (var ch in value) { var c = Validate(sb.ToString(), sb.Length, ch); if (c != 0) sb.Append(c); }
				value = sb.ToString();
			}
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (m_Text == value) return;
			m_Text = value;
			m_CaretPosition = Math.Min(m_CaretPosition, m_Text.Length);
			m_CaretSelectPosition = Math.Min(m_CaretSelectPosition, m_Text.Length);
			UpdateLabel();
			if (sendCallback) onValueChanged.Invoke(m_Text);
		}
		protected char Validate(string text, int pos, char ch)
		{
			if (onValidateInput != null) return onValidateInput(text, pos, ch);
			// Only Integer, Decimal and Alphanumeric are checked in this stub; Name and
			// EmailAddress let every character through, while Unity filters both.
			switch (characterValidation)
			{
				case CharacterValidation.Integer: return char.IsDigit(ch) || (ch == '-' && pos == 0) ? ch : '\0';
				case CharacterValidation.Decimal: return char.IsDigit(ch) || (ch == '.' && !text.Contains('.')) || (ch == '-' && pos == 0) ? ch : '\0';
				case CharacterValidation.Alphanumeric: return char.IsLetterOrDigit(ch) && ch < 128 ? ch : '\0';
				default: return ch;
			}
		}
		public void ForceLabelUpdate() => UpdateLabel();
		protected void UpdateLabel()
		{
			if (m_TextComponent != null)
				m_TextComponent.text = inputType == InputType.Password || contentType == ContentType.Password ? new string(asteriskChar, m_Text.Length) : m_Text;
			if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
		}
		/// <summary>
		/// Focus starts at once and without checks in this stub; Unity returns early without a text
		/// component or font, or when inactive or not interactable, and otherwise activates on the
		/// next update.
		/// </summary>
		public void ActivateInputField() { m_HasFocus = true; wasCanceled = false; }
		public void DeactivateInputField()
		{
			if (!m_HasFocus) return;
			m_HasFocus = false;
			onEndEdit.Invoke(m_Text);
		}
		public void MoveTextEnd(bool shift) { if (shift) m_CaretSelectPosition = m_Text.Length; else caretPosition = m_Text.Length; }
		public void MoveTextStart(bool shift) { if (shift) m_CaretSelectPosition = 0; else caretPosition = 0; }
		protected override void OnEnable() { base.OnEnable(); UpdateLabel(); }
		protected override void OnDisable() { m_HasFocus = false; base.OnDisable(); }
		public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
		public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
		public override void OnPointerDown(PointerEventData eventData) { base.OnPointerDown(eventData); if (IsInteractable()) ActivateInputField(); }
		public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) ActivateInputField(); }
		/// <summary>
		/// When the field is inactive or not interactable, this stub falls to the else branch and
		/// fires onSubmit, where Unity returns without doing anything.
		/// </summary>
		public virtual void OnSubmit(BaseEventData eventData) { if (IsActive() && IsInteractable() && !isFocused) ActivateInputField(); else { onSubmit.Invoke(m_Text); DeactivateInputField(); } }
		/// <summary>
		/// Empty in this stub, so key presses never reach the field: text changes only through text
		/// or SetTextWithoutNotify, and no caret or selection is drawn.
		/// </summary>
		public virtual void OnUpdateSelected(BaseEventData eventData) { }
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }
		public virtual void Rebuild(CanvasUpdate update) { }
		public virtual void LayoutComplete() { }
		public virtual void GraphicUpdateComplete() { }
		protected void SendOnValueChanged() => onValueChanged.Invoke(m_Text);
		protected void SendOnSubmit() => onEndEdit.Invoke(m_Text);
	}

	[RequireComponent(typeof(RectTransform))]
	public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
	{
		protected internal class DropdownItem : MonoBehaviour, IPointerEnterHandler, ICancelHandler
		{
			[SerializeField] Text m_Text;
			[SerializeField] Image m_Image;
			[SerializeField] RectTransform m_RectTransform;
			[SerializeField] Toggle m_Toggle;
			public Text text { get => m_Text; set => m_Text = value; }
			public Image image { get => m_Image; set => m_Image = value; }
			public RectTransform rectTransform { get => m_RectTransform; set => m_RectTransform = value; }
			public Toggle toggle { get => m_Toggle; set => m_Toggle = value; }
			public virtual void OnPointerEnter(PointerEventData eventData) => EventSystem.current?.SetSelectedGameObject(gameObject);
			public virtual void OnCancel(BaseEventData eventData) => GetComponentInParent<Dropdown>()?.Hide();
		}
		[Serializable]
		public class OptionData
		{
			[SerializeField] string m_Text;
			[SerializeField] Sprite m_Image;
			public OptionData() { }
			public OptionData(string text) { m_Text = text; }
			public OptionData(Sprite image) { m_Image = image; }
			public OptionData(string text, Sprite image) { m_Text = text; m_Image = image; }
			public string text { get => m_Text; set => m_Text = value; }
			public Sprite image { get => m_Image; set => m_Image = value; }
		}
		[Serializable]
		public class OptionDataList
		{
			[SerializeField] List<OptionData> m_Options = new List<OptionData>();
			public List<OptionData> options { get => m_Options; set => m_Options = value; }
		}
		[Serializable] public class DropdownEvent : UnityEvent<int> { }

		[SerializeField] RectTransform m_Template;
		[SerializeField] Text m_CaptionText, m_ItemText;
		[SerializeField] Image m_CaptionImage, m_ItemImage;
		[SerializeField] int m_Value;
		[SerializeField] OptionDataList m_Options = new OptionDataList();
		[SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();
		GameObject m_Dropdown, m_Blocker;
		readonly List<DropdownItem> m_Items = new List<DropdownItem>();

		public RectTransform template { get => m_Template; set { m_Template = value; RefreshShownValue(); } }
		public Text captionText { get => m_CaptionText; set { m_CaptionText = value; RefreshShownValue(); } }
		public Image captionImage { get => m_CaptionImage; set { m_CaptionImage = value; RefreshShownValue(); } }
		public Text itemText { get => m_ItemText; set => m_ItemText = value; }
		public Image itemImage { get => m_ItemImage; set => m_ItemImage = value; }
		public float alphaFadeSpeed { get; set; } = 0.15f;
		public List<OptionData> options { get => m_Options.options; set { m_Options.options = value; RefreshShownValue(); } }
		public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
		public int value { get => m_Value; set => Set(value, true); }
		public bool IsExpanded => m_Dropdown != null;
		public void SetValueWithoutNotify(int input) => Set(input, false);
		void Set(int v, bool sendCallback)
		{
			if (Application.isPlaying && (v == m_Value || options.Count == 0)) return;
			m_Value = Mathf.Clamp(v, 0, options.Count - 1);
			RefreshShownValue();
			if (sendCallback) m_OnValueChanged.Invoke(m_Value);
		}
		public void RefreshShownValue()
		{
			var data = options.Count > 0 && m_Value >= 0 && m_Value < options.Count ? options[m_Value] : new OptionData();
			if (m_CaptionText != null) m_CaptionText.text = data.text ?? "";
			if (m_CaptionImage != null) { m_CaptionImage.sprite = data.image; m_CaptionImage.enabled = data.image != null; }
		}
		public void AddOptions(List<OptionData> o) { options.AddRange(o); RefreshShownValue(); }
		public void AddOptions(List<string> o) { options.AddRange(o.Select(s => new OptionData(s))); RefreshShownValue(); }
		public void AddOptions(List<Sprite> o) { options.AddRange(o.Select(s => new OptionData(s))); RefreshShownValue(); }
		public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }

		public virtual void OnPointerClick(PointerEventData eventData) => Show();
		public virtual void OnSubmit(BaseEventData eventData) => Show();
		public virtual void OnCancel(BaseEventData eventData) => Hide();

		// Opens the list: copies the template, makes one item per option and wires each item's toggle.
		public void Show()
		{
			if (!IsActive() || !IsInteractable() || m_Dropdown != null || m_Template == null) return;
			var rootCanvas = GetComponentInParent<Canvas>()?.rootCanvas;
			m_Dropdown = CreateDropdownList(m_Template.gameObject);
			m_Dropdown.name = "Dropdown List";
			m_Dropdown.SetActive(true);
			var itemTemplate = m_Dropdown.GetComponentInChildren<DropdownItem>(true);
			if (itemTemplate == null) return;
			itemTemplate.gameObject.SetActive(true);
			m_Items.Clear();
			for (int i = 0; i < options.Count; i++)
			{
				var item = CreateItem(itemTemplate);
				item.gameObject.SetActive(true);
				item.gameObject.name = "Item " + i + (options[i].text != null ? ": " + options[i].text : "");
				if (item.text != null) item.text.text = options[i].text;
				if (item.image != null) { item.image.sprite = options[i].image; item.image.enabled = options[i].image != null; }
				if (item.toggle != null)
				{
					item.toggle.isOn = i == value;
					int index = i;
					item.toggle.onValueChanged.AddListener(on => { if (on) OnSelectItem(index); });
				}
				m_Items.Add(item);
			}
			itemTemplate.gameObject.SetActive(false);
			if (rootCanvas != null) m_Blocker = CreateBlocker(rootCanvas);
		}
		void OnSelectItem(int index)
		{
			value = index;
			Hide();
		}
		public void Hide()
		{
			// The list is destroyed at once here, where Unity fades it out over alphaFadeSpeed and
			// destroys it afterwards.
			if (m_Dropdown != null) { DestroyDropdownList(m_Dropdown); m_Dropdown = null; }
			if (m_Blocker != null) { DestroyBlocker(m_Blocker); m_Blocker = null; }
			m_Items.Clear();
			Select();
		}
		protected virtual GameObject CreateBlocker(Canvas rootCanvas)
		{
			var blocker = new GameObject("Blocker", typeof(RectTransform));
			blocker.transform.SetParent(rootCanvas.transform, false);
			var button = blocker.AddComponent<Button>();
			button.onClick.AddListener(Hide);
			return blocker;
		}
		protected virtual void DestroyBlocker(GameObject blocker) => Destroy(blocker);
		protected virtual GameObject CreateDropdownList(GameObject template) => (GameObject)Instantiate(template, template.transform.parent, false);
		protected virtual void DestroyDropdownList(GameObject dropdownList) => Destroy(dropdownList);
		protected virtual DropdownItem CreateItem(DropdownItem itemTemplate) => (DropdownItem)Instantiate(itemTemplate, itemTemplate.transform.parent, false);
		protected virtual void DestroyItem(DropdownItem item) { }
	}

	public interface ILayoutElement
	{
		void CalculateLayoutInputHorizontal();
		void CalculateLayoutInputVertical();
		float minWidth { get; }
		float preferredWidth { get; }
		float flexibleWidth { get; }
		float minHeight { get; }
		float preferredHeight { get; }
		float flexibleHeight { get; }
		int layoutPriority { get; }
	}
	public interface ILayoutController { void SetLayoutHorizontal(); void SetLayoutVertical(); }
	public interface ILayoutGroup : ILayoutController { }
	public interface ILayoutSelfController : ILayoutController { }
	public interface ILayoutIgnorer { bool ignoreLayout { get; } }

	[RequireComponent(typeof(RectTransform))]
	public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
	{
		public virtual bool ignoreLayout { get; set; }
		public virtual float minWidth { get; set; } = -1;
		public virtual float minHeight { get; set; } = -1;
		public virtual float preferredWidth { get; set; } = -1;
		public virtual float preferredHeight { get; set; } = -1;
		public virtual float flexibleWidth { get; set; } = -1;
		public virtual float flexibleHeight { get; set; } = -1;
		public virtual int layoutPriority { get; set; } = 1;
		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
	}

	public static class LayoutUtility
	{
		/// <summary>
		/// Takes the largest non-negative value over all enabled elements and ignores
		/// layoutPriority, where Unity counts only the elements with the highest priority.
		/// </summary>
		static float Get(RectTransform rect, Func<ILayoutElement, float> f, float fallback)
		{
			if (rect == null) return 0;
			float best = -1;
			foreach (var e in rect.GetComponents<ILayoutElement>())
			{
				if (e is Behaviour b && !b.isActiveAndEnabled) continue;
				float v = f(e);
				if (v >= 0) best = Math.Max(best, v);
			}
			return best >= 0 ? best : fallback;
		}
		public static float GetMinWidth(RectTransform rect) => Get(rect, e => e.minWidth, 0);
		public static float GetMinHeight(RectTransform rect) => Get(rect, e => e.minHeight, 0);
		/// <summary>
		/// When no element sets a preferred size, this stub falls back to the rect's current width
		/// or height, while Unity falls back to 0 and also never returns less than the minimum
		/// size.
		/// </summary>
		public static float GetPreferredWidth(RectTransform rect) => Get(rect, e => e.preferredWidth, rect != null ? rect.rect.width : 0);
		public static float GetPreferredHeight(RectTransform rect) => Get(rect, e => e.preferredHeight, rect != null ? rect.rect.height : 0);
		public static float GetFlexibleWidth(RectTransform rect) => Get(rect, e => e.flexibleWidth, 0);
		public static float GetFlexibleHeight(RectTransform rect) => Get(rect, e => e.flexibleHeight, 0);
		public static float GetPreferredSize(RectTransform rect, int axis) => axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect);
		public static float GetMinSize(RectTransform rect, int axis) => axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect);
	}

	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
	{
		[SerializeField] protected RectOffset m_Padding = new RectOffset();
		[SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;
		public RectOffset padding { get => m_Padding; set { m_Padding = value; SetDirty(); } }
		public TextAnchor childAlignment { get => m_ChildAlignment; set { m_ChildAlignment = value; SetDirty(); } }
		protected RectTransform rectTransform => transform as RectTransform;
		protected List<RectTransform> rectChildren => transform.Cast<Transform>().OfType<RectTransform>()
			.Where(c => c.gameObject.activeInHierarchy && !c.GetComponents<ILayoutIgnorer>().Any(i => i.ignoreLayout)).ToList();
		/// <summary>
		/// Fixed values in this stub, where Unity reports the totals it gathers from the children;
		/// preferred sizes come only from the last SetLayout pass, since
		/// CalculateLayoutInputHorizontal is empty.
		/// </summary>
		public virtual float minWidth => 0;
		public virtual float preferredWidth => m_PreferredSize.x;
		public virtual float flexibleWidth => -1;
		public virtual float minHeight => 0;
		public virtual float preferredHeight => m_PreferredSize.y;
		public virtual float flexibleHeight => -1;
		public virtual int layoutPriority => 0;
		protected Vector2 m_PreferredSize;
		public virtual void CalculateLayoutInputHorizontal() { }
		public abstract void CalculateLayoutInputVertical();
		public abstract void SetLayoutHorizontal();
		public abstract void SetLayoutVertical();
		/// <summary>
		/// Empty here, so changing padding or alignment does not schedule a relayout as it does in
		/// Unity; only a later SetLayout call applies it.
		/// </summary>
		protected void SetDirty() { }
		protected void SetChildAlongAxis(RectTransform rect, int axis, float pos) => SetChildAlongAxis(rect, axis, pos, rect.sizeDelta[axis]);
		protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
		{
			if (rect == null) return;
			var amin = rect.anchorMin; var amax = rect.anchorMax; amin[axis] = 0; amax[axis] = 0;
			if (axis == 1) { amin.y = amax.y = 1; }
			rect.anchorMin = amin; rect.anchorMax = amax;
			var sd = rect.sizeDelta; sd[axis] = size; rect.sizeDelta = sd;
			var p = rect.anchoredPosition;
			p[axis] = axis == 0 ? pos + size * rect.pivot[axis] : -pos - size * (1f - rect.pivot[axis]);
			rect.anchoredPosition = p;
		}
		protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
		{
			float required = requiredSpaceWithoutPadding + (axis == 0 ? padding.horizontal : padding.vertical);
			float available = rectTransform.rect.size[axis];
			float align = axis == 0 ? ((int)childAlignment % 3) * 0.5f : ((int)childAlignment / 3) * 0.5f;
			return (axis == 0 ? padding.left : padding.top) + (available - required) * align;
		}
		protected override void OnEnable() { base.OnEnable(); SetDirty(); }
		protected override void OnRectTransformDimensionsChange() { SetDirty(); }
		protected virtual void OnTransformChildrenChanged() { SetDirty(); }
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		[SerializeField] protected float m_Spacing;
		public float spacing { get => m_Spacing; set => m_Spacing = value; }
		public bool childForceExpandWidth { get; set; } = true;
		public bool childForceExpandHeight { get; set; } = true;
		public bool childControlWidth { get; set; } = true;
		public bool childControlHeight { get; set; } = true;
		public bool childScaleWidth { get; set; }
		public bool childScaleHeight { get; set; }
		public bool reverseArrangement { get; set; }
		// Places the children one after another along the axis, each at its preferred (or current) size.
		protected void SetChildrenAlongAxis(int axis, bool isVertical)
		{
			var children = rectChildren;
			// Along the stacking axis every child gets exactly its preferred or current size:
			// childForceExpand, flexible and minimum sizes, childScale and reverseArrangement are
			// all ignored here, unlike Unity, which hands out spare space.
			if (axis == (isVertical ? 1 : 0))
			{
				float total = 0;
				var sizes = children.Select(c => childControl(axis) ? LayoutUtility.GetPreferredSize(c, axis) : c.sizeDelta[axis]).ToList();
				total = sizes.Sum() + spacing * Math.Max(0, children.Count - 1);
				float pos = GetStartOffset(axis, total);
				for (int i = 0; i < children.Count; i++)
				{
					SetChildAlongAxis(children[i], axis, pos, sizes[i]);
					pos += sizes[i] + spacing;
				}
				var ps = m_PreferredSize; ps[axis] = total + (axis == 0 ? padding.horizontal : padding.vertical); m_PreferredSize = ps;
			}
			else
			{
				float inner = rectTransform.rect.size[axis] - (axis == 0 ? padding.horizontal : padding.vertical);
				float max = 0;
				foreach (var c in children)
				{
					float size = childControl(axis) ? (childForceExpand(axis) ? inner : LayoutUtility.GetPreferredSize(c, axis)) : c.sizeDelta[axis];
					max = Math.Max(max, size);
					SetChildAlongAxis(c, axis, GetStartOffset(axis, size), size);
				}
				var ps = m_PreferredSize; ps[axis] = max + (axis == 0 ? padding.horizontal : padding.vertical); m_PreferredSize = ps;
			}
		}
		bool childControl(int axis) => axis == 0 ? childControlWidth : childControlHeight;
		bool childForceExpand(int axis) => axis == 0 ? childForceExpandWidth : childForceExpandHeight;
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		public override void CalculateLayoutInputVertical() { }
		public override void SetLayoutHorizontal() => SetChildrenAlongAxis(0, false);
		public override void SetLayoutVertical() => SetChildrenAlongAxis(1, false);
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		public override void CalculateLayoutInputVertical() { }
		public override void SetLayoutHorizontal() => SetChildrenAlongAxis(0, true);
		public override void SetLayoutVertical() => SetChildrenAlongAxis(1, true);
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
		public enum Axis { Horizontal = 0, Vertical = 1 }
		public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }
		public Corner startCorner { get; set; }
		public Axis startAxis { get; set; }
		public Vector2 cellSize { get; set; } = new Vector2(100, 100);
		public Vector2 spacing { get; set; }
		public Constraint constraint { get; set; }
		public int constraintCount { get; set; } = 2;
		int Columns(int count)
		{
			if (constraint == Constraint.FixedColumnCount) return Math.Max(1, constraintCount);
			if (constraint == Constraint.FixedRowCount) return Math.Max(1, (count + constraintCount - 1) / Math.Max(1, constraintCount));
			float w = rectTransform.rect.width - padding.horizontal + spacing.x + 0.001f;
			return Math.Max(1, (int)Math.Floor(w / (cellSize.x + spacing.x)));
		}
		public override void CalculateLayoutInputVertical() { }
		public override void SetLayoutHorizontal() => Place();
		public override void SetLayoutVertical() => Place();
		// Puts the children in cells, row by row (or column by column) from the start corner.
		void Place()
		{
			var children = rectChildren;
			int cols = Columns(children.Count), rows = Math.Max(1, (children.Count + cols - 1) / cols);
			if (startAxis == Axis.Vertical) { rows = constraint == Constraint.FixedRowCount ? Math.Max(1, constraintCount) : rows; cols = Math.Max(1, (children.Count + rows - 1) / rows); }
			var req = new Vector2(cols * cellSize.x + (cols - 1) * spacing.x, rows * cellSize.y + (rows - 1) * spacing.y);
			float sx = GetStartOffset(0, req.x), sy = GetStartOffset(1, req.y);
			for (int i = 0; i < children.Count; i++)
			{
				int x, y;
				if (startAxis == Axis.Horizontal) { x = i % cols; y = i / cols; } else { x = i / rows; y = i % rows; }
				if ((int)startCorner % 2 == 1) x = cols - 1 - x;
				if ((int)startCorner / 2 == 1) y = rows - 1 - y;
				SetChildAlongAxis(children[i], 0, sx + (cellSize.x + spacing.x) * x, cellSize.x);
				SetChildAlongAxis(children[i], 1, sy + (cellSize.y + spacing.y) * y, cellSize.y);
			}
			m_PreferredSize = req + new Vector2(padding.horizontal, padding.vertical);
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
	{
		public enum FitMode { Unconstrained = 0, MinSize = 1, PreferredSize = 2 }
		public FitMode horizontalFit { get; set; }
		public FitMode verticalFit { get; set; }
		public virtual void SetLayoutHorizontal() => Fit(0, horizontalFit);
		public virtual void SetLayoutVertical() => Fit(1, verticalFit);
		void Fit(int axis, FitMode mode)
		{
			if (mode == FitMode.Unconstrained) return;
			var rt = (RectTransform)transform;
			float size = mode == FitMode.MinSize ? LayoutUtility.GetMinSize(rt, axis) : LayoutUtility.GetPreferredSize(rt, axis);
			rt.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, size);
		}
		protected void SetDirty() { }
	}

	[RequireComponent(typeof(RectTransform))]
	public class AspectRatioFitter : UIBehaviour, ILayoutSelfController
	{
		public enum AspectMode { None = 0, WidthControlsHeight = 1, HeightControlsWidth = 2, FitInParent = 3, EnvelopeParent = 4 }
		AspectMode m_AspectMode;
		float m_AspectRatio = 1;
		public AspectMode aspectMode { get => m_AspectMode; set { m_AspectMode = value; UpdateRect(); } }
		// Width over height; setting it resizes the rect at once, as the engine does on change.
		public float aspectRatio { get => m_AspectRatio; set { m_AspectRatio = value; UpdateRect(); } }
		public virtual void SetLayoutHorizontal() { }
		public virtual void SetLayoutVertical() { }
		/// <summary>
		/// Runs only when aspectMode or aspectRatio is set; Unity also refits on enable and when
		/// the rect changes size. For the parent modes this stub keeps the current anchors, where
		/// Unity stretches them to the parent.
		/// </summary>
		void UpdateRect()
		{
			var rt = transform as RectTransform;
			if (rt == null || m_AspectRatio <= 0) return;
			var size = rt.rect.size;
			switch (m_AspectMode)
			{
				case AspectMode.WidthControlsHeight: rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.x / m_AspectRatio); break;
				case AspectMode.HeightControlsWidth: rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.y * m_AspectRatio); break;
				case AspectMode.FitInParent:
				case AspectMode.EnvelopeParent:
					var parent = rt.parent as RectTransform;
					if (parent == null) return;
					var ps = parent.rect.size;
					bool byWidth = (ps.y * m_AspectRatio < ps.x) == (m_AspectMode == AspectMode.EnvelopeParent);
					float w = byWidth ? ps.x : ps.y * m_AspectRatio, h = byWidth ? ps.x / m_AspectRatio : ps.y;
					rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, w);
					rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, h);
					break;
			}
		}
	}

	public class LayoutRebuilder
	{
		// Lays the rect's subtree out at once: children first, then the rect itself, horizontal then vertical.
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
			if (layoutRoot == null) return;
			// Each child's subtree is laid out in full, SetLayout calls included, before this rect
			// sets that child's size, whereas Unity first gathers inputs bottom-up and then sets
			// layouts top-down, horizontal before vertical.
			foreach (Transform c in layoutRoot) if (c is RectTransform rc && rc.gameObject.activeInHierarchy) ForceRebuildLayoutImmediate(rc);
			foreach (var e in layoutRoot.GetComponents<ILayoutElement>()) { e.CalculateLayoutInputHorizontal(); e.CalculateLayoutInputVertical(); }
			foreach (var c in layoutRoot.GetComponents<ILayoutController>()) if (!(c is Behaviour b) || b.isActiveAndEnabled) c.SetLayoutHorizontal();
			foreach (var c in layoutRoot.GetComponents<ILayoutController>()) if (!(c is Behaviour b) || b.isActiveAndEnabled) c.SetLayoutVertical();
		}
		/// <summary>
		/// Rebuilds at once in this stub; Unity only queues the rect for the next canvas update.
		/// </summary>
		public static void MarkLayoutForRebuild(RectTransform rect) => ForceRebuildLayoutImmediate(rect);
	}
}
