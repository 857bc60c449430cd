/*
 * Shows an NGUI yes/no dialog confirming the unlock of a main tower transporter level. It lists
 * the required inspection value, the price and the player's money. Create loads the prefab under
 * the UI root and calls Init, which can clear the practicable flag that Awake set to true when
 * inspection or money falls short. Start then builds the focus list from that flag. Yes hides the
 * dialog and passes true to the callback, the back key passes false and destroys it, and No only
 * destroys it.
 */
using System;
using System.Collections.Generic;
using Torrelix.AutoGuide;
using UGUI;
using UnityEngine;

public class MainTowerTransporterSubmitDialog : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_YesButtonLabel;

	[SerializeField]
	private UILabel m_NoButtonLabel;

	[SerializeField]
	private UILabel m_PriceTextLabel;

	[SerializeField]
	private UILabel m_haveMoneyTextLabel;

	[SerializeField]
	private UISprite m_PriceBackGround;

	[SerializeField]
	private BoxCollider bgCollider;

	[SerializeField]
	private UILabel messageLabel;

	[SerializeField]
	private UILabel priceLabel;

	[SerializeField]
	private UILabel m_haveMoneyLabel;

	[SerializeField]
	private GameObject m_YesButton;

	[SerializeField]
	private GameObject m_NoButton;

	/// <summary>
	/// Result callback: true from the Yes button, false from the back key.
	/// </summary>
	private Action<bool> action;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// True only while both requirements are met; decides whether Yes is clickable and focusable.
	/// </summary>
	private bool m_practicable;

	/// <summary>
	/// Grey applied to the Yes label when the unlock cannot go ahead.
	/// </summary>
	private readonly Color32 OFF_BUTTON_COLOR = new Color32(141, 141, 141, byte.MaxValue);

	public static MainTowerTransporterSubmitDialog Create(Action<bool> action, MainTowerTransportElement selLevelInfo, bool isPriceLabelEnable)
	{
		GameObject original = (GameObject)Resources.Load("Dialog/Maintower/UI_MainTowerTransporterSubmitDialog");
		GameObject parent = GameObject.Find(GameConstants.UI_ROOT_PATH);
		// For an active prefab, Awake runs during this instantiation, so its defaults are in place
		// before Init overrides them.
		GameObject gameObject = NGUITools.AddChild(parent, original);
		MainTowerTransporterSubmitDialog component = gameObject.GetComponent<MainTowerTransporterSubmitDialog>();
		component.Init(action, selLevelInfo, isPriceLabelEnable);
		return component;
	}

	private void Init(Action<bool> action, MainTowerTransportElement selLevelInfo, bool isPriceLabelEnable)
	{
		this.action = action;
		messageLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.MT_TRANSPORTER_UnlockingBegin), selLevelInfo.name) + "\n";
		int needInspection = selLevelInfo.needInspection;
		if (Input.GetKey(KeyCode.Alpha1))
		{
			needInspection = 9999;
		}
		// A requirement of zero or less adds no inspection line to the message.
		if (needInspection > 0)
		{
			messageLabel.text = messageLabel.text + string.Format("{0}{1}", StringTable.GetStringTable(StringTable.TableData.MT_TRANSPORTER_inspectionPoint), needInspection.ToString());
		}
		PlayerStatus playerStatus = PlayerController.inst.playerStatus;
		if (playerStatus.Inspection < needInspection)
		{
			m_practicable = false;
		}
		priceLabel.text = selLevelInfo.price + StringTable.GetStringTable(StringTable.TableData.COMMON_MONEY);
		// Money minus price. For example, 300 money and a 500 price gives -200, which puts a
		// newline before the money amount and marks the dialog impracticable. With 800 money the
		// result is 300 and the prefix stays empty.
		int num = playerStatus.money - selLevelInfo.price;
		if (num >= 0)
		{
			m_haveMoneyLabel.text = string.Empty;
		}
		else
		{
			m_haveMoneyLabel.text = "\n";
			m_practicable = false;
		}
		UILabel uILabel = m_haveMoneyLabel;
		uILabel.text = uILabel.text + playerStatus.money + StringTable.GetStringTable(StringTable.TableData.COMMON_MONEY);
		SetPriceLabelEnable(isPriceLabelEnable);
		// Disabling the collider stops clicks on Yes; Start also leaves Yes out of the focus list.
		if (!m_practicable)
		{
			m_YesButton.GetComponent<Collider>().enabled = false;
			m_YesButtonLabel.color = OFF_BUTTON_COLOR;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.MT_TRANSPORTER_UnlockingConfirmTitle);
		m_YesButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_YessNoPopHitOK);
		m_NoButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_YessNoPopHitNG);
		m_PriceTextLabel.text = StringTable.GetStringTable(StringTable.TableData.MT_TRANSPORTER_Price);
		m_haveMoneyTextLabel.text = StringTable.GetStringTable(StringTable.TableData.MT_TRANSPORTER_haveMoney);
		m_practicable = true;
	}

	private void Start()
	{
		// Stretches the background collider to the screen size, so taps outside the buttons land
		// on the dialog.
		bgCollider.size = new Vector3(Screen.width, Screen.height, 1f);
		Vector3 position = base.gameObject.transform.position;
		position.z = -50f * base.gameObject.transform.lossyScale.z;
		base.gameObject.transform.position = position;
		// Focus is set here rather than in Awake because the list depends on m_practicable, which
		// Init may have cleared.
		SetFocus();
	}

	public override void OnChildClick(GameObject component)
	{
		string text = component.name;
		if (text == null)
		{
			return;
		}
		if (text == "Button_Yes")
		{
			// Hides before invoking the callback, so the dialog is inactive but not destroyed
			// while the callback runs.
			Hide();
			action(true);
		}
		else if (text == "Button_No")
		{
			// No destroys the dialog without invoking the callback.
			Close();
		}
	}

	public override void OnBackKey()
	{
		// The callback gets false before the object is destroyed.
		action(false);
		Close();
	}

	public void Hide()
	{
		// Deactivates the whole hierarchy but keeps the object alive, unlike Close.
		CommonUtilBase.SetActiveRecursively(base.gameObject, false);
	}

	public void Close()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void SetPriceLabelEnable(bool isEnable)
	{
		priceLabel.enabled = isEnable;
		m_PriceTextLabel.enabled = isEnable;
		m_PriceBackGround.enabled = isEnable;
	}

	private void SetFocus()
	{
		// The focusable objects are Yes, only when practicable, followed by No.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		// When impracticable, the list holds only No.
		if (m_practicable)
		{
			list.Add(m_YesButton);
		}
		list.Add(m_NoButton);
		return list;
	}
}
