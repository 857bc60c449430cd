/*
 * Drives keyboard navigation over a list of GameObjects. The focused instance reads the arrow,
 * Return and Escape keys once per frame, moves the selection, and sends submit or cancel to the
 * enclosing window. Each instance lives on its own GameObject created under an owner window and
 * registers with UIFocusManager, which decides whether its Update acts. OnDestroy unregisters it.
 * A move first checks per-object links, then falls back to list order (Step) or on-screen distance
 * (Nearest), depending on the mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ウインドウ内のキー操作によるフォーカス移動.
/// 並べたオブジェクトの間を OperationMode に従って移動し、決定・キャンセルをウインドウへ伝える.
/// </summary>
public class UIFocusableComponent : MonoBehaviour
{
	/// <summary>キーによる既定の移動方法.</summary>
	public enum OperationMode
	{
		/// <summary>上下左右とも、画面上でその方向にある一番近いものへ.</summary>
		NORMAL,
		/// <summary>上下キーで並び順の前後へ.</summary>
		VERTICAL,
		/// <summary>左右キーで並び順の前後へ.</summary>
		HORIZONTAL,
		/// <summary>既定の移動なし. AddItemLinkElem の指定だけで動く.</summary>
		NONE,
		/// <summary>このウインドウだけのフォーカス. 移動は NORMAL と同じ.</summary>
		EXCLUSIVE,
		/// <summary>選んだものを OnCursorMoveAction へ伝える. 移動は NORMAL と同じ.</summary>
		SELECT_CALLBACK,
		/// <summary>ボタンを並べたもの. 移動は NORMAL と同じ.</summary>
		BUTTON,
		/// <summary>ボタンだけを並べたウインドウ (閉じる・一覧など). 移動は NORMAL と同じ.</summary>
		ButtonOnly,
	}

	public enum PadInputDir
	{
		UP,
		DOWN,
		LEFT,
		RIGHT,
	}

	/// <summary>ウインドウの閉じるボタンのオブジェクト名.</summary>
	public const string CLOSE_GO_NAME = "Closebutton";

	/// <summary>
	/// Navigable objects in order. Nulls are never stored, but entries may later be destroyed or
	/// deactivated, and IsMovable filters those out.
	/// </summary>
	private readonly List<GameObject> m_Parts = new List<GameObject>();
	private readonly List<UIFocusableItemLinkElem> m_LinkElems = new List<UIFocusableItemLinkElem>();
	private OperationMode m_Mode;
	private bool m_Loop;
	/// <summary>
	/// May be null when nothing is selectable, and need not be in m_Parts when set through
	/// SelectObject.
	/// </summary>
	private GameObject m_Selected;
	private GameObject m_CancelButton;

	/// <summary>キャンセルキーの処理. 無い時はキャンセルボタンへ移り、そこで押すとウインドウの戻る処理.</summary>
	public Action onCancelKeyAction;
	/// <summary>決定キーの処理. 無い時は選択中のオブジェクトの決定をウインドウへ送る.</summary>
	public Action<GameObject> onSubmitKeyAction;
	/// <summary>選択が移った時.</summary>
	public Action<GameObject> OnCursorMoveAction;
	/// <summary>true を返す選択中オブジェクトからは既定の移動をしない.</summary>
	public Func<GameObject, bool> defaultMoveIgnoreCond;
	/// <summary>既定の移動をしない.</summary>
	public bool disableDefaultMove;
	/// <summary>左右キーの既定の移動をしない.</summary>
	public bool disableDefaultLRMove;
	/// <summary>コライダーが無効なオブジェクトへも移る.</summary>
	public bool enableDisabledColMove;

	public GameObject selectedObject
	{
		get { return m_Selected; }
		// Setting goes through SelectObject, so OnCursorMoveAction fires for a non-null value.
		set { SelectObject(value); }
	}

	/// <summary>オブジェクトを並べてフォーカスを作り、owner の下の自分のオブジェクトでキー入力を受ける.</summary>
	public static UIFocusableComponent CreateAndSetFocus(IEnumerable<GameObject> parts, OperationMode mode, GameObject owner, bool loop = false)
	{
		var component = Create(parts, mode, owner, loop, null, true);
		// Pushed to the top of the focus list, so this component takes key input for as long as it
		// stays the newest active entry.
		UIFocusManager.RequestFocus(component);
		return component;
	}

	/// <summary>
	/// オブジェクトを並べてフォーカスを作る. 呼ぶごとに owner の下に新しいオブジェクトを作って付ける
	/// (一つのウインドウに幾つも持て、そのオブジェクトごと消したり隠したりできる). キー入力は UIFocusManager.RequestFocus で受ける.
	/// </summary>
	public static UIFocusableComponent Create(IEnumerable<GameObject> parts, OperationMode mode, GameObject owner, bool loop, UIDraggablePanel draggablePanel, bool selectFirst)
	{
		// The component is added to a fresh object named after the type. Destroying that object
		// removes the focus and, through OnDestroy, its registration.
		var component = new GameObject(typeof(UIFocusableComponent).Name).AddComponent<UIFocusableComponent>();
		// The parent matters. CheckEXInput uses transform.parent as the window key for the back
		// key, and Submit and Cancel find the window with GetComponentInParent.
		component.transform.SetParent(owner.transform, false);
		component.m_Mode = mode;
		component.m_Loop = loop;
		// On a new component m_Selected is null, so both selectFirst values end up selecting the
		// first movable part.
		component.SetParts(parts, selectFirst);
		return component;
	}

	/// <summary>並べるオブジェクトを入れ替える.</summary>
	public void SetParts(IEnumerable<GameObject> parts, bool selectFirst)
	{
		m_Parts.Clear();
		if (parts != null)
		{
			foreach (var part in parts)
			{
				if (part != null)
				{
					m_Parts.Add(part);
				}
			}
		}
		// Contains(null) is false because nulls are skipped, so a null selection is always reset.
		// A kept selection survives only if it is still listed.
		if (selectFirst || !m_Parts.Contains(m_Selected))
		{
			SelectReset();
		}
	}

	/// <summary>オブジェクトを並びの最後に足す (選択はそのまま).</summary>
	public void Add(GameObject part)
	{
		if (part != null && !m_Parts.Contains(part))
		{
			m_Parts.Add(part);
		}
	}

	/// <summary>選択を先頭に戻す.</summary>
	public void SelectReset()
	{
		// Cleared first so that, when no part is movable, the selection stays null instead of
		// pointing at an old object.
		m_Selected = null;
		foreach (var part in m_Parts)
		{
			if (IsMovable(part))
			{
				SelectObject(part);
				return;
			}
		}
	}

	public void SelectObject(GameObject obj, bool notify = true)
	{
		m_Selected = obj;
		// Selecting null clears the selection without calling back.
		if (notify && OnCursorMoveAction != null && obj != null)
		{
			OnCursorMoveAction(obj);
		}
	}

	/// <summary>並びにあって選べる時だけ選ぶ.</summary>
	public bool SelectObjectWithCheck(GameObject obj)
	{
		if (!m_Parts.Contains(obj) || !IsMovable(obj))
		{
			return false;
		}
		SelectObject(obj);
		return true;
	}

	/// <summary>キャンセルキーで最初に移る先(閉じるボタン等).</summary>
	public void SetCancelButtonChange(GameObject cancelButton)
	{
		m_CancelButton = cancelButton;
	}

	public void AddItemLinkElem(UIFocusableItemLinkElem elem)
	{
		// At most one link per target. A new entry for the same target replaces the old one in
		// full, dropping any directions it leaves null.
		m_LinkElems.RemoveAll(e => e.target == elem.target);
		m_LinkElems.Add(elem);
	}

	public void ResetItemLinkElem()
	{
		m_LinkElems.Clear();
	}

	/// <summary>target から dir へ移る先を書き換える.</summary>
	public void UpdateItemLinkElem(GameObject target, PadInputDir dir, GameObject to)
	{
		var elem = m_LinkElems.Find(e => e.target == target);
		if (elem == null)
		{
			// A new entry starts with every direction null, meaning default movement, before the
			// one direction is set.
			elem = new UIFocusableItemLinkElem(target, null, null);
			m_LinkElems.Add(elem);
		}
		elem.Set(dir, to);
	}

	/// <summary>target から左右上下へ移る先をまとめて書き換える (null の方向は既定の移動).</summary>
	public void UpdateItemLinkElem(GameObject target, GameObject left, GameObject right, GameObject up, GameObject down)
	{
		// The element constructor takes up, down, right, left, in a different order from this
		// method. Any previous entry for target is replaced.
		AddItemLinkElem(new UIFocusableItemLinkElem(target, up, down, right, left));
	}

	/// <summary>破棄されたオブジェクトの指定を取り除く.</summary>
	public void RemoveOwnerNullLinkElement()
	{
		m_LinkElems.RemoveAll(e => e.target == null);
	}

	/// <summary>方向キー一回分の移動. 移った時 true.</summary>
	public bool Move(PadInputDir dir)
	{
		// With nothing selected, a key press only selects the first movable part, without moving
		// in dir. It returns true if such a part was found.
		if (m_Selected == null)
		{
			SelectReset();
			return m_Selected != null;
		}

		var elem = m_LinkElems.Find(e => e.target == m_Selected);
		var linked = elem != null ? elem.Get(dir) : null;
		// A link wins even when default movement is disabled, and its target is not checked with
		// IsMovable.
		if (linked != null)
		{
			SelectObject(linked);
			return true;
		}

		// defaultMoveIgnoreCond is asked only about the current selection.
		if (disableDefaultMove || (defaultMoveIgnoreCond != null && defaultMoveIgnoreCond(m_Selected)))
		{
			return false;
		}
		bool lr = dir == PadInputDir.LEFT || dir == PadInputDir.RIGHT;
		if (lr && disableDefaultLRMove)
		{
			return false;
		}

		GameObject next = null;
		// NONE has no case, so next stays null and only links can move it. VERTICAL ignores left
		// and right, and HORIZONTAL ignores up and down.
		switch (m_Mode)
		{
			case OperationMode.VERTICAL:
				if (!lr)
				{
					next = Step(dir == PadInputDir.DOWN ? 1 : -1);
				}
				break;
			case OperationMode.HORIZONTAL:
				if (lr)
				{
					next = Step(dir == PadInputDir.RIGHT ? 1 : -1);
				}
				break;
			case OperationMode.NORMAL:
			case OperationMode.EXCLUSIVE:
			case OperationMode.SELECT_CALLBACK:
			case OperationMode.BUTTON:
			case OperationMode.ButtonOnly:
				next = Nearest(dir);
				break;
		}
		if (next == null)
		{
			return false;
		}
		SelectObject(next);
		return true;
	}

	/// <summary>決定キー.</summary>
	public void Submit()
	{
		if (onSubmitKeyAction != null)
		{
			// A custom handler replaces the default entirely and can receive null.
			onSubmitKeyAction(m_Selected);
			return;
		}
		if (m_Selected == null)
		{
			return;
		}
		var redirect = m_Selected.GetComponent<UiComponentControl>();
		// The selected object's own UiComponentControl target is preferred. Otherwise the nearest
		// UiPanelControl above this focus object is used, normally the owner window.
		var panel = redirect != null && redirect.panelControll != null ? redirect.panelControll : GetComponentInParent<UiPanelControl>();
		if (panel != null)
		{
			panel.OnChildSubmit(m_Selected);
		}
	}

	/// <summary>キャンセルキー.</summary>
	public void Cancel()
	{
		if (onCancelKeyAction != null)
		{
			onCancelKeyAction();
			return;
		}
		// The first press moves to the cancel button. A press while it is already selected falls
		// through to the window's back handling.
		if (m_CancelButton != null && m_Selected != m_CancelButton)
		{
			SelectObject(m_CancelButton);
			return;
		}
		var panel = GetComponentInParent<UiPanelControl>();
		if (panel != null)
		{
			panel.OnBackKey();
		}
	}

	/// <summary>フォーカス中の毎フレームのキー入力の処理. 無い時は CheckEXInput.</summary>
	public Action CheckExInputAction;

	/// <summary>このフレームに方向キーで選択が移ったかどうか.</summary>
	public bool CurAxis { get; private set; }

	/// <summary>最後に方向キーで移った向きが上/下か.</summary>
	public bool isUp { get; private set; }
	public bool isDown { get; private set; }

	private void Update()
	{
		// Reset every frame, even when not focused, so it is true only in the frame of a
		// successful move.
		CurAxis = false;
		// Every instance runs Update, but only the one UIFocusManager reports reads keys.
		if (UIFocusManager.NowFocusComponent != this)
		{
			return;
		}
		if (CheckExInputAction != null)
		{
			CheckExInputAction();
		}
		else
		{
			CheckEXInput();
		}
	}

	/// <summary>方向・決定・キャンセルのキー入力を見て、移動・決定・キャンセルを行う.</summary>
	public void CheckEXInput()
	{
		// The else-if chain allows at most one action per frame: arrows first, then Return, then
		// Escape. Escape is claimed with the parent object, the owner window, so other focus
		// components under the same owner still pass IsBackKeyDown in that frame.
		if (Input.GetKeyDown(KeyCode.UpArrow)) MoveByKey(PadInputDir.UP);
		else if (Input.GetKeyDown(KeyCode.DownArrow)) MoveByKey(PadInputDir.DOWN);
		else if (Input.GetKeyDown(KeyCode.LeftArrow)) MoveByKey(PadInputDir.LEFT);
		else if (Input.GetKeyDown(KeyCode.RightArrow)) MoveByKey(PadInputDir.RIGHT);
		else if (Input.GetKeyDown(KeyCode.Return)) Submit();
		else if (UIFocusManager.TakeBackKey(transform.parent.gameObject)) Cancel();
	}

	private void MoveByKey(PadInputDir dir)
	{
		if (Move(dir))
		{
			CurAxis = true;
			// These keep the direction of the last successful move. A left or right move sets both
			// false.
			isUp = dir == PadInputDir.UP;
			isDown = dir == PadInputDir.DOWN;
		}
	}

	private void OnDestroy()
	{
		// Unregisters so the manager's list no longer holds this component.
		UIFocusManager.RemoveFocus(this);
	}

	private bool IsMovable(GameObject obj)
	{
		if (obj == null || !obj.activeInHierarchy)
		{
			return false;
		}
		if (!enableDisabledColMove)
		{
			// Only a 3D Collider is checked, so an object without one counts as movable.
			var col = obj.GetComponent<Collider>();
			if (col != null && !col.enabled)
			{
				return false;
			}
		}
		return true;
	}

	private GameObject Step(int delta)
	{
		// If the selection is not in the list, index is -1, so a delta of 1 starts at the first
		// part.
		int index = m_Parts.IndexOf(m_Selected);
		int count = m_Parts.Count;
		for (int n = 1; n <= count; n++)
		{
			int i = index + delta * n;
			if (m_Loop)
			{
				// This also wraps negative values. With count 4, index 0 and delta -1, i is -1,
				// and ((-1 % 4) + 4) % 4 gives 3, the last part.
				i = ((i % count) + count) % count;
			}
			else if (i < 0 || i >= count)
			{
				return null;
			}
			// Reached after a full loop back to the start with nothing movable.
			if (i == index)
			{
				return null;
			}
			if (IsMovable(m_Parts[i]))
			{
				return m_Parts[i];
			}
		}
		return null;
	}

	private GameObject Nearest(PadInputDir dir)
	{
		// World positions are compared, so parts are measured as laid out on screen, whatever
		// their place in the hierarchy.
		Vector3 from = m_Selected.transform.position;
		GameObject best = null;
		float bestScore = float.MaxValue;
		foreach (var part in m_Parts)
		{
			if (part == m_Selected || !IsMovable(part))
			{
				continue;
			}
			Vector3 d = part.transform.position - from;
			float along, across;
			switch (dir)
			{
				case PadInputDir.UP: along = d.y; across = d.x; break;
				case PadInputDir.DOWN: along = -d.y; across = d.x; break;
				case PadInputDir.RIGHT: along = d.x; across = d.y; break;
				default: along = -d.x; across = d.y; break;
			}
			// Only parts strictly ahead in dir count. A part level with the selection along that
			// axis is skipped.
			if (along <= 0f)
			{
				continue;
			}
			// 真っ直ぐ先にあるものを優先する.
			float score = along + Mathf.Abs(across) * 2f;
			// For UP from the origin, a part at (1, 4) scores 4 + 2 = 6 and beats one at (0, 10)
			// scoring 10. On equal scores the part earlier in the list stays.
			if (score < bestScore)
			{
				bestScore = score;
				best = part;
			}
		}
		return best;
	}
}
