/*
 * Shows a two-choice dialog and reports the answer as a bool, both in m_result and through an
 * optional callback. Awake caches the title and message labels and hides the help button. Start
 * then sets up horizontal focus on the OK and NG buttons. Callers fill in the text before the
 * player answers. A click on OK or NG, or the back key, stores the result, invokes the callback,
 * and then deactivates the window rather than destroying it. The help button appears only after
 * SetHelpBookElement finds a matching help book entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class YesNoWindow : UiPanelControl
{
	public bool m_result;

	private Action<bool> m_ResFunc;

	private UILabel m_titleLabel;

	private UILabel m_messageLabel;

	private GameObject m_helpBookButton;

	private HelpBookElement m_helpBookElement;

	/// <summary>
	/// Sets what OK reports. When it is false, OK yields false, and NG or the back key yield true.
	/// </summary>
	private bool m_defaultYesResult = true;

	public UILabel MessageLabel
	{
		get
		{
			return m_messageLabel;
		}
	}

	public Action<bool> ResFunc
	{
		set
		{
			m_ResFunc = value;
		}
	}

	public bool DefaulttYesResult
	{
		set
		{
			m_defaultYesResult = value;
		}
	}

	public static YesNoWindow Create()
	{
		YesNoWindow yesNoWindow = CommonApiBase.CreateUi("DetailWindow", "DialogMacroYesNoWindow").AddComponent<YesNoWindow>();
		return yesNoWindow;
	}

	/// <summary>
	/// Unlike the parameterless overload, this one loads the prefab under DetailWindow30 and
	/// attaches the callback.
	/// </summary>
	public static YesNoWindow Create(Action<bool> res)
	{
		YesNoWindow yesNoWindow = CommonApiBase.CreateUi("DetailWindow30", "DialogMacroYesNoWindow").AddComponent<YesNoWindow>();
		yesNoWindow.ResFunc = res;
		return yesNoWindow;
	}

	protected override void Awake()
	{
		base.Awake();
		m_titleLabel = gameObject.transform.Find("TitleLabel").gameObject.GetComponent<UILabel>();
		m_messageLabel = gameObject.transform.Find("AboutWindow2").gameObject.GetComponent<UILabel>();
		// The help button is optional in the prefab. When it is found, it stays hidden until
		// SetHelpBookElement enables it.
		Transform transform = gameObject.transform.Find("Help_btn");
		if (transform != null)
		{
			m_helpBookButton = transform.gameObject;
			m_helpBookButton.SetActive(false);
		}
	}

	private void Start()
	{
		m_result = false;
		List<GameObject> list = new List<GameObject>();
		list.Add(gameObject.transform.Find("gameMainUI/musicVolume/Button_OK").gameObject);
		list.Add(gameObject.transform.Find("gameMainUI/soundVolume/Button_NG").gameObject);
		UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
	}

	public void SetText(string Title, string Message)
	{
		m_titleLabel.text = Title;
		m_messageLabel.text = Message;
	}

	public void SetButtonText(string YesText, string NoText)
	{
		gameObject.transform.Find("gameMainUI/musicVolume/Button_OK").gameObject.GetComponent<UILabel>().text = YesText;
		gameObject.transform.Find("gameMainUI/soundVolume/Button_NG").gameObject.GetComponent<UILabel>().text = NoText;
	}

	public void SetModal()
	{
		GameObject gameObject = base.gameObject.transform.Find("UpFrame").gameObject;
		// Sizes the frame's collider to 1.5 times the UI root, divided by the frame's local scale.
		// For example, a root 1280 wide at local scale 2 gives 1280 / 2 * 1.5 = 960 local units.
		gameObject.GetComponentInChildren<BoxCollider>().size = new Vector3(GameSystemBase.UIRootWidth / gameObject.transform.localScale.x * 1.5f, GameSystemBase.UIRootHeight / gameObject.transform.localScale.y * 1.5f, 1f);
		Vector3 position = base.gameObject.transform.position;
		// The z offset is multiplied by lossyScale.z, so the window keeps the same depth whatever
		// its world scale.
		position.z = -580f * base.gameObject.transform.lossyScale.z;
		base.gameObject.transform.position = position;
	}

	public void SetHelpBookElement(UiWindowNameEnum name)
	{
		if (m_helpBookButton != null)
		{
			// Only an enabled invite entry for this window name leads to a help book lookup. The
			// button is shown only when m_helpBookElement is non-null.
			ContentInviteElement? contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(name);
			if (contentInviteElement.HasValue && contentInviteElement.Value.isEnable)
			{
				m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInviteElement.Value.help_book_id);
			}
			if (m_helpBookElement != null)
			{
				m_helpBookButton.SetActive(true);
			}
		}
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(ClickTask(component));
	}

	/// <summary>
	/// Although it runs as a coroutine, it finishes in its first step, because every branch is
	/// synchronous and runs before yield break.
	/// </summary>
	private IEnumerator ClickTask(GameObject component)
	{
		string name = component.name;
		if (name == "Button_OK")
		{
			m_result = m_defaultYesResult;
			if (m_ResFunc != null)
			{
				m_ResFunc(m_defaultYesResult);
			}
			gameObject.SetActive(false);
		}
		else if (name == "Button_NG")
		{
			m_result = !m_defaultYesResult;
			if (m_ResFunc != null)
			{
				m_ResFunc(!m_defaultYesResult);
			}
			gameObject.SetActive(false);
		}
		else if (name == "Help_btn")
		{
			OnClickHelpBook();
		}
		yield break;
	}

	public override void OnBackKey()
	{
		// The back key is treated exactly like the NG button.
		m_result = !m_defaultYesResult;
		if (m_ResFunc != null)
		{
			m_ResFunc(!m_defaultYesResult);
		}
		gameObject.SetActive(false);
	}

	private void OnClickHelpBook()
	{
		if (m_helpBookElement != null)
		{
			// Hides the whole dialog while the help content is open. The delegate passed to
			// HelpContentExec.Create reactivates it.
			CommonUtilBase.SetChildActiveRecursively(gameObject, false);
			HelpContentExec.Create(delegate
			{
				CommonUtilBase.SetChildActiveRecursively(gameObject, true);
			}, m_helpBookElement);
		}
	}
}
