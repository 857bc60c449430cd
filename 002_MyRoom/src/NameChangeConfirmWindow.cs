/*
 * Shows a confirm dialog for a character name change and reports the user's choice through a bool
 * callback. Callers set the label texts through write-only properties. Create instantiates the
 * prefab and stores the callback, so it must be used before any click reaches the window. Awake
 * sets up focus navigation starting on Btn_re. Child clicks and the back key both end in the
 * callback, which gets true only for objects named Button_OK or ok.
 */
using System;
using UnityEngine;

public class NameChangeConfirmWindow : UiPanelControl
{
	[SerializeField]
	private UILabel _windowTitleLabel;
	[SerializeField]
	private UILabel _beforeTitleLabel;
	[SerializeField]
	private UILabel _beforeTextLabel;
	[SerializeField]
	private UILabel _afterTitleLabel;
	[SerializeField]
	private UILabel _afterTextLabel;
	[SerializeField]
	private UILabel _infoTextLabel;
	[SerializeField]
	private UILabel _applyButtonTextLabel;
	[SerializeField]
	private UILabel _cancelButtonTextLabel;

	private const string prefabName = "ui/CaracterNameChange/NameChangeConfirmWindow";

	/// <summary>
	/// Each protected virtual getter lets a subclass supply a different label, and each public
	/// setter below writes to whichever label its getter returns.
	/// </summary>
	protected virtual UILabel windowTitleLabel => _windowTitleLabel;

	public virtual string windowTitleLabelText
	{
		set
		{
			windowTitleLabel.text = value;
		}
	}

	protected virtual UILabel beforeTitleLabel => _beforeTitleLabel;

	public virtual string beforeTitleLabelText
	{
		set
		{
			beforeTitleLabel.text = value;
		}
	}

	protected virtual UILabel beforeTextLabel => _beforeTextLabel;

	public virtual string beforeTextLabelText
	{
		set
		{
			beforeTextLabel.text = value;
		}
	}

	protected virtual UILabel afterTitleLabel => _afterTitleLabel;

	public virtual string afterTitleLabelText
	{
		set
		{
			afterTitleLabel.text = value;
		}
	}

	protected virtual UILabel afterTextLabel => _afterTextLabel;

	public virtual string afterTextLabelText
	{
		set
		{
			afterTextLabel.text = value;
		}
	}

	protected virtual UILabel infoTextLabel => _infoTextLabel;

	public virtual string infoTextLabelText
	{
		set
		{
			infoTextLabel.text = value;
		}
	}

	protected virtual UILabel applyButtonTextLabel => _applyButtonTextLabel;

	public virtual string applyButtonTextLabelText
	{
		set
		{
			applyButtonTextLabel.text = value;
		}
	}

	protected virtual UILabel cancelButtonTextLabel => _cancelButtonTextLabel;

	public virtual string cancelButtonTextLabelText
	{
		set
		{
			cancelButtonTextLabel.text = value;
		}
	}

	/// <summary>
	/// Only Create sets this, and it is called once per child click, so several clicks call it
	/// several times.
	/// </summary>
	private Action<bool> onConfirma { get; set; }

	public static NameChangeConfirmWindow Create(Action<bool> dest)
	{
		// The path passed here is the same string as prefabName, and the parent is null.
		GameObject gameObject = CommonApiBase.CreateUi(null, "ui/CaracterNameChange/NameChangeConfirmWindow");
		NameChangeConfirmWindow component = gameObject.GetComponent<NameChangeConfirmWindow>();
		component.onConfirma = dest;
		return component;
	}

	protected override void Awake()
	{
		base.Awake();
		SetFocus();
	}

	public override void OnChildClick(GameObject target)
	{
		// Any other clicked child, including Btn_cancel, reports false.
		bool obj = false;
		string text = target.name;
		if (text != null && (text == "Button_OK" || text == "ok"))
		{
			obj = true;
		}
		onConfirma(obj);
	}

	public override void OnBackKey()
	{
		// The back key is treated as a click on Btn_cancel, so the callback gets false.
		GameObject target = base.gameObject.transform.Find("Btn_cancel").gameObject;
		OnChildClick(target);
	}

	private void SetFocus()
	{
		// Every child that has a Collider becomes a focus item.
		Collider[] componentsInChildren = GetComponentsInChildren<Collider>();
		GameObject[] items = Array.ConvertAll(componentsInChildren, (Collider item) => item.gameObject);
		UIFocusableComponent focus = UIFocusableComponent.CreateAndSetFocus(items, UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
		GameObject cancelButton = base.gameObject.transform.Find("Btn_cancel").gameObject;
		// The cancel key only moves focus to the cancel button and does not call the callback.
		focus.onCancelKeyAction = delegate
		{
			focus.SelectObject(cancelButton, false);
		};
		GameObject gameObject = base.gameObject.transform.Find("Btn_re").gameObject;
		// Initial focus goes to Btn_re rather than the OK or cancel button.
		focus.SelectObject(gameObject, false);
	}
}
