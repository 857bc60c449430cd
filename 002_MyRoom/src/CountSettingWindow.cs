/*
 * Implements a modal count window built by Create. Create clamps the starting value into
 * minValue..maxValue, fills the labels and hooks the text input's change handler. The count can
 * change by single clicks, by holding up/down (repeated in Update, speeding up after a delay) or
 * by typed text. Every path ends in UpdateInputLabel, which clamps, redraws and enables or
 * disables the buttons. The decide button or back key passes the final count to the callback and
 * destroys the window.
 */
using System;
using UnityEngine;

public class CountSettingWindow : UiPanelControl
{
	// 参照
	[SerializeField] private UILabel labelTitle;
	[SerializeField] private UILabel labelMessage;
	[SerializeField] private UILabel labelCountingTarget;
	[SerializeField] private UIInput inputCount;
	[SerializeField] private GameObject buttonUp;
	[SerializeField] private UISprite spriteUpButton;
	[SerializeField] private GameObject buttonDown;
	[SerializeField] private UISprite spriteDownButton;
	[SerializeField] private GameObject buttonDecide;
	private BoxCollider colliderUpButton;
	private BoxCollider colliderDownButton;
	private UIButtonColor colorUpButton;
	private UIButtonColor colorDownButton;

	// 参照ではないメンバー
	private Action<int> action;
	/// <summary>
	/// The value reported on close; every change is routed through UpdateInputLabel, which clamps
	/// it into range.
	/// </summary>
	private int currentCount;
	private int minCount;
	private int maxCount;
	/// <summary>
	/// True while up or down is held; Update then adds addCount (+1 or -1) each time timeCountUp
	/// reaches the current interval.
	/// </summary>
	private bool isHoldPress;
	private int addCount;
	/// <summary>
	/// timeHoldPress is the total hold time, used to pick the interval; timeCountUp is the time
	/// since the last repeated step.
	/// </summary>
	private float timeHoldPress;
	private float timeCountUp;
	private const float CountingInterval = 0.25f;			// 数値加算インターバル
	private const float FastCountingInterval = 0.025f;	// 数値加算インターバル ※加算速度上昇時
	/// <summary>
	/// After 1.5 s of holding, the interval drops from 0.25 s to 0.025 s, so about four steps per
	/// second become about forty.
	/// </summary>
	private const float SwitchFastTime = 1.5f;			// 加算を速くするまでの時間
	private UIFocusableComponent focusCom = null;//< フォーカスコンポーネント

