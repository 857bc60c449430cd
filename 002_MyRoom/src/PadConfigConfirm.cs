/*
 * A confirmation panel that waits for one pad button or trigger press and hands it to the owning
 * window as the new binding for the function in selFunction. Awake finds the child labels, fills
 * the static texts and creates a focus component. OnEnable requests that focus and starts a
 * coroutine that polls PadController every frame. When a press converts, the owner is updated only
 * if ExchangeAxesMap succeeds, the pressed symbol is shown, and the panel closes by clearing
 * Owner.enableConfirm. OnDisable releases focus.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PadConfigConfirm : MonoBehaviour {

	private OptionPadConfigWindow owner;
	public OptionPadConfigWindow Owner {
		get {
			return owner;
		}
		set {
			owner = value;
		}
	}

	private UILabel buttonName;
	public string curButtonText {
		get {
			return (this.buttonName == null ? string.Empty : this.buttonName.text);
		}
		set {
			if (this.buttonName != null) {
				this.buttonName.text = value;
			}
		}
	}

	private UILabel curText;
	
	private UILabel explainText;
	public string curFuncText {
		set {
			if (!string.IsNullOrEmpty(value))
			{
				// The OPTION_MES235 string is used as a format with value inserted; a null or
				// empty value leaves the previous text.
				explainText.text = string.Format(StringTable.GetStringTable(StringTable.TableData.OPTION_MES235), value);
			}
		}
	}

	private UILabel titleText;

	private PadInput.Axes sel_function = PadInput.Axes.None;
	public PadInput.Axes selFunction {
		get {
			return sel_function;
		}
		set {
			sel_function = value;
		}
	}

	private string func_name;

	void Awake() {
		explainText = this.transform.Find( "Label_ConfirmDevecieButton" ).GetComponent<UILabel>();
		this.buttonName = this.transform.Find("Label_ConfirmDevecieButtonName").GetComponent<UILabel>();
		this.curText = this.transform.Find("Label_ConfirmDevecieCommand").GetComponent<UILabel>();
		this.titleText = this.transform.Find("Label_Title_ConfirmDeviceButton").GetComponent<UILabel>();
		
		this.explainText.text = string.Empty;
		this.buttonName.text = string.Empty;
		this.curText.text = StringTable.GetStringTable(StringTable.TableData.OPTION_MES236);
		this.titleText.text = StringTable.GetStringTable(StringTable.TableData.OPTION_MES234);

		SetFocus();
	}

	public void OnClick() {
		close_window();
	}

	private void close_window() {
		// Owner must be assigned before a click or a completed press, or this throws.
		Owner.enableConfirm = false;
		selFunction = PadInput.Axes.None;
	}

	UIFocusableComponent focusCom;
	void SetFocus()
	{
		focusCom = UIFocusableComponent.CreateAndSetFocus(new GameObject[] { }, UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);
	}

	void OnEnable()
	{
		UIFocusManager.RequestFocus(focusCom);
		StartCoroutine(RegistTask());
	}

	IEnumerator RegistTask()
	{
		int time;
		ControllerButtons button = ControllerButtons.NONE;
		ControllerAnalogTriggers trigger;
		PadInput.Axes axes;
		ControllerButtons cont;

		// Polling starts one frame after enabling.
		yield return null;

		while (true)
		{
			time = PadController.inst.firstInputButtonID;
			// A negative ID means no input this frame, so polling continues.
			if (0 <= time)
			{
				cont = ControllerButtons.NONE;
				trigger = ControllerAnalogTriggers.NONE;
				axes = PadInput.Axes.None;
				if (PadController.inst.ButtonID2Controller(time, ref button, ref trigger))
				{
					if (PadInput.ExchangeAxesMap(this.selFunction, button, trigger, ref axes, ref cont))
					{
						//ばっしょんにセット
						Owner.ChangeButtonText(axes, cont);
					}
					// Any converted press ends polling, so the panel still closes when
					// ExchangeAxesMap refuses the mapping.
					break;
				}
			}

			yield return null;
		}

		if (this.buttonName != null)
		{
			this.buttonName.text = PadController.inst.ButtonID2SymbolString(time);
		}

		// The symbol label is shown for one frame before closing.
		yield return null;

		this.close_window();
	}

	void OnDisable()
	{
		UIFocusManager.RemoveFocus(focusCom);
	}
}
