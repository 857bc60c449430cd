using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The UI base's own rules, run under the engine stand-in: where CreateUi puts a window, how
/// BarPageControl counts and turns pages, how focus moves for each OperationMode, and that a
/// window's result reaches the callback its caller passed.
/// </summary>
[Collection("Engine")]
public class UiBaseTests
{
	// Stands for what a prefab's serialized data would set on a private [SerializeField].
	static void SetField(object target, string name, object value)
	{
		// Walks from the runtime type up through its base types, because GetField with NonPublic
		// does not return private fields declared on a base class. The first match wins, so a
		// derived field that hides a base field of the same name is the one set.
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (f != null) { f.SetValue(target, value); return; }
		}
		// A name found nowhere in the chain fails the test at once. A renamed serialized field
		// then shows up as an error here, not as a reference the window code finds unset later.
		throw new MissingFieldException(target.GetType().Name, name);
	}

	static void Press(KeyCode key)
	{
		// The key goes into the pressed set before the frame runs, so that frame's updates see it
		// as pressed.
		InputState.Down.Add(key);
		EngineLoop.Step();
	}

	static GameObject Child(GameObject parent, string name, Vector3 position = default)
	{
		var go = new GameObject(name);
		// Passing false keeps the child's local transform, so the localPosition set next is
		// relative to the parent. The default position is the parent's origin.
		go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = position;
		return go;
	}

	[Fact]
	public void CreateUiPutsTheWindowUnderTheUiRootOrTheNamedParent()
	{
		var root = new GameObject("UiBaseTestRoot").AddComponent<UIRoot>();
		root.gameObject.layer = 5;
		GameSystemBase.uiRoot = root;
		try
		{
			// No object in the scene has this parent name, so the window falls back under the UI
			// root. It is named after the resource path's last part and takes the UI root's layer,
			// 5.
			var window = CommonApiBase.CreateUi("NoSuchParentInScene", "UI/Test/SampleWindow");
			Assert.Same(root.transform, window.transform.parent);
			Assert.Equal("SampleWindow", window.name);
			Assert.Equal(5, window.layer);

			var list = Child(root.gameObject, "BarRoot");
			// This overload looks for the named parent under the given object rather than in the
			// whole scene.
			var bar1 = CommonApiBase.CreateUi(root.gameObject, "BarRoot", "UI/Test/SampleBar", true);
			var bar2 = CommonApiBase.CreateUi(root.gameObject, "BarRoot", "UI/Test/SampleBar", true);
			Assert.Same(list.transform, bar1.transform.parent);
			// Bars keep their creation order when a grid sorts its children by name.
			Assert.True(string.CompareOrdinal(bar1.name, bar2.name) < 0);
		}
		finally
		{
			GameSystemBase.uiRoot = null;
			UnityEngine.Object.DestroyImmediate(root.gameObject);
		}
	}

	[Fact]
	public void BarPageControlCountsPagesAndTurnsOnlyWithinThem()
	{
		var go = new GameObject("UiBaseTestPager");
		try
		{
			var pager = go.AddComponent<BarPageControl>();
			var left = Child(go, "Left");
			var right = Child(go, "Right");
			var input = Child(go, "Input").AddComponent<UIInput>();
			SetField(pager, "m_LeftArrow", left);
			SetField(pager, "m_RightArrow", right);
			SetField(pager, "m_PageInput", input.gameObject);
			// the arrows and the input hand their taps and submits on to the pager, as the prefab's relays do
			left.AddComponent<UiComponentControl>().panelControll = pager;
			right.AddComponent<UiComponentControl>().panelControll = pager;
			input.gameObject.AddComponent<UiComponentControl>().panelControll = pager;
			input.eventReceiver = input.gameObject;

			// Pages are counted by rounding up, and no items still make one page: 0 of 10 gives 1,
			// 30 gives 3, 31 gives 4.
			pager.CalcMaxPage(0, 10);
			Assert.Equal(1, pager.MaxPage);
			pager.CalcMaxPage(30, 10);
			Assert.Equal(3, pager.MaxPage);
			pager.CalcMaxPage(31, 10);
			Assert.Equal(4, pager.MaxPage);

			var turned = new List<int>();
			pager.UpdateFunc = page => turned.Add(page);
			// Setting NowPage directly reports nothing, as the list later shows: only turns made
			// through the arrows or the input reach UpdateFunc.
			pager.NowPage = 1;
			Taps.Press(left);                         // already on the first page
			Taps.Press(right);
			Assert.Equal(new[] { 2 }, turned);
			// The turn also writes the new page number into the page input as text.
			Assert.Equal("2", input.text);

			input.text = "99";                        // typed past the end: the last page
			// Submit clamps a page past the end to MaxPage, here 4, and reports that page.
			input.Submit();
			Assert.Equal(4, pager.NowPage);
			Taps.Press(right);                        // already on the last page
			Assert.Equal(new[] { 2, 4 }, turned);
			// NowPageAsIdx counts from zero, so page 4 is index 3.
			Assert.Equal(3, pager.NowPageAsIdx);
		}
		finally
		{
			UnityEngine.Object.DestroyImmediate(go);
		}
	}

	[Fact]
	public void FocusMovesAsTheOperationModeSays()
	{
		var owner = new GameObject("UiBaseTestFocus");
		try
		{
			// A 2 x 2 grid: a b on top, c d below.
			var a = Child(owner, "a", new Vector3(0, 0, 0));
			var b = Child(owner, "b", new Vector3(100, 0, 0));
			var c = Child(owner, "c", new Vector3(0, -100, 0));
			var d = Child(owner, "d", new Vector3(100, -100, 0));
			var parts = new[] { a, b, c, d };

			// VERTICAL follows list order, not the screen. DOWN from a reaches b, even though b
			// sits to a's right. RIGHT is not a move in this mode, and without loop UP at the
			// first entry returns false.
			var focus = UIFocusableComponent.CreateAndSetFocus(parts, UIFocusableComponent.OperationMode.VERTICAL, owner);
			Assert.Same(focus, UIFocusManager.NowFocusComponent);
			Assert.Same(a, focus.selectedObject);
			Assert.True(focus.Move(UIFocusableComponent.PadInputDir.DOWN));
			Assert.Same(b, focus.selectedObject);        // the next in the list
			Assert.False(focus.Move(UIFocusableComponent.PadInputDir.RIGHT));
			Assert.True(focus.Move(UIFocusableComponent.PadInputDir.UP));
			Assert.False(focus.Move(UIFocusableComponent.PadInputDir.UP));   // no wrap at the top

			// With loop on, HORIZONTAL ignores DOWN, and LEFT from the first entry wraps to the
			// last, d.
			focus = UIFocusableComponent.CreateAndSetFocus(parts, UIFocusableComponent.OperationMode.HORIZONTAL, owner, true);
			Assert.False(focus.Move(UIFocusableComponent.PadInputDir.DOWN));
			Assert.True(focus.Move(UIFocusableComponent.PadInputDir.LEFT));
			Assert.Same(d, focus.selectedObject);        // wraps round with loop on

			// NORMAL picks the neighbour by position: RIGHT from a at (0,0) gives b at (100,0),
			// and DOWN gives d at (100,-100). With c inactive, LEFT from d reaches a, the only
			// active part on that side.
			focus = UIFocusableComponent.CreateAndSetFocus(parts, UIFocusableComponent.OperationMode.NORMAL, owner);
			Assert.True(focus.Move(UIFocusableComponent.PadInputDir.RIGHT));
			Assert.Same(b, focus.selectedObject);        // by position on screen
			Assert.True(focus.Move(UIFocusableComponent.PadInputDir.DOWN));
			Assert.Same(d, focus.selectedObject);
			c.SetActive(false);
			Assert.True(focus.Move(UIFocusableComponent.PadInputDir.LEFT));
			Assert.Same(a, focus.selectedObject);        // hidden parts are skipped

			// NONE makes no automatic moves. Only an added link moves focus, here a's link that
			// sends RIGHT to d.
			focus = UIFocusableComponent.CreateAndSetFocus(parts, UIFocusableComponent.OperationMode.NONE, owner);
			Assert.False(focus.Move(UIFocusableComponent.PadInputDir.DOWN));
			focus.AddItemLinkElem(new UIFocusableItemLinkElem(a, null, null, d, null));
			Assert.True(focus.Move(UIFocusableComponent.PadInputDir.RIGHT));
			Assert.Same(d, focus.selectedObject);        // a link goes where the caller said
		}
		finally
		{
			UnityEngine.Object.DestroyImmediate(owner);
		}
	}

	/// <summary>
	/// Overrides the window's click and back handlers to record which child was clicked and how
	/// many back keys arrived.
	/// </summary>
	class RecordingWindow : UiPanelControl
	{
		public readonly List<string> clicks = new List<string>();
		public int backs;
		public override void OnChildClick(GameObject component) { clicks.Add(component.name); }
		public override void OnBackKey() { backs++; }
	}

	[Fact]
	public void ClicksOnAWindowsChildrenAndItsFocusKeysReachTheWindowOnce()
	{
		var go = new GameObject("UiBaseTestWindow");
		try
		{
			var ok = Child(go, "OkButton");
			var close = Child(go, "CloseButton");
			var window = go.AddComponent<RecordingWindow>();
			// Puts a relay on each child so OnClick messages reach the window. Registering ok
			// again checks that a repeat registration gives one click, not two.
			window.AddRedirectComponentToAllChild(go);
			window.AddRedirectComponentToChild(ok);      // a second call must not double the clicks

			ok.SendMessage("OnClick");
			Assert.Equal(new[] { "OkButton" }, window.clicks);

			var focus = UIFocusableComponent.CreateAndSetFocus(new[] { ok, close }, UIFocusableComponent.OperationMode.VERTICAL, go);
			// The cancel button takes the first Escape as a move of focus to it. Only a second
			// Escape, with close already selected, reaches OnBackKey.
			focus.SetCancelButtonChange(close);
			Press(KeyCode.Return);                       // the decide key clicks the selection
			Assert.Equal(new[] { "OkButton", "OkButton" }, window.clicks);
			Press(KeyCode.Escape);                       // first to the close button
			Assert.Same(close, focus.selectedObject);
			Assert.Equal(0, window.backs);
			Press(KeyCode.Escape);                       // then back
			Assert.Equal(1, window.backs);
			Press(KeyCode.UpArrow);
			Assert.Same(ok, focus.selectedObject);
			// An UP move also sets isUp.
			Assert.True(focus.isUp);
		}
		finally
		{
			UnityEngine.Object.DestroyImmediate(go);
		}
	}

	[Fact]
	public void PullDownSelectionReachesTheCallbackItsCallerPassed()
	{
		var go = new GameObject("UiBaseTestPullDown");
		try
		{
			var pullDown = go.AddComponent<PullDownListButton>();
			var chosen = new List<string>();
			// Init builds one bar per label as children of the pull-down, and the first label
			// starts selected.
			pullDown.Init(new[] { "All", "Weapon", "Armor" }, label => chosen.Add(label));
			Assert.Equal("All", pullDown.GetSelection());

			var bars = new List<GameObject>();
			foreach (Transform t in go.transform) bars.Add(t.gameObject);
			Assert.Equal(3, bars.Count);

			// A click on a bar reports its label to the callback and stores its index.
			bars[2].SendMessage("OnClick");
			Assert.Equal(new[] { "Armor" }, chosen);
			Assert.Equal(2, pullDown.now_select_idx);
			bars[2].SendMessage("OnClick");              // the same item again is not reported
			Assert.Equal(new[] { "Armor" }, chosen);
			// Reporting a repeat of the current item needs PermitSameSelect.
			pullDown.PermitSameSelect = true;
			bars[2].SendMessage("OnClick");
			Assert.Equal(new[] { "Armor", "Armor" }, chosen);
		}
		finally
		{
			UnityEngine.Object.DestroyImmediate(go);
		}
	}

	[Fact]
	public void MessageBoxTellsItsCallerWhenTheOkButtonClosesIt()
	{
		// The OK window's prefab as its serialized data would make it.
		var prefab = Resources.Load<GameObject>("OKwindow_Execute");
		// Gives the loaded prefab the parts and references its serialized data would hold. These
		// are the button relayed to the window, the labels, the background and a collider.
		if (prefab.GetComponents<OkWindowExec>().Length == 0)
		{
			var button = Child(prefab, "ComfirmationButton");
			var title = Child(prefab, "Title").AddComponent<UILabel>();
			var message = Child(prefab, "Message").AddComponent<UILabel>();
			var background = Child(prefab, "Background").AddComponent<UISlicedSprite>();
			var window = prefab.AddComponent<OkWindowExec>();
			button.AddComponent<UiComponentControl>().panelControll = window;
			SetField(window, "m_TitleLabel", title);
			SetField(window, "m_MessageLbel", message);
			SetField(window, "Background", background);
			SetField(window, "m_Collider", prefab.AddComponent<BoxCollider>());
		}
		var root = new GameObject("UiBaseTestRoot").AddComponent<UIRoot>();
		GameSystemBase.uiRoot = root;
		try
		{
			bool closed = false;
			// The callback runs only after the window closes, so the coroutine is stepped by hand
			// while the window is open.
			var task = EngineLoop.StartCoroutine(CommonApiBase.MessageBoxTask(() => closed = true, "Notice", "Saved.", true));
			EngineLoop.Step();
			var shown = root.transform.Find("OKwindow_Execute");
			Assert.NotNull(shown);
			Assert.Equal("Saved.", ((UILabel)shown.Find("Message").GetComponent(typeof(UILabel))).text);
			// The overlay flag holds while the message box is up.
			Assert.True(OverlayUiPanelControl.isExist);
			Assert.False(closed);                        // waits while the window is up

			shown.Find("ComfirmationButton").gameObject.SendMessage("OnClick");
			// Two frames cover the window's close and the coroutine's finish after the click.
			EngineLoop.Step(2);
			Assert.True(closed);
			Assert.True(EngineLoop.IsDone(task));
			Assert.Null(root.transform.Find("OKwindow_Execute"));
		}
		finally
		{
			GameSystemBase.uiRoot = null;
			UnityEngine.Object.DestroyImmediate(root.gameObject);
		}
	}

	[Fact]
	public void UguiOkDialogGoesOnItsLayerShowsMarkupAndReturnsItsResult()
	{
		var prefab = Resources.Load<GameObject>("UGUI/Dialog/OkDialog");
		// Builds the dialog's text and button parts on the loaded prefab only once, the same way
		// as the OK window above.
		if (prefab.GetComponents<UGUI.OkDialog>().Length == 0)
		{
			var dialog = prefab.AddComponent<UGUI.OkDialog>();
			Child(prefab, "Background");
			SetField(dialog, "_titleText", Child(prefab, "Title").AddComponent<UnityEngine.UI.Text>());
			SetField(dialog, "_messageText", Child(prefab, "Message").AddComponent<UnityEngine.UI.Text>());
			SetField(dialog, "_button", Child(prefab, "OkButton").AddComponent<UnityEngine.UI.Button>());
			SetField(dialog, "_buttonText", Child(prefab, "OkLabel").AddComponent<UnityEngine.UI.Text>());
		}

		bool? result = null;
		// The message uses bracket colour markup and a literal backslash-n. The dialog turns these
		// into rich-text colour tags and a real line break, and the Translucent background type
		// gives an alpha of 0.5.
		var shown = UGUI.OkDialog.Create(r => result = r, "Notice", "[ff0000]Sold out[-]\\nTry later", "Close", UGUI.DialogBase.BackgroundType.Translucent);
		Assert.Same(UGUI.CanvasManager.instance.GetLayer(UGUI.CanvasManager.Layer.Dialog), shown.transform.parent);
		Assert.Equal("<color=#ff0000>Sold out</color>\nTry later", shown.transform.Find("Message").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal("Close", shown.transform.Find("OkLabel").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal(0.5f, shown.transform.Find("Background").GetComponent<CanvasGroup>().alpha);

		Taps.Press(CharacterTests.Part(shown, "OkButton"));
		EngineLoop.Step();
		Assert.True(result);
		// A destroyed object compares equal to null through the engine's overloaded operator, so
		// this shows the dialog closed itself.
		Assert.True(shown == null);                      // closed
	}

	[Fact]
	public void AdjustHeightPutsAPositionOnTheGroundOnlyWithinRange()
	{
		var ground = new GameObject("Ground");
		// The ground box is centred at y 2 and is 1 tall, so its top is at 2.5. The wall box sits
		// on the default layer.
		ground.layer = TorrelixLayerMask.inst.GROUND;
		ground.transform.position = new Vector3(0f, 2f, 0f);
		ground.AddComponent<BoxCollider>().size = new Vector3(10f, 1f, 10f);
		var wall = new GameObject("Wall");
		wall.transform.position = new Vector3(0f, 4f, 0f);
		wall.AddComponent<BoxCollider>().size = new Vector3(10f, 1f, 10f);
		try
		{
			// The ground's top is at 2.5; the box above it is not on the ground layer.
			var pos = new Vector3(1f, 3f, 1f);
			// From y 3 the ground top is 0.5 below, within the range of 1, so y snaps to 2.5 and
			// the call reports true.
			Assert.True(CommonUtilBase.AdjustHeight(ref pos, 1f));
			Assert.Equal(2.5f, pos.y, 3);

			var far = new Vector3(1f, 10f, 1f);
			// From y 10 the top is 7.5 below, past the range, so the call reports false and leaves
			// the position as it was.
			Assert.False(CommonUtilBase.AdjustHeight(ref far, 1f));
			Assert.Equal(10f, far.y);
			// GetNearGroundPosition takes no range, and from the same point it finds the ground
			// top at 2.5.
			Assert.True(CommonUtilBase.GetNearGroundPosition(ref far));
			Assert.Equal(2.5f, far.y, 3);
		}
		finally
		{
			UnityEngine.Object.DestroyImmediate(ground);
			UnityEngine.Object.DestroyImmediate(wall);
		}
	}

	/// <summary>
	/// Builds a yes/no window with its labels set by reflection and the no button 100 units right
	/// of yes. It runs one frame so Start wires the buttons, then returns the window and both
	/// buttons to the caller.
	/// </summary>
	static YesNoWindowWithMultiMessage YesNoWindow(Action<bool> callBack, out GameObject yes, out GameObject no)
	{
		var go = new GameObject("UiBaseTestYesNo");
		yes = Child(go, "YesButton");
		no = Child(go, "NoButton", new Vector3(100f, 0f, 0f));
		var window = go.AddComponent<YesNoWindowWithMultiMessage>();
		SetField(window, "m_title_label", Child(go, "Title").AddComponent<UILabel>());
		SetField(window, "m_message_labels", new[] { Child(go, "Message").AddComponent<UILabel>() });
		SetField(window, "m_yes_button_label", Child(yes, "Label").AddComponent<UILabel>());
		SetField(window, "m_no_button_label", Child(no, "Label").AddComponent<UILabel>());
		// The callback must be set before the frame that runs Start.
		window.call_back = callBack;
		EngineLoop.Step();                               // Start hooks the buttons up
		return window;
	}

	[Fact]
	public void YesNoWindowAnswersYesOnlyForTheYesButtonAndCloses()
	{
		var answers = new List<bool>();
		var window = YesNoWindow(answers.Add, out var yes, out var no);
		// Yes reports true to the callback, and the window destroys itself within the following
		// frame.
		yes.SendMessage("OnClick");
		EngineLoop.Step();
		Assert.Equal(new[] { true }, answers);
		Assert.True(window == null);                     // closed

		window = YesNoWindow(answers.Add, out yes, out no);
		// No reports false on a fresh window, after the first window's true.
		no.SendMessage("OnClick");
		EngineLoop.Step();
		Assert.Equal(new[] { true, false }, answers);
		Assert.True(window == null);
	}
}
