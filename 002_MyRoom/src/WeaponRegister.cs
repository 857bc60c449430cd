/*
 * Shows a modal three-button confirmation panel and reports the pressed button to the caller's
 * callback as an int: 1 for the left button, -1 for the right button or the back key, and 2 for
 * cancel. The static Create methods instantiate a prefab, store the callback, set the texts and
 * push the panel forward on z. Awake fills the buttons with default yes, no and cancel strings and
 * registers them for focus, so any later SetLabel or SetButtonText call replaces those defaults.
 * Every handled press invokes the callback before destroying the panel's object, and a static
 * counter keeps existFlag true while any instance is alive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WeaponRegister : UiPanelControl
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it tells other code whether any instance is alive.
	/// With two instances open, it stays set until the last one is destroyed.
	/// </summary>
	public static bool existFlag = false;

	/// <summary>
	/// Raised in Awake and lowered in OnDestroy; existFlag is derived from this count instead of
	/// being reset outright.
	/// </summary>
	private static int instanceCount = 0;

	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private UILabel messageLabel;

	[SerializeField]
	private UILabel leftButtonLabel;

	[SerializeField]
	private UILabel rightButtonLabel;

	[SerializeField]
	private UILabel cancelButtonLabel;
	
	[SerializeField]
	private UISlicedSprite background;

	[SerializeField]
	private BoxCollider m_Collider;

	public Action<int> result;

	//	status は返却値 1の時がYES	-1の時がNO それ以外の時は中止	
	public static WeaponRegister Create(Action<int> result, string title, string message)
	{
		var retsult = CommonApiBase.CreateUi("CreateManager", "CommonWindow").GetComponent<WeaponRegister>();
		retsult.result = result;
		retsult.SetLabel(title, message);
		var localPosition = retsult.transform.localPosition;
		// Only z changes, to -600; the x and y positions from the prefab are kept.
		retsult.transform.localPosition = new Vector3(localPosition.x, localPosition.y, -600);
		return retsult;
	}

	//	opacityに true/false で 不透明にするかどうか
	public static WeaponRegister Create(Action<int> result, string title, string message, bool opacity)
	{
		// The opacity flag chooses whether BackgroundOpacity adds a backing sprite to the
		// NoOpacity prefab; false leaves the prefab as loaded.
		var retsult = CommonApiBase.CreateUi("CreateManager", "CommonWindow_NoOpacity").GetComponent<WeaponRegister>();
		retsult.result = result;
		retsult.SetLabel(title, message);
		if (opacity)
			retsult.BackgroundOpacity();
		var localPosition = retsult.transform.localPosition;
		retsult.transform.localPosition = new Vector3(localPosition.x, localPosition.y, -600);
		return retsult;
	}

	protected override void Awake()
	{
		base.Awake();
		SetFocus();
		leftButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_YES);
		rightButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_NO);
		cancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL);
		instanceCount++;
		existFlag = true;
	}

	private void OnDestroy()
	{
		instanceCount--;
		existFlag = instanceCount > 0;
	}

	public override void OnChildClick(GameObject component)
	{
		// Each button is found as the parent of its label, so a click on any other child matches
		// no branch and leaves the panel open.
		if (component == leftButtonLabel.transform.parent.gameObject)
		{
			if (result != null)
			{
				result.Invoke(1);
			}
			// The callback runs first, while the panel still exists; the true argument also allows
			// destroying asset objects.
			DestroyImmediate(gameObject, true);
		}
		else if (component == rightButtonLabel.transform.parent.gameObject)
		{
			if (result != null)
			{
				result.Invoke(-1);
			}
			DestroyImmediate(gameObject, true);
		}
		else if (component == cancelButtonLabel.transform.parent.gameObject)
		{
			if (result != null)
			{
				result.Invoke(2);
			}
			DestroyImmediate(gameObject, true);
		}
	}

	//パネルがスタックされた状態で画面の戻るボタンが押下された場合にCallされます。
	public override void OnBackKey()
	{
		if (result != null)
		{
			result.Invoke(-1);
		}
		DestroyImmediate(gameObject, true);
	}

	public void SetLabel(string title, string message)
	{
		titleLabel.text = title;
		messageLabel.text = message;
		ColliderSet();
	}

	public void SetLabel(string title, string message, string leftLabel, string rightLabel, string cancelLabel)
	{
		// Each longer overload calls the next shorter one and then overrides more, so the collider
		// is resized on every path.
		SetLabel(title, message);
		leftButtonLabel.text = leftLabel;
		rightButtonLabel.text = rightLabel;
		cancelButtonLabel.text = cancelLabel;
	}

	public void SetLabel(string title, string message, string leftLabel, string rightLabel, string cancelLabel, UIWidget.Pivot pivot)
	{
		SetLabel(title, message, leftLabel, rightLabel, cancelLabel);
		messageLabel.pivot = pivot;
	}

	public void SetLabel(string title, string message, string leftLabel, string rightLabel, string cancelLabel, UIWidget.Pivot pivot, Vector3 messagePos)
	{
		SetLabel(title, message, leftLabel, rightLabel, cancelLabel, pivot);
		messageLabel.transform.localPosition = messagePos;
	}

	public void SetPivot(UIWidget.Pivot pivot)
	{
		messageLabel.pivot = pivot;
	}

	public void SetButtonText(string leftText, string rightText, string cancelText)
	{
		leftButtonLabel.text = leftText;
		rightButtonLabel.text = rightText;
		cancelButtonLabel.text = cancelText;
	}

	public void BackgroundOpacity()
	{
		background.spriteName = "Common_windowBg";
		// The background is cloned as a new child with a different sprite at depth 1, so each call
		// adds one more copy.
		var bg = NGUITools.AddChild(gameObject, background.gameObject).GetComponent<UISlicedSprite>();
		bg.spriteName = "Common_PopupBack";
		bg.depth = 1;
		bg.transform.localScale = background.transform.localScale;
	}

	private void ColliderSet()
	{
		m_Collider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight);
	}

	//	ボタンにフォーカスを付ける
	protected void SetFocus()
	{
		var list = new List<GameObject>();
		list.Add(leftButtonLabel.transform.parent.gameObject);
		list.Add(rightButtonLabel.transform.parent.gameObject);
		list.Add(cancelButtonLabel.transform.parent.gameObject);
		UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
	}
}