	/// <summary>
	/// 作成処理
	/// </summary>
	public static CountSettingWindow Create(Action<int> act,string title, string message, string countingTarget, int initialValue, int minValue, int maxValue)
	{
		// The callback is assigned only after Initialize, so nothing during initialization may
		// call CloseWindow.
		CountSettingWindow countSettingWindow = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "UiCountSettingWindow", false).GetComponent<CountSettingWindow>();
		countSettingWindow.Initialize(title, message, countingTarget, initialValue, minValue, maxValue);
		countSettingWindow.action = act;
		return countSettingWindow;
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	void Initialize(
		string title, string message, string countingTarget,
		int initialValue, int minValue, int maxValue)
	{
		currentCount = initialValue;
		minCount = minValue;
		// Min is applied before max, so if minValue exceeds maxValue the start ends at maxValue:
		// initial 0, min 5, max 3 gives 5, then 3.
		if (currentCount < minCount)
		{
			currentCount = minCount;
		}
		maxCount = maxValue;
		if (currentCount > maxCount)
		{
			currentCount = maxCount;
		}

		colliderUpButton = buttonUp.GetComponent<BoxCollider>();
		colorUpButton = buttonUp.GetComponent<UIButtonColor>();
		colliderDownButton = buttonDown.GetComponent<BoxCollider>();
		colorDownButton = buttonDown.GetComponent<UIButtonColor>();

		// 文字列の初期化
		labelTitle.text = title;
		labelMessage.text = message;
		labelCountingTarget.text = countingTarget;
		inputCount.text = currentCount.ToString();
		// NGUI's UIInput sends this named message to eventReceiver, so renaming OnInputCount
		// breaks the hookup.
		inputCount.functionName = "OnInputCount";
		inputCount.eventReceiver = gameObject;

		// ボタンの初期化
		EnableDownButton(currentCount > minCount);
		EnableUpButton(currentCount < maxCount);

		//フォーカスの登録
		SetFocus();
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update()
	{
		if (isHoldPress)
		{
			// 連打状態で、加減するタイミングの時は増減する
			timeHoldPress += Time.deltaTime;
			timeCountUp += Time.deltaTime;

			float interval;
			if (timeHoldPress < SwitchFastTime)
			{
				interval = CountingInterval;
			}
			else
			{
				interval = FastCountingInterval;
			}

			if (timeCountUp >= interval)
			{
				// timeCountUp resets to zero rather than subtracting the interval, so at most one
				// step happens per frame even when deltaTime exceeds 0.025 s.
				UpdateInputLabel(currentCount + addCount);
				timeCountUp = 0;
			}
		}
	}

	/// <summary>
	/// 入力欄の値が変更されたとき
	/// </summary>
	void OnInputCount(string strValue)
	{
		int index = 0;
		char[] array = strValue.ToCharArray();
		if (array.Length > 0)
		{
			while (index < array.Length)
			{
				// Any non-digit, including a leading minus sign, replaces the whole text with
				// minCount, so "12a" becomes the minimum.
				if (array[index] < '0' || '9' < array[index])
				{
					// 入力が数字でない場合はmin値に戻す
					strValue = minCount.ToString();
					break;
				}
				index++;
			}
			// An all-digit string too long for int is treated as maxCount.
			int count;
			if (!int.TryParse(strValue, out count))
			{
				count = maxCount;
			}
			// Parsed values are clamped into range by UpdateInputLabel, so "999" with max 50 shows
			// 50.
			UpdateInputLabel(count);
		}
		else
		{
			// Empty text restores the last accepted count instead of leaving the field blank.
			UpdateInputLabel(currentCount);
		}
	}

	/// <summary>
	/// ボタンクリック処理
	/// </summary>
	public override void OnChildClick(GameObject _component)
	{
		string objName = _component.name;

		// ボタン押下判定
		if (objName != null)
		{
			if (objName == "ButtonUp")
			{// 上ボタン押下
				// currentCount is stepped before clamping; UpdateInputLabel pulls it back if it
				// passes a bound.
				int newCount = ++currentCount;
				UpdateInputLabel(newCount);
			}
			else if (objName == "ButtonDown")
			{// 下ボタン押下
				int newCount = --currentCount;
				UpdateInputLabel(newCount);
			}
			else if (objName == "ButtonDecide")
			{// 決定ボタン押下
				CloseWindow();
			}
		}
	}

	/// <summary>
	/// ボタンが押されたとき
	/// </summary>
	public override void OnChildPress(GameObject _component, bool _isPressed)
	{
		// Also called on release with false, which stops repetition; the timers reset either way,
		// so each new hold starts at the slow rate.
		isHoldPress = _isPressed;

		// 状態をリセットする
		timeHoldPress = timeCountUp = 0f;

		string objName = _component.name;

		// ボタン押下判定
		if (objName != null)
		{
			if (objName == "ButtonUp")
			{// 上ボタン押下
				addCount = 1;
			}
			else if (objName == "ButtonDown")
			{// 下ボタン押下
				addCount = -1;
			}
			else
			{
				// Presses on any other object, such as the decide button, never start repetition.
				isHoldPress = false;
			}
		}
	}

	/// <summary>
	/// 戻るボタンが押されたとき
	/// </summary>
	public override void OnBackKey()
	{
		CloseWindow();
	}

	/// <summary>
	/// ウィンドウの終了
	/// </summary>
	void CloseWindow()
	{
		// The back key and the decide button both close this way, so backing out still reports the
		// current clamped count.
		action(currentCount);	// アクションの呼び出し
		Destroy(gameObject);
	}

	/// <summary>
	/// 上ボタンの有効・無効の設定
	/// </summary>
	void EnableUpButton(bool _enable)
	{
		spriteUpButton.color = _enable ? Color.white : Color.gray;
		colliderUpButton.enabled = _enable;
	}

	/// <summary>
	/// 下ボタンの有効・無効の設定
	/// </summary>
	void EnableDownButton(bool _enable)
	{
		spriteDownButton.color = _enable ? Color.white : Color.gray;
		colliderDownButton.enabled = _enable;
	}

	/// <summary>
	/// 入力数表示ラベルを設定する
	/// </summary>
	void UpdateInputLabel(int inputValue)
	{
		currentCount = inputValue;

		// 入力数が上限に達していたら、
		if (currentCount >= maxCount)
		{
			currentCount = maxCount;
		}

		// 入力数が下限に達していたら、
		if (currentCount <= minCount)
		{
			currentCount = minCount;
		}

		// 入力数を表示
		inputCount.text = currentCount.ToString();

		// ボタンの有効設定
		EnableDownButton(currentCount > minCount);
		EnableUpButton(currentCount < maxCount);
	}

	#region フォーカス関連

	/// <summary>
	/// フォーカスを設定する
	/// </summary>
	private void SetFocus()
	{
		// Focus moves horizontally through down, up and decide in array order; the text field is
		// not in the list.
		focusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
	}

	/// <summary>
	/// フォーカス取得可能なオブジェクトリストの取得
	/// </summary>
	GameObject[] GetFocusObjList()
	{
		GameObject[] list = new GameObject[] 
		{
			buttonDown, buttonUp,buttonDecide
		};
		return list;
	}

	#endregion

}
