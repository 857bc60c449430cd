// Stands in for the player's finger on the screen (the screen is not there): a named button
// pressed, a main-menu entry pressed, the HUD's touch stick held, a field's NPC or object touched,
// each reaching the game as a touch does, and text typed into a field. Program's --press, --menu,
// --hold, --touch and --type run them; the tests' harness presses, holds, touches and types through
// them too.
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Taps
{
	/// <summary>
	/// Presses the live, shown object of that name (the one made last) as a touch does; false while
	/// there is none or its colliders are all off.
	/// </summary>
	public static bool Press(string name)
	{
		GameObject button = Shown(name);
		if (button == null || !Takes(button)) return false;
		Press(button);
		return true;
	}

	/// <summary>
	/// Types the text into the shown input field of that name, as the sign-in window's fields are
	/// typed into; false while there is none.
	/// </summary>
	public static bool Type(string name, string text)
	{
		GameObject field = Shown(name);
		if (field == null) return false;
		field.GetComponent<UnityEngine.UI.InputField>().text = text;
		return true;
	}

	/// <summary>
	/// A touch on the object: its uGUI handlers get the pointer's down, up and click (a Button
	/// clicks, and through it a ButtonControlBase's click; an object holding none presses the
	/// Button under it), else its NGUI scripts get OnPress and OnClick as the engine stand-in's
	/// UICamera sends them (a window's child hands them on to the window's OnChildClick; an object
	/// whose colliders are switched off gets none).
	/// </summary>
	public static void Press(GameObject button)
	{
		button = Touched(button);
		if (button.GetComponent<IPointerClickHandler>() != null || button.GetComponent<IPointerDownHandler>() != null)
		{
			var pointer = new PointerEventData(EventSystem.current) { pointerPress = button };
			ExecuteEvents.Execute(button, pointer, ExecuteEvents.pointerDownHandler);
			ExecuteEvents.Execute(button, pointer, ExecuteEvents.pointerUpHandler);
			ExecuteEvents.Execute(button, pointer, ExecuteEvents.pointerClickHandler);
			return;
		}
		if (!Takes(button)) return;
		button.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		button.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Presses the live, shown object of that name as a finger held on it for the seconds given: its
	/// uGUI pointer down (an object with no uGUI handler: NGUI's OnPress), the frames it is held (a
	/// touch button, such as the HUD's shortcut buttons, or an NGUI counter's button counts as
	/// pressed in each), then its pointer up and click (NGUI's OnPress released and OnClick); a
	/// coroutine of those frames. Nothing while there is none.
	/// </summary>
	public static IEnumerator Press(string name, float seconds)
	{
		GameObject button = Shown(name);
		if (button == null) yield break;
		button = Touched(button);
		bool ngui = button.GetComponent<IEventSystemHandler>() == null;
		var pointer = new PointerEventData(EventSystem.current) { pointerPress = button };
		if (ngui) button.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		else ExecuteEvents.Execute(button, pointer, ExecuteEvents.pointerDownHandler);
		float end = Time.time + seconds;
		do
		{
			yield return null;
		}
		while (Time.time < end);
		if (ngui)
		{
			button.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			ExecuteEvents.Execute(button, pointer, ExecuteEvents.pointerUpHandler);
			ExecuteEvents.Execute(button, pointer, ExecuteEvents.pointerClickHandler);
		}
		yield return null;
	}

	// Whether a touch meets the object: NGUI's camera meets it through its collider, so one hidden,
	// whose colliders are all off or whose NGUI button is switched off takes none.
	static bool Takes(GameObject button)
	{
		Collider[] colliders = button.GetComponents<Collider>();
		return button.activeInHierarchy && (colliders.Length == 0 || colliders.Any(each => each.enabled)) && button.GetComponents<UIButton>().All(each => each.isEnabled);
	}

	// What a touch on the object reaches: the object, or where it holds no click handler, the
	// Button under it (looked for among those it holds: a look-up of one would add a blank Button to
	// a blank prefab's part, which would take the touch from its NGUI scripts).
	static GameObject Touched(GameObject button)
	{
		UnityEngine.UI.Button under = button.GetComponentsInChildren<UnityEngine.UI.Button>().FirstOrDefault();
		if (button.GetComponent<IPointerClickHandler>() == null && under != null)
		{
			return under.gameObject;
		}
		return button;
	}

	/// <summary>
	/// Presses the main menu's button that opens that kind (its MainMenuButton of that menu type
	/// on a shown main-menu panel); false while there is none.
	/// </summary>
	public static bool Menu(MainMenuExec.UIManagerKind kind)
	{
		UGUI.MainMenuButton button = Object.FindObjectsOfType<UGUI.MainMenuButton>().LastOrDefault(each => each.menuType == kind && each.gameObject.activeInHierarchy
			&& each.GetComponentInParent<UGUI.MainMenuPanel>() != null);
		if (button == null) return false;
		Press(button.button.gameObject);
		return true;
	}

	/// <summary>
	/// Holds the HUD's touch stick in that direction (x to the right, y forward) for the seconds
	/// given, then lets it go; a coroutine of the frames it is held. Nothing while the HUD shows
	/// no stick.
	/// </summary>
	public static IEnumerator Hold(Vector2 direction, float seconds)
	{
		UGUI.TouchStick stick = Object.FindObjectsOfType<UGUI.TouchStick>().LastOrDefault(each => each.isActiveAndEnabled);
		if (stick == null) yield break;
		// The finger put down off the stick's centre that way, far enough for the stick's full
		// reach (its glow's radius) and within its cancel radius.
		var glow = stick.transform as RectTransform;
		Camera camera = UGUI.CanvasManager.instance != null ? UGUI.CanvasManager.instance.uiCamera : null;
		Vector2 centre = RectTransformUtility.WorldToScreenPoint(camera, stick.transform.position);
		Vector2 way = direction.normalized;
		float scale = 1f;
		if (glow != null && RectTransformUtility.ScreenPointToLocalPointInRectangle(glow, centre, camera, out Vector2 at)
			&& RectTransformUtility.ScreenPointToLocalPointInRectangle(glow, centre + way * 100f, camera, out Vector2 reach) && (reach - at).magnitude > 0.001f)
		{
			scale = 100f / (reach - at).magnitude;
		}
		var pointer = new PointerEventData(EventSystem.current) { position = centre + way * 200f * scale };
		ExecuteEvents.Execute(stick.gameObject, pointer, ExecuteEvents.pointerDownHandler);
		float end = Time.time + seconds;
		while (Time.time < end)
		{
			yield return null;
		}
		ExecuteEvents.Execute(stick.gameObject, pointer, ExecuteEvents.pointerUpHandler);
		yield return null;
	}

	/// <summary>
	/// Touches the field's NPC or object of that name (an NPC's element's name, else its object's
	/// name) as a tap on the HUD's touch screen where the main camera shows its body (its first hit
	/// cylinder, once shown where it stands); false while there is none with its body shown or the
	/// HUD shows no touch screen.
	/// </summary>
	public static bool Touch(string name)
	{
		FieldPlayerController target = Object.FindObjectsOfType<FieldPlayerController>().LastOrDefault(each => (each.name == name
			|| each is NPCController npc && npc.NpcElement != null && npc.NpcElement.name == name) && each.isActiveAndEnabled && each.isRendering
			&& each.damage_areaS != null && each.damage_areaS.Length > 0 && Vector3.Distance(each.damage_areaS[0].Center, each.transform.position) < 3f);
		UGUI.TouchScreen screen = Object.FindObjectsOfType<UGUI.TouchScreen>().LastOrDefault(each => each.isActiveAndEnabled);
		if (target == null || screen == null || Camera.main == null) return false;
		Vector3 point = Camera.main.WorldToScreenPoint(target.damage_areaS[0].Center);
		var pointer = new PointerEventData(EventSystem.current) { position = new Vector2(point.x, point.y), pointerPress = screen.gameObject };
		ExecuteEvents.Execute(screen.gameObject, pointer, ExecuteEvents.pointerClickHandler);
		return true;
	}

	/// <summary>The live object of that name that is shown, the one made last; null while there is none.</summary>
	public static GameObject Shown(string name)
	{
		return Object.FindObjectsOfType<Transform>().Where(each => each.name == name && each.gameObject.activeInHierarchy).Select(each => each.gameObject).LastOrDefault();
	}
}
