/*
 * Lets the player set up a defense room for one element and gathers the choices into a RoomSetting
 * that outside listeners read when Create is pressed. Awake fills the labels, wires the buttons,
 * the password checkbox and the inputs to handlers, and sets keyboard focus. SetElement must run
 * before any input is submitted, because it creates roomSetting and seeds its level,
 * reincarnation, combat-power and member values. Later handlers write straight into that object.
 * OnChildSubmit and InitInspection share the combat-power fields and keep the minimum no higher
 * than the maximum.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Torrelix;

public class DefenseCreateDetailWindow : UiPanelControl
{
	[SerializeField]
	private UILabel _leftTitleLabel;

	[SerializeField]
	private UILabel _rightTitleLabel;

	[SerializeField]
	private UILabel _closeButtonLabel;

	[SerializeField]
	private UILabel _createButtonLabel;

	[SerializeField]
	private UILabel _missionTitleLabel;

	[SerializeField]
	private UILabel _missionDescLabel;

	[SerializeField]
	private UILabel _subMissionTitleLabel;

	[SerializeField]
	private UILabel _subMissionDescLabel;

	[SerializeField]
	private UILabel _passwordLabel;

	[SerializeField]
	private UILabel _memberLabel;

	[SerializeField]
	private UILabel m_inspectionLabel;

	[SerializeField]
	private GameObject _createButton;

	[SerializeField]
	private GameObject _closeButton;

	[SerializeField]
	private UICheckbox _passwordCheckBox;

	[SerializeField]
	private UIInput _passwordInput;

	[SerializeField]
	private InputCheck combatPowerMinInput;

	[SerializeField]
	private InputCheck combatPowerMaxInput;

	[SerializeField]
	private UIInput _memberInput;

	[SerializeField]
	private UIDraggablePanel _subMissionDragPanel;

	/// <summary>
	/// Both events exist from construction, so Awake can bind the buttons to their Invoke methods
	/// before any listener subscribes; later AddListener calls on the same instance still fire.
	/// </summary>
	private DefenseCreateDetailWindow.ClickEvent _onClickCreate = new DefenseCreateDetailWindow.ClickEvent();
	private DefenseCreateDetailWindow.ClickEvent _onClickClose = new DefenseCreateDetailWindow.ClickEvent();

	private UILabel leftTitleLabel
	{
		get
		{
			return this._leftTitleLabel;
		}
	}

	private UILabel rightTitleLabel
	{
		get
		{
			return this._rightTitleLabel;
		}
	}

	private UILabel closeButtonLabel
	{
		get
		{
			return this._closeButtonLabel;
		}
	}

	private UILabel createButtonLabel
	{
		get
		{
			return this._createButtonLabel;
		}
	}

	private UILabel missionTitleLabel
	{
		get
		{
			return this._missionTitleLabel;
		}
	}

	private UILabel missionDescLabel
	{
		get
		{
			return this._missionDescLabel;
		}
	}

	private UILabel subMissionTitleLabel
	{
		get
		{
			return this._subMissionTitleLabel;
		}
	}

	private UILabel subMissionDescLabel
	{
		get
		{
			return this._subMissionDescLabel;
		}
	}

	private UILabel passwordLabel
	{
		get
		{
			return this._passwordLabel;
		}
	}

	private UILabel memberLabel
	{
		get
		{
			return this._memberLabel;
		}
	}

	private GameObject createButton
	{
		get
		{
			return this._createButton;
		}
	}

	private GameObject closeButton
	{
		get
		{
			return this._closeButton;
		}
	}

	private UICheckbox passwordCheckBox
	{
		get
		{
			return this._passwordCheckBox;
		}
	}

	private UIInput passwordInput
	{
		get
		{
			return this._passwordInput;
		}
	}

	private UIInput memberInput
	{
		get
		{
			return this._memberInput;
		}
	}

	public DefenseCreateDetailWindow.ClickEvent onClickCreate
	{
		get
		{
			return this._onClickCreate;
		}
	}

	public DefenseCreateDetailWindow.ClickEvent onClickClose
	{
		get
		{
			return this._onClickClose;
		}
	}

	private UIDraggablePanel subMissionDragPanel
	{
		get
		{
			return this._subMissionDragPanel;
		}
	}

	/// <summary>
	/// Stays null until SetElement runs, and each call to SetElement replaces it with a new object.
	/// </summary>
	public DefenseAcceptanceMode.RoomSetting roomSetting { get; private set; }

	private int combatPowerMin;
	/// <summary>
	/// Only a starting value: InitInspection overwrites it. Until then it caps a minimum submitted
	/// through OnChildSubmit.
	/// </summary>
	private int combatPowerMax = 999999;
	private int combatPowerMinLimit;
	private int combatPowerMaxLimit;

	protected override void Awake()
	{
		base.Awake();

		this.rightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.DEFENSE_CREATE_TITLE);
		this.missionTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.DEFENSE_MISSION_TITLE);
		this.subMissionTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.DEFENSE_SUBMISSION_TITLE);
		this.passwordLabel.text = StringTable.GetStringTable(StringTable.TableData.DEFENSE_PASSWORD_TITLE);
		this.memberLabel.text = StringTable.GetStringTable(StringTable.TableData.DEFENSE_MEMBER_TITLE);
		this.m_inspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.DEFENSE_INSPECTION_TITLE);
		this.createButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DEFENSE_CREATE_CREATE);
		this.closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BTN_CANCEL);

		this.createButton.AddComponent<UiDelegateComponent>().OnClickEvent += this.onClickCreate.Invoke;
		this.closeButton.AddComponent<UiDelegateComponent>().OnClickEvent += this.onClickClose.Invoke;
		// Delegate.Combine appends these handlers and keeps any already set on the checkbox and
		// inputs.
		this.passwordCheckBox.onStateChange = (UICheckbox.OnStateChange)System.Delegate.Combine(this.passwordCheckBox.onStateChange, new UICheckbox.OnStateChange(this.OnStateChangeIsPassword));
		this.memberInput.onSubmit = (UIInput.OnSubmit)System.Delegate.Combine(this.memberInput.onSubmit, new UIInput.OnSubmit(this.OnSubmitRecruitNum));
		this.passwordInput.onSubmit = (UIInput.OnSubmit)System.Delegate.Combine(this.passwordInput.onSubmit, new UIInput.OnSubmit(this.OnSubmitPassword));

		//戦力
		this.combatPowerMinInput.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		this.combatPowerMaxInput.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		SetFocus();
	}

	public override void OnBackKey()
	{
		// The back key acts exactly like Cancel and raises the same close event.
		this.onClickClose.Invoke();
	}

	public void SetElement(DefenseElement element)
	{
		this.roomSetting = new DefenseAcceptanceMode.RoomSetting();
		this.leftTitleLabel.text = element.name;

		this.roomSetting.element = element;

		this.roomSetting.levelMin = element.LimitLevelMin;
		this.roomSetting.levelMax = element.LimitLevelMax;
		this.roomSetting.reincarnationMin = 0;
		// Reincarnation is not tied to the element; it always spans from 0 to the global maximum.
		this.roomSetting.reincarnationMax = ReincarnationUtilBase.GetReincarnationCountMax();
		this.roomSetting.combatPowerMin = element.LimitPowerMin;
		this.roomSetting.combatPowerMax = element.LimitPowerMax;

		// This must follow the two lines above, since InitInspection reads the element's power
		// limits from roomSetting and then overwrites them.
		this.InitInspection();

		// One of join_num's slots is the host, so the recruit count is one less: join_num 4 gives
		// 3.
		this.roomSetting.recruitMemberNum = element.join_num - 1;

		// The checkbox shows the default hasPassword of the new RoomSetting, and the password text
		// starts empty.
		this.passwordCheckBox.isChecked = this.roomSetting.hasPassword;
		this.memberInput.text = this.roomSetting.element.join_num - 1 + "";
		this.passwordInput.text = string.Empty;

		// The callback fills both descriptions and resets the sub-mission scroll, so new text is
		// shown from the top.
		DefenseAcceptanceMode.CreateMissionString((string main, string sub) =>
		{
			this.missionDescLabel.text = main;
			this.subMissionDescLabel.text = sub;
			this.subMissionDragPanel.ResetPosition();
		}, element.id);
	}

	/// <summary>
	/// Any value outside 0 to join_num − 1 falls back to the maximum. With join_num 4, "2" stays 2,
	/// while "5", "-1" and "abc" all become 3, and the field is rewritten.
	/// </summary>
	private void OnSubmitRecruitNum(string text)
	{
		int val = 0;

		if(!string.IsNullOrEmpty(text))
		{
			if(int.TryParse(text, out val) && 0 <= val && val <= this.roomSetting.element.join_num - 1)
			{
				// 何もしない
			}
			else
			{
				val = this.roomSetting.element.join_num - 1;
				this.memberInput.text = val + "";				
			}
		}
		else
		{
			// Empty input also takes the maximum, but the field is left empty rather than
			// rewritten.
			val = this.roomSetting.element.join_num - 1;
		}
		
		this.roomSetting.recruitMemberNum = val;
	}

	private void OnSubmitPassword(string text)
	{
		this.roomSetting.password = text;
	}

	private void OnStateChangeIsPassword(bool state)
	{
		this.roomSetting.hasPassword = state;
	}

	public override void OnChildSubmit(GameObject component)
	{
		if (component.name != null)
		{
			// 実行顔戦力を補正する
			if(component.name == combatPowerMinInput.gameObject.name)
			{
				// The min input is converted with combatPowerMinLimit and the player's Inspection
				// as its first two arguments. It is then capped at the current maximum, so min
				// never passes max.
				this.combatPowerMin = CommonUtilBase.StringToInt(combatPowerMinLimit, PlayerController.inst.playerStatus.Inspection, combatPowerMinInput.text);
				this.combatPowerMin = Mathf.Min(this.combatPowerMin, this.combatPowerMax);
			}
			else if(component.name == combatPowerMaxInput.gameObject.name)
			{
				// The max input is raised to at least the current minimum, keeping min ≤ max. Both
				// fields are then redisplayed with the corrected values.
				this.combatPowerMax = CommonUtilBase.StringToInt(combatPowerMinLimit, combatPowerMaxLimit, combatPowerMaxInput.text);
				this.combatPowerMax = Mathf.Max(this.combatPowerMin, this.combatPowerMax);
			}

			combatPowerMinInput.text = combatPowerMin.ToString();
			combatPowerMaxInput.text = combatPowerMax.ToString();
			roomSetting.combatPowerMin = combatPowerMin;
			roomSetting.combatPowerMax = combatPowerMax;
		}
    }

	private void InitInspection()
    {
		// The computed range is used whole only when the player's own Inspection lies outside the
		// element's power limits.
		var range = Torrelix.CommonUtil.CalcRecruitmentCombatRange(PlayerController.inst.playerStatus.Inspection);

		// Example with element limits 1000–5000: an Inspection of 500 or 6000 takes range.start
		// and range.end for both limits and values.
		if(PlayerController.inst.playerStatus.Inspection < roomSetting.combatPowerMin || roomSetting.combatPowerMax < PlayerController.inst.playerStatus.Inspection)
		{
			// 自分の戦力が受付条件の範囲外なら、計算した募集範囲を使う
			this.combatPowerMinLimit = range.start;
			this.combatPowerMin = range.start;
			this.combatPowerMaxLimit = range.end;
			this.combatPowerMax = range.end;
		}
		else
		{
			// 戦力下限
			this.combatPowerMinLimit = roomSetting.combatPowerMin;
			this.combatPowerMin = roomSetting.combatPowerMin;

			// Inspection inside the limits keeps the element minimum, and the maximum is the
			// smaller of range.end and the element maximum. With limits 1000–5000, range.end 4000
			// gives 1000–4000, while range.end 6000 gives 1000–5000.
			if(range.end <= roomSetting.combatPowerMax)
	        {
				// 計算した募集範囲の上限が受付条件の上限以下なら、その値を戦力上限にする
				this.combatPowerMaxLimit = range.end;
				this.combatPowerMax = range.end;
			}
	        else
	        {
				// 受付条件の上限を超えていたら、受付条件の戦力上限
				this.combatPowerMaxLimit = roomSetting.combatPowerMax;
				this.combatPowerMax = roomSetting.combatPowerMax;
			}
		}

		// The inputs and roomSetting are both set from the result, so the displayed and stored
		// ranges match until the next submit.
		combatPowerMinInput.text = combatPowerMin.ToString();
		combatPowerMaxInput.text = combatPowerMax.ToString();
		roomSetting.combatPowerMin = combatPowerMin;
		roomSetting.combatPowerMax = combatPowerMax;
	}

	//フォーカストップの決定とフォーカスのセット
	void SetFocus()
	{
		// The seven objects from GetFocusObjList are registered in list order with this window as
		// owner.
		var topFocus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
																UIFocusableComponent.OperationMode.NORMAL,
																this.gameObject);
	}

	//コンポーネントを持つアイテムをリストアップ
	List<GameObject> GetFocusObjList()
    {
		var result = new List<GameObject>();

		result.Add(this.closeButton);
		result.Add(this.passwordCheckBox.gameObject);
		result.Add(this.combatPowerMinInput.gameObject);
		result.Add(this.combatPowerMaxInput.gameObject);
		result.Add(this.passwordInput.gameObject);
		result.Add(this.memberInput.gameObject);
		result.Add(this.createButton);

		return result;
	}

	/// <summary>
	/// A parameterless UnityEvent that the Create and Cancel buttons forward their clicks to.
	/// </summary>
	public class ClickEvent : UnityEngine.Events.UnityEvent { }
}
