/*
 * Shows a modal yes/no dialog and reports the choice to a caller's callback. The static Create
 * methods build the "CommonYesNo" UI, store the callback, fill in the title and message, and move
 * the dialog to z = -600. Awake sets the localized button captions, hides the help-book button and
 * puts focus on the two buttons. Yes, No and the back key each call the callback and then destroy
 * the dialog. The help-book button only hides the dialog while a help window is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// YESNO_WINDOW生成クラス
/// </summary>
public class YesNoExec : OverlayUiPanelControl
{
	[SerializeField]
	UILabel titleLabel = null;

	[SerializeField]
	UILabel messageLabel = null;

	[SerializeField]
// ReSharper disable once IdentifierTypo
	UILabel yesButtonLabel = null;

	[SerializeField]
// ReSharper disable once IdentifierTypo
	UILabel noButtonLabel = null;

	[SerializeField]
	UISlicedSprite background = null;

	[SerializeField]
	private BoxCollider m_Collider = null;

	[SerializeField]
	private GameObject m_helpBookButton = null;

	/// <summary>
	/// Called with true for Yes and false for No or the back key. It may be null, in which case the
	/// buttons just close the dialog.
	/// </summary>
	public Action<bool> yes_noFlag;

	private const string BUTTON_HELPERBOOK = "HelpBookButton";

	private HelpBookElement m_helpBookElement;

	public static YesNoExec Create(Action<bool> res, string title, string message)
	{
	    var branch = CommonApiBase.CreateUi("YesNoDialog", "CommonYesNo");
		var obj = branch.GetComponent<YesNoExec>();
		obj.yes_noFlag = res;
		obj.SetLabel(title, message);

		var pos = obj.transform.localPosition;
		// Only z changes; x and y keep the prefab's position.
		obj.transform.localPosition = new Vector3(pos.x, pos.y, -600f);

		return obj;
	}

	public static YesNoExec Create(Action<bool> res, string title, string message, bool opacity)
	{
		var branch = CommonApiBase.CreateUi("YesNoDialog", "CommonYesNo");
		var obj = branch.GetComponent<YesNoExec>();
		obj.yes_noFlag = res;
		obj.SetLabel(title, message);
		// Apart from this optional whitened background, it works like the three-argument Create.
		if (opacity)
			obj.BackgroundOpacity();

		var pos = obj.transform.localPosition;
		obj.transform.localPosition = new Vector3(pos.x, pos.y, -600f);

		return obj;
	}

	protected override void Awake()
	{
		base.Awake();
		yesButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.YESNO_BUTTONLABEL_YES);
		noButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.YESNO_BUTTONLABEL_NO);
		if (m_helpBookButton != null)
		{
			m_helpBookButton.SetActive(false);
		}
		SetFocus();
	}

	public void SetHelpBookElement(UiWindowNameEnum name)
	{
		ContentInviteElement? helpBookContentElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(name);

		// No invite entry for this window means the button stays hidden, as Awake left it.
		if (helpBookContentElement == null)
		{
			return;
		}

		m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(helpBookContentElement.Value.help_book_id);
		// The button is shown only if the entry is enabled and its help_book_id resolves to a help
		// book.
		if (helpBookContentElement.Value.isEnable && m_helpBookElement != null)
		{
			m_helpBookButton.SetActive(true);
		}
	}

	public void SetFinger(bool isYes)
	{
		GameObject label;
		Vector3 pos;
		float scale;
		float delay;

		if (isYes)
		{
			label = yesButtonLabel.transform.parent.gameObject;
		}
		else
		{
			label = noButtonLabel.transform.parent.gameObject;
		}

		// A fixed offset, scale 1 and a 0.8 delay, placed under the chosen button's object.
		pos = new Vector3(120f, -48f, -100f);
		scale = 1f;
		delay = 0.8f;

		TutorialGuideCreate.CreateTapGuide(pos, scale, delay, 0f, null, label);
	}

	public override void OnChildClick(GameObject component)
	{
		// The clicked object's name picks the action, and unknown names are ignored. The callback
		// runs before Destroy, so the dialog still exists while it runs.
		switch (component.name)
		{
			// YES
			case "Button_Yes":
				if (yes_noFlag != null)
				{
					yes_noFlag(true);
				}
				Destroy(this.gameObject);
				break;

			//NO
			case "Button_No":
				if (yes_noFlag != null)
				{
					yes_noFlag(false);
				}
				Destroy(this.gameObject);
				break;

			case BUTTON_HELPERBOOK:
				OnClickHelpBook();
				break;
		}
	}

	public override void OnBackKey()
	{
		// The back key counts as No.
		if (yes_noFlag != null)
		{
			yes_noFlag(false);
		}
		Destroy(this.gameObject);
	}

	private void OnClickHelpBook()
	{
		if (m_helpBookElement != null)
		{
			// The dialog is deactivated, not destroyed, so its callback and state survive. Closing
			// the help window reactivates it whatever result comes back.
			gameObject.SetActive(false);

			HelpContentExec windowObject;
			windowObject = HelpContentExec.Create(delegate (bool res)
			{
				gameObject.SetActive(true);
			}, m_helpBookElement);
		}
	}

	public void SetLabel(string title, string message)
	{
		titleLabel.text = title;
		messageLabel.text = message;
		ColliderSet();
	}

	public void SetLabel(string title, string message, string yesLabel, string noLabel)
	{
		SetLabel(title, message);
		yesButtonLabel.text = yesLabel;
		noButtonLabel.text = noLabel;
	}

	public void SetLabel(string title, string message, string yesLabel, string noLabel, UIWidget.Pivot pivot)
	{
		// Each SetLabel overload calls the next smaller one, so all of them resize the collider.
		SetLabel(title, message, yesLabel, noLabel);
		messageLabel.pivot = pivot;
	}

	public void SetLabel(string title, string message, string yesLabel, string noLabel, UIWidget.Pivot pivot, Vector3 messagePos)
	{
		SetLabel(title, message, yesLabel, noLabel, pivot);
		messageLabel.transform.localPosition = messagePos;
	}

	public void SetPivot(UIWidget.Pivot pivot)
	{
		messageLabel.pivot = pivot;
	}

	public void SetButtonText(string YesText, string NoText)
	{
		yesButtonLabel.text = YesText;
		noButtonLabel.text = NoText;
	}

	public void BackgroundOpacity()
	{
		// The background sprite changes to WhiteBG, and a copy is added as a child at depth 1 with
		// the same scale.
		background.spriteName = "WhiteBG";
		UISlicedSprite sprite = NGUITools.AddChild(gameObject, background.gameObject).GetComponent<UISlicedSprite>();
		sprite.spriteName = "WhiteBG";
		sprite.depth = 1;
		sprite.transform.localScale = background.transform.localScale;
	}

	private void ColliderSet()
	{
		// The collider covers the whole UI root width and height, with zero depth.
		m_Collider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0f);
	}

	protected void SetFocus()
	{
		List<GameObject> targets = new List<GameObject>();
		// The label parents are the button objects that take focus.
		targets.Add(yesButtonLabel.transform.parent.gameObject);
		targets.Add(noButtonLabel.transform.parent.gameObject);

		UIFocusableComponent.CreateAndSetFocus(targets.ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
	}
}
