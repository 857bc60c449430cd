/*
 * Drives one gamepad-configuration panel: it fills its child labels with the button symbol bound
 * to each function and that function's name, lets the player pick a function to rebind by clicking
 * a child button, and manages UI focus among its button colliders. Awake fills the labels and then
 * builds a focus component over every child BoxCollider, ordered top to bottom. A click records
 * the chosen axis and the two labels that keyText and curFuncText then read, and turns on the
 * owner window's confirm flag, so Owner must be set first. ChangeText rewrites one binding's
 * symbol, and the cancel button hands focus back to the owner window.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// パッドコンフィグパネル.
/// </summary>
public class PadConfigPanel : UiPanelControl
{
	/// <summary>
	/// パッドコンフィグウィンドウ.
	/// </summary>
	OptionPadConfigWindow owner;

	/// <summary>
	/// Read by CheckLeftInput and OnChildClick without a null check, so it must be assigned before
	/// the player can click or cancel on this panel.
	/// </summary>
	public OptionPadConfigWindow Owner
	{
		get { return owner; }
		set { owner = value; }
	}

	/// <summary>
	/// ボタン名
	/// </summary>
	UILabel buttonName;

	/// <summary>
	/// 現在設定されているテキスト.
	/// </summary>
	UILabel curText;

	/// <summary>
	/// 説明テキスト
	/// </summary>
	UILabel explainText;

	/// <summary>
	/// フォーカス制御用コンポーネント.
	/// </summary>
	UIFocusableComponent focusCom;

	/// <summary>
	/// フォーカス制御用コンポーネント.
	/// </summary>
	public UIFocusableComponent FocusCom { get { return focusCom; } }

	/// <summary>
	/// 選択中の機能.
	/// </summary>
	PadInput.Axes cur_function = PadInput.Axes.LStick_Down;

	/// <summary>
	/// Starts as LStick_Down and changes only through OnChildClick when the clicked object's name
	/// matches one of its cases.
	/// </summary>
	public PadInput.Axes curFunction
	{
		get { return cur_function; }
		private set { cur_function = value; }
	}


	/// <summary>
	/// Labels are filled before the focus component is built; neither step depends on the other's
	/// result.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// 固定Textの取得と設定
		SetText();

		// 移動制御クラスを作成（子要素のcolliderの個数分追加されているはず）
		SetFocusCom();
	}

	/// <summary>
	/// Polled every frame so the cancel button can send focus back to the owner window.
	/// </summary>
	void Update()
	{
		CheckLeftInput();
	}

	/// <summary>
	/// クリックされたボタンの機能を選択する.
	/// </summary>
	/// <param name="_button_obj">_button_obj.</param>
	public override void OnChildClick(GameObject _button_obj)
	{
		// An object name not listed here leaves curFunction unchanged, but the label lookups below
		// still run.
		switch(_button_obj.name)
		{
			// 移動
			case "LStick_Down":
				curFunction = PadInput.Axes.LStick_Down;
				break;
			case "LStick_Up":
				curFunction = PadInput.Axes.LStick_Up;
				break;
			case "LStick_Right":
				curFunction = PadInput.Axes.LStick_Right;
				break;

			// アクション
			case "Button_X":
				curFunction = PadInput.Axes.Button_X;
				break;
			case "Button_Y":
				curFunction = PadInput.Axes.Button_Y;
				break;
			case "RStick_Down":
				curFunction = PadInput.Axes.RStick_Down;
				break;
			case "RStick_Up":
				curFunction = PadInput.Axes.RStick_Up;
				break;
			case "RStick_Right":
				curFunction = PadInput.Axes.RStick_Right;
				break;
			case "RStick_Left":
				curFunction = PadInput.Axes.RStick_Left;
				break;
			case "Button_LStick":
				curFunction = PadInput.Axes.Button_LStick;
				break;
		}

		// Takes the first four characters of the button name, so "Button_X" gives "ButtKey" and
		// "LStick_Down" gives "LStiKey"; a name shorter than four characters throws, and a missing
		// child makes Find return null so GetComponent throws.
		string key_name = _button_obj.name.Substring(0, 4) + "Key";

		clickKeyLabel = transform.Find(key_name).GetComponent<UILabel>();
		selectButtonLabel = _button_obj.transform.Find("Label").GetComponent<UILabel>();

		// Tells the owner window that a function is selected, which it reads as its confirm flag.
		Owner.enableConfirm = true;
	}

	// キー名テキスト
	UILabel clickKeyLabel;

	/// <summary>
	/// The getter needs a prior OnChildClick to have set clickKeyLabel; the setter ignores null or
	/// empty text so the shown key is never blanked.
	/// </summary>
	public string keyText
	{
		get { return clickKeyLabel.text; }
		set
		{
			if(System.String.IsNullOrEmpty(value))
			{
				return;
			}
			clickKeyLabel.text = value;
		}
	}

	// 選択ボタン
	UILabel selectButtonLabel;

	public string curFuncText
	{
		get
		{
			// Before any click there is no selected button label, so this yields an empty string
			// rather than throwing.
			return (selectButtonLabel == null) ? string.Empty : selectButtonLabel.text;
		}
	}


	/// <summary>
	/// フォーカス制御用クラスの作成.
	/// </summary>
	private void SetFocusCom()
	{
		// 移動制御クラスを作成（子要素のcolliderの個数分追加されているはず）
		focusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
		// Set after creation so the flag applies to the component just made for this panel.
		focusCom.disableDefaultLRMove = true;
	}

	private List<GameObject> GetFocusObjList()
	{
		var ret = new List<GameObject>();
		{
			// キー一個一個のcollider
			var collider_list = new List<BoxCollider>();
			collider_list.AddRange(this.transform.GetComponentsInChildren<BoxCollider>());
			// Sorts by descending local y so focus order runs top to bottom; for y values 10 and
			// -20 the result is -30, putting the y=10 collider first. The int cast truncates, so
			// colliders less than one unit apart compare equal and keep no guaranteed order, since
			// List.Sort is not stable.
			collider_list.Sort((BoxCollider a, BoxCollider b) =>
			{
				return (int)(b.transform.localPosition.y - a.transform.localPosition.y);
			});
			foreach(var col in collider_list)
			{
				ret.Add(col.gameObject);
			}
		}

		return ret;
	}

	/// <summary>
	/// フォーカスの変更
	/// </summary>
	public void ChangeFocus()
	{
		// focusCom exists only after Awake has run, so this call is a no-op before then.
		if(focusCom != null)
		{
			UIFocusManager.RequestFocus(focusCom);
			// Resets the selection after taking focus so the panel starts from its default entry.
			focusCom.SelectReset();
		}
	}

	/// <summary>
	/// 左入力コンフィグカテゴリ移動
	/// </summary>
	private void CheckLeftInput()
	{
		if(PadInput.GetButtonDown(PadInput.Axes.CancelButtonUI))
		{
			// Only acts while this panel holds focus, so cancel pressed elsewhere does not move
			// focus.
			if(UIFocusManager.NowFocusComponent == focusCom)
			{
				this.Owner.ChangeFocus();
			}
		}
	}

	/// <summary>
	/// 設定文字列の変更.
	/// </summary>
	/// <returns><c>true</c>, if text was changed, <c>false</c> otherwise.</returns>
	/// <param name="_func">Function.</param>
	/// <param name="_button">Button.</param>
	public bool ChangeText(PadInput.Axes _func, ControllerButtons _button)
	{
		UILabel label = null;

		string button_name = string.Empty;

		// Unlisted axes return false before any label is touched; listed ones map to the child of
		// the same name.
		switch(_func)
		{
			// 移動
			case PadInput.Axes.LStick_Down:
				button_name = "LStick_Down";
				break;
			case PadInput.Axes.LStick_Up:
				button_name = "LStick_Up";
				break;
			case PadInput.Axes.LStick_Right:
				button_name = "LStick_Right";
				break;
			// アクション
			case PadInput.Axes.Button_X:
				button_name = "Button_X";
				break;
			case PadInput.Axes.Button_Y:
				button_name = "Button_Y";
				break;
			case PadInput.Axes.RStick_Down:
				button_name = "RStick_Down";
				break;
			case PadInput.Axes.RStick_Up:
				button_name = "RStick_Up";
				break;
			case PadInput.Axes.RStick_Right:
				button_name = "RStick_Right";
				break;
			case PadInput.Axes.RStick_Left:
				button_name = "RStick_Left";
				break;
			case PadInput.Axes.Button_LStick:
				button_name = "Button_LStick";
				break;
			default:
				return false;
		}
		// Expects a child named after the function with a "Label2" child; if it is absent Find
		// returns null and GetComponent throws.
		label = transform.Find(button_name + "/Label2").GetComponent<UILabel>();

		label.text = Axes2String(_func);

		return true;
	}

	/// <summary>
	/// Axesに設定されているボタンのSymbol文字を返す.
	/// </summary>
	/// <returns>The button string.</returns>
	string Axes2String(PadInput.Axes _axes)
	{
		// Converts the axis to its button ID and then to the symbol text held by the shared
		// PadController instance.
		return PadController.inst.ButtonID2SymbolString(PadInput.Axes2ButtonID(_axes));
	}

	public void UpdateButtonText()
	{
		// 固定Textの取得と設定
		SetText();
	}


	/// <summary>
	/// UILabel一覧
	/// </summary>
	private void SetText()
	{
		// UILabel取得
		UILabel[] labels = transform.GetComponentsInChildren<UILabel>();

		// GetComponentsInChildren without includeInactive skips inactive objects, so an inactive
		// panel finds no labels here; the flag lets OnEnable redo the work.
		b_is_deactive_set_text = labels.Length == 0;

		foreach(var label in labels)
		{
			string ret_text = string.Empty;

			// ラベル名から設定されているボタンの文字を取得する
			switch(label.gameObject.name)
			{
				#region 移動
				// First pass matches labels by their own name and shows the bound button symbol.
				case "LStick_DownLabel":
					ret_text = Axes2String(PadInput.Axes.LStick_Down);
					break;
				case "LStick_UpLabel":
					ret_text = Axes2String(PadInput.Axes.LStick_Up);
					break;
				case "LStick_RightLabel":
					ret_text = Axes2String(PadInput.Axes.LStick_Right);
					break;
				#endregion
				#region 決定・その他
				case "LStick_LeftLabel":
				case "DPad_DownLabel":
				case "DPad_UpLabel":
				case "DPad_RightLabel":
				case "DPad_LeftLabel":
				case "Button_BackLabel":
				case "Button_PauseLabel":
				case "Button_SelectLabel":
				case "Button_ALabel":
				case "Button_BLabel":
					// These fixed functions all show the shortcut text formatted with 1.
					ret_text = string.Format(StringTable.GetStringTable(StringTable.TableData.PadConfigFunc_Shortcut), 1);
					break;
				#endregion
				#region 追加
				case "Button_XLabel":
					ret_text = Axes2String(PadInput.Axes.Button_X);
					break;
				case "Button_YLabel":
					ret_text = Axes2String(PadInput.Axes.Button_Y);
					break;
				case "RStick_DownLabel":
					ret_text = Axes2String(PadInput.Axes.RStick_Down);
					break;
				case "RStick_UpLabel":
					ret_text = Axes2String(PadInput.Axes.RStick_Up);
					break;
				case "RStick_RightLabel":
					ret_text = Axes2String(PadInput.Axes.RStick_Right);
					break;
				case "RStick_LeftLabel":
					ret_text = Axes2String(PadInput.Axes.RStick_Left);
					break;
				case "Button_LStickLabel":
					ret_text = Axes2String(PadInput.Axes.Button_LStick);
					break;
				#endregion
			}

			// A label filled by the first pass is done; the rest are named by their parent button
			// in the second pass.
			if(ret_text != string.Empty)
			{
				label.text = ret_text;
				continue;
			}

			// ボタンの設定名から機能名を取得する
			switch(label.transform.parent.name)
			{
				case "LStick_Down":
					ret_text = StringTable.GetStringTable(StringTable.TableData.Common_Cancel);
					break;
				case "LStick_Up":
					ret_text = StringTable.GetStringTable(StringTable.TableData.Common_Decide);
					break;
				case "LStick_Right":
					ret_text = StringTable.GetStringTable(StringTable.TableData.PadConfigFunc_Move);
					break;
				case "LStick_Left":
					ret_text = StringTable.GetStringTable(StringTable.TableData.PadConfigFunc_Up);
					break;
				case "DPad_Down":
					ret_text = StringTable.GetStringTable(StringTable.TableData.PadConfigFunc_Down);
					break;
				case "DPad_Up":
					ret_text = StringTable.GetStringTable(StringTable.TableData.PadConfigFunc_Left);
					break;
				case "DPad_Right":
					ret_text = StringTable.GetStringTable(StringTable.TableData.PadConfigFunc_Right);
					break;
				case "DPad_Left":
					ret_text = StringTable.GetStringTable(StringTable.TableData.PadConfigFunc_Move2);
					break;
				case "Button_Back":
					ret_text = StringTable.GetStringTable(StringTable.TableData.PadConfigFunc_Menu);
					break;
				case "Button_Pause":
					ret_text = StringTable.GetStringTable(StringTable.TableData.PadConfigFunc_Up);
					break;
				case "Button_Select":
					ret_text = StringTable.GetStringTable(StringTable.TableData.PadConfigFunc_Down);
					break;
				case "Button_A":
					ret_text = StringTable.GetStringTable(StringTable.TableData.PadConfigFunc_Left);
					break;
				case "Button_B":
					ret_text = StringTable.GetStringTable(StringTable.TableData.PadConfigFunc_Right);
					break;
				case "Button_X":
					ret_text = StringTable.GetStringTable(StringTable.TableData.PadConfig_AnalogButton);
					break;
				case "Button_Y":
					// Skill slots are numbered 1 to 6 in order from Button_Y to Button_LStick.
					ret_text = string.Format(StringTable.GetStringTable(StringTable.TableData.PadConfigFunc_Skill), 1);
					break;
				case "RStick_Down":
					ret_text = string.Format(StringTable.GetStringTable(StringTable.TableData.PadConfigFunc_Skill), 2);
					break;
				case "RStick_Up":
					ret_text = string.Format(StringTable.GetStringTable(StringTable.TableData.PadConfigFunc_Skill), 3);
					break;
				case "RStick_Right":
					ret_text = string.Format(StringTable.GetStringTable(StringTable.TableData.PadConfigFunc_Skill), 4);
					break;
				case "RStick_Left":
					ret_text = string.Format(StringTable.GetStringTable(StringTable.TableData.PadConfigFunc_Skill), 5);
					break;
				case "Button_LStick":
					ret_text = string.Format(StringTable.GetStringTable(StringTable.TableData.PadConfigFunc_Skill), 6);
					break;
			}

			// A label matching neither switch is set to an empty string.
			label.text = ret_text;
		}
	}

	/// <summary>
	/// 途中でonになったとき更新する.
	/// </summary>
	void OnEnable()
	{
		// Runs only when the last SetText found no labels, and clears the flag so later enables do
		// not refill again.
		if(this.b_is_deactive_set_text)
		{
			// 更新
			SetText();

			// フラグオフ
			b_is_deactive_set_text = false;
		}
	}
	/// <summary>
	/// True when SetText ran while no active labels were found, waiting for OnEnable to retry.
	/// </summary>
	bool b_is_deactive_set_text = false;
}
