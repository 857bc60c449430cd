/*
 * Base class for windows. Children report input through UiComponentControl into the virtual
 * OnChild methods, which derived windows override. It also routes the back key: a focused window
 * receives it through its focus component's Cancel, which calls OnBackKey. A window with
 * inputEvent subscribers gets Escape in LateUpdate unless its own focus is handling it.
 */
using UnityEngine;

/// <summary>
/// ウインドウの基底クラス.
/// 子オブジェクトの入力を、子に付けた UiComponentControl 経由で OnChild* に受け取る.
/// </summary>
public class UiPanelControl : MonoBehaviour
{
	/// <summary>
	/// 派生クラスの初期化. 子の入力の転送はプレハブの UiComponentControl か、AddRedirectComponentToChild で設定する.
	/// </summary>
	protected virtual void Awake()
	{
	}

	/// <summary>
	/// 戻るキー (Escape) が押されたフレームに呼ぶ処理. フォーカス中のウインドウには UIFocusableComponent がキャンセルとして届けるので、
	/// ここではフォーカスを持たないウインドウにだけ届く.
	/// </summary>
	public event System.Action inputEvent;

	/// <summary>
	/// LateUpdate runs after every Update, so a focus component's claim on Escape in this frame is
	/// already recorded when this check runs.
	/// </summary>
	protected virtual void LateUpdate()
	{
		// 前面のフォーカスがこのウインドウの中のウインドウ (その一部) のものなら、その押下はこのウインドウも受ける.
		UIFocusableComponent focus = UIFocusManager.NowFocusComponent;
		// Skipped when this window's own focus is in front, since Cancel handles that case. When
		// the front focus sits inside this window, the claim uses the focus's owner object, the
		// same key CheckEXInput used, so the nested window and this one both receive the press.
		if (inputEvent != null && Input.GetKeyDown(KeyCode.Escape)
			&& (focus == null || focus.GetComponentInParent<UiPanelControl>() != this)
			&& UIFocusManager.TakeBackKey(focus != null && focus.transform.IsChildOf(transform) ? focus.transform.parent.gameObject : gameObject))
		{
			inputEvent();
		}
	}

	/// <summary>戻るキーを inputEvent で受ける表示中のウインドウがあるか (その時 HUD は戻るキーでログアウトを尋ねない).</summary>
	public static bool isInputEventShown
	{
		// Searches the loaded objects on every read.
		get { return System.Array.Exists(FindObjectsOfType<UiPanelControl>(), (panel) => panel.inputEvent != null && panel.gameObject.activeInHierarchy); }
	}

	/// <summary>戻るキーと同じ処理をする.</summary>
	protected void BackEvent()
	{
		// Calls the virtual method, so a derived window's override runs.
		OnBackKey();
	}

	/// <summary>
	/// 子オブジェクト一つに UiComponentControl を付け、入力をこのウインドウへ送る.
	/// </summary>
	public void AddRedirectComponentToChild(GameObject child)
	{
		if (child == null)
		{
			return;
		}
		var redirect = child.GetComponent<UiComponentControl>();
		if (redirect == null)
		{
			// Added only when missing, and an existing target window is never overwritten, so
			// repeated calls change nothing.
			redirect = child.AddComponent<UiComponentControl>();
		}
		if (redirect.panelControll == null)
		{
			redirect.panelControll = this;
		}
	}

	/// <summary>
	/// root 以下のすべての子孫に入力の転送を設定する. 別のウインドウの配下はそのウインドウに任せる.
	/// </summary>
	public void AddRedirectComponentToAllChild(GameObject root)
	{
		// root itself gets no redirect. A child carrying its own UiPanelControl is skipped
		// together with its whole subtree. root must not be null.
		foreach (Transform child in root.transform)
		{
			if (child.GetComponent<UiPanelControl>() != null)
			{
				continue;
			}
			AddRedirectComponentToChild(child.gameObject);
			AddRedirectComponentToAllChild(child.gameObject);
		}
	}

	public virtual void OnChildClick(GameObject component)
	{
	}

	public virtual void OnChildSubmit(GameObject component)
	{
		// 決定キーはクリックと同じ扱い.
		OnChildClick(component);
	}

	public virtual void OnChildPress(GameObject component, bool isPressed)
	{
	}

	public virtual void OnChildDrag(GameObject component, Vector2 delta)
	{
	}

	public virtual void OnChildScroll(GameObject component, float delta)
	{
	}

	public virtual void OnChildSelect(GameObject component, bool selected)
	{
	}

	public virtual void OnChildHover(GameObject component, bool isOver)
	{
	}

	public virtual void OnChildDrop(GameObject component, GameObject go)
	{
	}

	public virtual void OnChildInput(GameObject component, string text)
	{
	}

	/// <summary>
	/// 戻るキー. フォーカスを持つウインドウに UIFocusableComponent から届く.
	/// </summary>
	public virtual void OnBackKey()
	{
	}
}
