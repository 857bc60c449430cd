/*
 * Runs the option menu's category panel. Awake looks up its child buttons and their sprites by
 * name and decides whether the help book button is shown. Start fills the labels from the
 * manager's text table, so SetManager must be called before Start; every click handler also reads
 * m_Mane. Each child click is routed by the clicked object's name to an OptionWindowManager call,
 * and clicks and the back key are dropped while the manager reports IsUpdateTask. The chosen
 * category is shown by tinting its sprite with the select color and setting the other four to
 * white.
 */
using System.Collections.Generic;
using UnityEngine;

public class OptionSelectWindow : UiPanelControl
{
	protected override void Awake()
	{
		base.Awake();
		// Color32 channels are bytes, so byte.MaxValue is a full channel. The value is converted
		// implicitly to the Color field.
		this.m_SelectColor = new Color32(84, byte.MaxValue, 0, byte.MaxValue);
		// The child names must match the scene objects exactly. If Transform.Find finds no match
		// it returns null, and reading .gameObject on that throws.
		this.m_GraphicButton = base.gameObject.transform.Find("UI_H_OptionButton_Graph").gameObject;
		this.m_SoundButton = base.gameObject.transform.Find("UI_H_OptionButton_Sound").gameObject;
		this.m_ControlButton = base.gameObject.transform.Find("UI_H_OptionButton_Control").gameObject;
		this.m_ChatButton = base.gameObject.transform.Find("UI_H_OptionButton_Chat").gameObject;
		this.m_DefaultButton = base.gameObject.transform.Find("UI_H_OptionButton_Default").gameObject;
		this.m_OKButton = base.gameObject.transform.Find("UI_H_OptionButton_OK").gameObject;
		this.m_MiniMapButton = base.gameObject.transform.Find("UI_H_OptionButton_MiniMap").gameObject;
		this.m_GraphicSprite = this.m_GraphicButton.transform.Find("UISprite").gameObject;
		this.m_SoundSprite = this.m_SoundButton.transform.Find("UISprite").gameObject;
		this.m_ControlSprite = this.m_ControlButton.transform.Find("UISprite").gameObject;
		this.m_ChatSprite = this.m_ChatButton.transform.Find("UISprite").gameObject;
		this.m_MiniMapSprite = this.m_MiniMapButton.transform.Find("UISprite").gameObject;
		// The graphics category starts tinted as selected, without a ChangeGraphic call here.
		this.m_GraphicSprite.GetComponent<UISlicedSprite>().color = this.m_SelectColor;
		// The invite entry is a nullable struct. If it is missing or disabled, the help book
		// button is hidden and helpBookElement stays null, so OnClickHelpBook does nothing.
		ContentInviteElement? contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.OptionSelectWindow);
		if (contentInviteElement != null)
		{
			if (contentInviteElement.Value.isEnable)
			{
				this.helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInviteElement.Value.help_book_id);
			}
			else
			{
				// m_helpBookButton is serialized, so it has to be assigned in the inspector before
				// Awake runs.
				this.m_helpBookButton.SetActive(false);
			}
		}
		else
		{
			this.m_helpBookButton.SetActive(false);
		}
	}

	private void SetText()
	{
		// m_TextDict must hold keys 0 to 7. In order they map to the title, the five categories,
		// the default button and the decide button.
		this.m_TitleLabel.text = this.m_Mane.m_TextDict[0];
		this.m_GraphicLabel.text = this.m_Mane.m_TextDict[1];
		this.m_SoundLabel.text = this.m_Mane.m_TextDict[2];
		this.m_ControlLabel.text = this.m_Mane.m_TextDict[3];
		this.m_ChatLabel.text = this.m_Mane.m_TextDict[4];
		this.m_MinimapLabel.text = this.m_Mane.m_TextDict[5];
		this.m_DefaultLabel.text = this.m_Mane.m_TextDict[6];
		this.m_DecideLabel.text = this.m_Mane.m_TextDict[7];
	}

	private void Start()
	{
		this.SetText();
	}

	/// <summary>
	/// A new list is built on each call. The help book button is not in it.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		return new List<GameObject>
		{
			this.m_GraphicButton,
			this.m_SoundButton,
			this.m_OKButton,
			this.m_ControlButton,
			this.m_ChatButton,
			this.m_MiniMapButton,
			this.m_DefaultButton
		};
	}

	public void SetManager(OptionWindowManager in_Mane)
	{
		this.m_Mane = in_Mane;
	}

	public override void OnChildClick(GameObject component)
	{
		// While the manager is updating, clicks are ignored rather than queued.
		if (this.m_Mane.IsUpdateTask)
		{
			return;
		}
		this.ClickTask(component);
	}

	private void ClickTask(GameObject component)
	{
		// Dispatch matches on GameObject names. A renamed button in the scene falls through the
		// switch and its click does nothing.
		switch (component.name)
		{
		case "UI_H_OptionButton_Graph":
			this.ClickGraphicButton();
			break;
		case "UI_H_OptionButton_Sound":
			this.ClickSoundButton();
			break;
		case "UI_H_OptionButton_Control":
			this.ClickControlButton();
			break;
		case "UI_H_OptionButton_Chat":
			this.ClickChatButton();
			break;
		case "UI_H_OptionButton_MiniMap":
			this.ClickMiniMapButton();
			break;
		case "UI_H_OptionButton_Default":
			this.ClickDefaultButton();
			break;
		case "UI_H_OptionButton_OK":
			this.ClickOKButton();
			break;
		case "OptionHelpBookButton":
			this.OnClickHelpBook();
			break;
		}
	}

	private void OnClickHelpBook()
	{
		if (this.helpBookElement != null)
		{
			// The manager is switched off while the help content is open. The callback switches it
			// back on and shows the button again, whatever value res has.
			this.m_Mane.ChangeOff();
			this.m_helpBookButton.SetActive(false);
			HelpContentExec.Create(delegate(bool res)
			{
				this.m_Mane.ChangeOn();
				this.m_helpBookButton.SetActive(true);
			}, this.helpBookElement);
		}
	}

	public override void OnBackKey()
	{
		if (this.m_Mane.IsUpdateTask)
		{
			return;
		}
		// The back key closes without saving, while the OK button calls CloseAll instead.
		this.m_Mane.CloseNotSave();
	}

	private void ClickGraphicButton()
	{
		// Each category handler tints exactly one sprite with the select color. Default and OK
		// have no sprite, so they leave the current tint unchanged.
		this.m_Mane.ChangeGraphic();
		this.m_GraphicSprite.GetComponent<UISlicedSprite>().color = this.m_SelectColor;
		this.m_SoundSprite.GetComponent<UISlicedSprite>().color = Color.white;
		this.m_ControlSprite.GetComponent<UISlicedSprite>().color = Color.white;
		this.m_ChatSprite.GetComponent<UISlicedSprite>().color = Color.white;
		this.m_MiniMapSprite.GetComponent<UISlicedSprite>().color = Color.white;
	}

	private void ClickSoundButton()
	{
		this.m_Mane.ChangeSound();
		this.m_GraphicSprite.GetComponent<UISlicedSprite>().color = Color.white;
		this.m_SoundSprite.GetComponent<UISlicedSprite>().color = this.m_SelectColor;
		this.m_ControlSprite.GetComponent<UISlicedSprite>().color = Color.white;
		this.m_ChatSprite.GetComponent<UISlicedSprite>().color = Color.white;
		this.m_MiniMapSprite.GetComponent<UISlicedSprite>().color = Color.white;
	}

	private void ClickControlButton()
	{
		this.m_Mane.ChangeControl();
		this.m_GraphicSprite.GetComponent<UISlicedSprite>().color = Color.white;
		this.m_SoundSprite.GetComponent<UISlicedSprite>().color = Color.white;
		this.m_ControlSprite.GetComponent<UISlicedSprite>().color = this.m_SelectColor;
		this.m_ChatSprite.GetComponent<UISlicedSprite>().color = Color.white;
		this.m_MiniMapSprite.GetComponent<UISlicedSprite>().color = Color.white;
	}

	private void ClickChatButton()
	{
		this.m_Mane.ChangeChat();
		this.m_GraphicSprite.GetComponent<UISlicedSprite>().color = Color.white;
		this.m_SoundSprite.GetComponent<UISlicedSprite>().color = Color.white;
		this.m_ControlSprite.GetComponent<UISlicedSprite>().color = Color.white;
		this.m_ChatSprite.GetComponent<UISlicedSprite>().color = this.m_SelectColor;
		this.m_MiniMapSprite.GetComponent<UISlicedSprite>().color = Color.white;
	}

	private void ClickMiniMapButton()
	{
		this.m_Mane.ChangeMiniMap();
		this.m_GraphicSprite.GetComponent<UISlicedSprite>().color = Color.white;
		this.m_SoundSprite.GetComponent<UISlicedSprite>().color = Color.white;
		this.m_ControlSprite.GetComponent<UISlicedSprite>().color = Color.white;
		this.m_ChatSprite.GetComponent<UISlicedSprite>().color = Color.white;
		this.m_MiniMapSprite.GetComponent<UISlicedSprite>().color = this.m_SelectColor;
	}

	private void ClickDefaultButton()
	{
		// The coroutine is started on the manager, so it is tied to the manager's MonoBehaviour
		// and not to this panel.
		this.m_Mane.StartCoroutine(this.m_Mane.ChangeDefault());
	}

	private void ClickOKButton()
	{
		this.m_Mane.CloseAll();
	}

	public void ButtonOff()
	{
		// Disabling each BoxCollider stops clicks from reaching the seven buttons. The help book
		// button is not included, so it stays clickable.
		this.m_GraphicButton.GetComponent<BoxCollider>().enabled = false;
		this.m_SoundButton.GetComponent<BoxCollider>().enabled = false;
		this.m_ControlButton.GetComponent<BoxCollider>().enabled = false;
		this.m_ChatButton.GetComponent<BoxCollider>().enabled = false;
		this.m_MiniMapButton.GetComponent<BoxCollider>().enabled = false;
		this.m_DefaultButton.GetComponent<BoxCollider>().enabled = false;
		this.m_OKButton.GetComponent<BoxCollider>().enabled = false;
	}

	public void ButtonOn()
	{
		this.m_GraphicButton.GetComponent<BoxCollider>().enabled = true;
		this.m_SoundButton.GetComponent<BoxCollider>().enabled = true;
		this.m_ControlButton.GetComponent<BoxCollider>().enabled = true;
		this.m_ChatButton.GetComponent<BoxCollider>().enabled = true;
		this.m_MiniMapButton.GetComponent<BoxCollider>().enabled = true;
		this.m_DefaultButton.GetComponent<BoxCollider>().enabled = true;
		this.m_OKButton.GetComponent<BoxCollider>().enabled = true;
	}

	private OptionWindowManager m_Mane;

	private GameObject m_GraphicButton;

	private GameObject m_SoundButton;

	private GameObject m_ControlButton;

	private GameObject m_ChatButton;

	private GameObject m_DefaultButton;

	private GameObject m_OKButton;

	private GameObject m_MiniMapButton;

	private GameObject m_GraphicSprite;

	private GameObject m_SoundSprite;

	private GameObject m_ControlSprite;

	private GameObject m_ChatSprite;

	private GameObject m_MiniMapSprite;

	/// <summary>
	/// This holds the tint for the selected category sprite. Unselected sprites are set to
	/// Color.white.
	/// </summary>
	private Color m_SelectColor;

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_GraphicLabel;

	[SerializeField]
	private UILabel m_SoundLabel;

	[SerializeField]
	private UILabel m_ControlLabel;

	[SerializeField]
	private UILabel m_ChatLabel;

	[SerializeField]
	private UILabel m_MinimapLabel;

	[SerializeField]
	private UILabel m_DefaultLabel;

	[SerializeField]
	private UILabel m_DecideLabel;

	[SerializeField]
	private GameObject m_helpBookButton;

	/// <summary>
	/// This stays null unless the invite entry is enabled. OnClickHelpBook checks it before opening
	/// help.
	/// </summary>
	private HelpBookElement helpBookElement;
}
