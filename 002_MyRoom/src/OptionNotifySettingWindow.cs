/*
 * Shows a window of notification and display options, edits the control setting passed to Create
 * and returns it through the callback when closed. Assigning the setting property also seeds a
 * push-notification selection helper from the stored receive type, and that helper then drives the
 * push button's cycling and label. Awake sets the fixed captions, attaches click forwarding and
 * hides the push row when push notifications are unavailable; Start then draws every value label
 * and sets up focus. Each click toggles or advances one field and redraws all value labels through
 * ChangeDispObj.
 */
using UnityEngine;

public class OptionNotifySettingWindow : UiPanelControl
{
	[SerializeField] private UILabel m_titleLabel;          //タイトルラベル
	[SerializeField] private UILabel m_raidNotifyLabel;     //レイド通知ラベル
	[SerializeField] private UILabel m_guerrillaNotifyLabel; //ゲリラ通知ラベル
	[SerializeField] private UILabel m_siegeNotifyLabel;    //拠点通知ラベル
	[SerializeField] private UILabel m_showDropLabel;       //ドロッププレート表示ラベル
	[SerializeField] private UILabel m_pushNotifyLabel;     //プッシュ通知設定ラベル
	[SerializeField] private UILabel m_InspectionDispLabel;     //「～が点検を開始しました」のサーバー点検ガイダンスの表示を行うかのラベル
	[SerializeField] private UILabel m_raidNotifyButtonLabel;//レイド通知ボタンラベル
	[SerializeField] private UILabel m_guerrillaNotifyButtonLabel; //ゲリラ通知ボタンラベル
	[SerializeField] private UILabel m_siegeNotifyButtonLabel;  //拠点通知ボタンラベル
	[SerializeField] private UILabel m_showDropButtonLabel; //ドロッププレート表示ボタンラベル
	[SerializeField] private UILabel m_pushNotifyButtonLabel; //プッシュ通知設定ボタンラベル
	[SerializeField] private UILabel m_InspectionDispButtonLabel;//「～が点検を開始しました」の表示を行うかのボタンラベル
	[SerializeField] private UILabel m_closeButtonLabel;    //閉じるボタンのラベル
	[SerializeField] private GameObject m_raidNotifyButton;    //レイド通知ボタン
	[SerializeField] private GameObject m_guerrillaNotifyButton; //ゲリラ通知ボタン
	[SerializeField] private GameObject m_siegeNotifyButton; //拠点通知ボタン
	[SerializeField] private GameObject m_showDropButton; //ドロッププレート表示のボタン
	[SerializeField] private GameObject m_pushNotifyButton; //プッシュ通知設定ボタン
	[SerializeField] private GameObject m_InspectionDispButton; //「～が点検を開始しました」のサーバー点検ガイダンスの表示を行うかのボタン
	[SerializeField] private GameObject m_closeButton;         //閉じるボタン


	///-----プライベート変数----
	private OptionControlSettingWindow.ControlSetting m_setting;  //コントロール設定構造体
	/// <summary>
	/// May be null; CloseWindow then only destroys the window and the edits are dropped.
	/// </summary>
	private System.Action<OptionControlSettingWindow.ControlSetting> m_result; //選択されたコントロール設定構造体
	/// <summary>
	/// Created together with the object, so it already exists when the setting setter calls
	/// SetSelectReceiveType on it; its current selection is the source for both the push label and
	/// the push receive type.
	/// </summary>
	private UserPushNotifyReceiveSetting m_push_notify_receive_setting = new UserPushNotifyReceiveSetting();///< プッシュ通知受信設定

	/// <summary>
	/// メンバー変数を初期化する
	/// </summary>
	private OptionControlSettingWindow.ControlSetting setting
	{
		// Setter-only, so each assignment through it keeps the helper's selection in step with
		// userPushNotifyReceiveType; writing m_setting directly would skip that step.
		set
		{
			this.m_setting = value;
			this.m_push_notify_receive_setting.SetSelectReceiveType(this.m_setting.userPushNotifyReceiveType);
		}
	}
	/// <summary>
	/// ウィンドウを生成する
	/// </summary>
	/// <param name="result">設定を構造体で返す</param>
	/// <param name="init_setting">設定をUIに表示するための構造体</param>
	/// <returns></returns>
	public static OptionNotifySettingWindow Create(System.Action<OptionControlSettingWindow.ControlSetting> result, OptionControlSettingWindow.ControlSetting init_setting)
	{
		OptionNotifySettingWindow instance;
		// CreateUi builds the window under the UI root; m_result and the setting are assigned only
		// afterwards, so Awake cannot read them.
		instance = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, NAME_SPACE.NOTIFY_SETTING_WINDOW).GetComponent<OptionNotifySettingWindow>();
		instance.m_result = result;
		// Goes through the setting property so the push helper is seeded from init_setting's
		// receive type before Start draws the labels.
		instance.setting = init_setting;
		return instance;
	}

	/// <summary>
	/// アウェイク時の処理
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		//各種子コンポーネント設定
		this.m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.WIDGET_NOTIFY_SETTING_WINDOW_TITLE);
		this.m_raidNotifyLabel.text = StringTable.GetStringTable(StringTable.TableData.WIDGET_CONTROL_SETTING_WINDOW_RAID_NOTIFY);
		// Value labels start empty or with a placeholder and are overwritten by ChangeDispObj in
		// Start.
		this.m_raidNotifyButtonLabel.text = string.Empty;
		this.m_guerrillaNotifyLabel.text = StringTable.GetStringTable(StringTable.TableData.WIDGET_CONTROL_SETTING_WINDOW_GUERRILLA_NOTIFY);
		this.m_guerrillaNotifyButtonLabel.text = string.Empty;
		this.m_siegeNotifyLabel.text = StringTable.GetStringTable(StringTable.TableData.WIDGET_CONTROL_SETTING_WINDOW_SIEGE_NOTIFY);
		this.m_siegeNotifyButtonLabel.text = string.Empty;
		this.m_showDropLabel.text = StringTable.GetStringTable(StringTable.TableData.WIDGET_CONTROL_SETTING_WINDOW_SHOW_DROP);
		// This placeholder is the same text ChangeDispObj shows for an enabled drop plate, but
		// Start replaces it with the value from the setting.
		this.m_showDropButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WIDGET_CONTROL_SETTING_WINDOW_SHOW_DROP_PLATE);
		this.m_pushNotifyLabel.text = StringTable.GetStringTable(StringTable.TableData.WIDGET_CONTROL_SETTING_WINDOW_PUSH_NOTIFY);
		this.m_pushNotifyButtonLabel.text = "";
		this.m_InspectionDispLabel.text = StringTable.GetStringTable(StringTable.TableData.WIDGET_CONTROL_SETTING_WINDOW_DISP_INSPECTION);//「～が点検を開始しました」の表示を行うか
		this.m_InspectionDispButtonLabel.text = "";
		this.m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NONE);

		//各ボタンにUiComponentControlを追加する
		this.m_raidNotifyButton.AddComponent<UiComponentControl>().panelControll = this;
		this.m_guerrillaNotifyButton.AddComponent<UiComponentControl>().panelControll = this;
		this.m_siegeNotifyButton.AddComponent<UiComponentControl>().panelControll = this;
		this.m_showDropButton.AddComponent<UiComponentControl>().panelControll = this;
		this.m_pushNotifyButton.AddComponent<UiComponentControl>().panelControll = this;
		this.m_InspectionDispButton.AddComponent<UiComponentControl>().panelControll = this;
		this.m_closeButton.AddComponent<UiComponentControl>().panelControll = this;

		//プッシュ通知が有効かを取得
		bool push_enable = GameSystemBase.IsEnablePushNotifications;
		// Hides the push button and its caption when the platform reports push notifications
		// unavailable; ChangeDispObj still writes the hidden button's label text.
		this.m_pushNotifyButton.gameObject.SetActive(push_enable);	//ボタンの表示を切り替え
		this.m_pushNotifyLabel.gameObject.SetActive(push_enable);	//ラベルの表示を切り替え
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	private void Start()
	{
		//変更時、再描画処理を行う
		this.ChangeDispObj();
		//自動フォーカス時に押されるものを確定させる
		this.SetFocus();
	}
	/// <summary>
	/// 変更時、再描画処理を行う
	/// </summary>
	private void ChangeDispObj()
	{
		//レイド通知ボタンラベルのテキストを設定
		this.m_raidNotifyButtonLabel.text = (this.m_setting.raidNotifyEnable) ? StringTable.GetStringTable(StringTable.TableData.WIDGET_CONTROL_SETTING_WINDOW_NOTIFY_SETTING_ON) : StringTable.GetStringTable(StringTable.TableData.WIDGET_CONTROL_SETTING_WINDOW_NOTIFY_SETTING_OFF);
		//ゲリラ通知ボタンラベルのテキストを設定
		this.m_guerrillaNotifyButtonLabel.text = (this.m_setting.guerrillaNotifyEnable) ? StringTable.GetStringTable(StringTable.TableData.WIDGET_CONTROL_SETTING_WINDOW_NOTIFY_SETTING_ON) : StringTable.GetStringTable(StringTable.TableData.WIDGET_CONTROL_SETTING_WINDOW_NOTIFY_SETTING_OFF);
		//拠点通知ボタンラベルのテキストを設定
		this.m_siegeNotifyButtonLabel.text = (this.m_setting.siegeNotifyEnable) ? StringTable.GetStringTable(StringTable.TableData.WIDGET_CONTROL_SETTING_WINDOW_NOTIFY_SETTING_ON) : StringTable.GetStringTable(StringTable.TableData.WIDGET_CONTROL_SETTING_WINDOW_NOTIFY_SETTING_OFF);
		//ドロッププレート表示ボタンラベルのテキストを設定
		this.m_showDropButtonLabel.text = (this.m_setting.showDropEnable) ? StringTable.GetStringTable(StringTable.TableData.WIDGET_CONTROL_SETTING_WINDOW_SHOW_DROP_PLATE) : StringTable.GetStringTable(StringTable.TableData.WIDGET_CONTROL_SETTING_WINDOW_NOT_SHOW_DROP_PLATE);
		//プッシュ通知設定ボタンラベルのテキストを設定
		this.m_pushNotifyButtonLabel.text = m_push_notify_receive_setting.GetSelectReceiveType().name;
		//「～が点検を開始しました」の表示を行うかボタンラベルのテキストを設定
		this.m_InspectionDispButtonLabel.text = (this.m_setting.inspectionDispEnable) ? StringTable.GetStringTable(StringTable.TableData.WIDGET_CONTROL_SETTING_WINDOW_NOTIFY_SETTING_ON_INSPECTION) : StringTable.GetStringTable(StringTable.TableData.WIDGET_CONTROL_SETTING_WINDOW_NOTIFY_SETTING_OFF_INSPECTION);
	}

	/// <summary>
	/// 各コンポーネントにクリックされた時の処理を行う
	/// </summary>
	/// <param name="component">ComponentにアタッチされているGameObject</param>
	public override void OnChildClick(GameObject component)
	{
		string componentName = component.name;

		// Case strings must equal the button GameObjects' names exactly, spelling included; a name
		// matching no case does nothing.
		switch (componentName)
		{
			case "RaidNotifyButton":     //レイド通知選択肢ならば
				this.ClickRaidNotifyButton();         //レイド通知の設定
				break;
			case "GuerrillaoNotifyButton":     //ゲリラ通知選択肢ならば
				this.ClickGuerrillaNotifyButton();  //ゲリラ通知の設定
				break;
			case "SiegeNotifyButton":     //拠点通知選択肢ならば
				this.ClickSiegeNotifyButton();      //拠点通知の設定
				break;
			case "ShowDropButton":     //ドロッププレート表示選択肢ならば
				this.ClickShowDropButton();           //ドロッププレート表示の設定
				break;
			case "PushNotifyButton":     //プッシュ通知設定選択肢ならば
				this.ClickPushNotifyButton();      //プッシュ通知設定の設定
				break;
			case "InspectionDispButton":     //「～が点検を開始しました」の表示を行うか選択肢ならば
				this.ClickInspectionDispButton();      //「～が点検を開始しました」の表示を行うかの設定
				break;
			case "CloseButton":     //閉じるボタンならば
				this.CloseWindow();                    //ウィンドウを消す
				break;
		}
	}

	/// <summary>
	/// ボタンを押した時の処理を行う(レイド連絡設定)
	/// </summary>
	private void ClickRaidNotifyButton()
	{
		// Equivalent to negating the flag; ChangeDispObj then rewrites all six value labels, not
		// only this one.
		this.m_setting.raidNotifyEnable = (this.m_setting.raidNotifyEnable) ? false : true;
		this.ChangeDispObj();
	} 

	/// <summary>
	/// ボタンを押した時の処理を行う(ゲリラ連絡設定)
	/// </summary>
	private void ClickGuerrillaNotifyButton()
	{
		this.m_setting.guerrillaNotifyEnable = (this.m_setting.guerrillaNotifyEnable) ? false : true;
		this.ChangeDispObj();
	}

	/// <summary>
	/// ボタンを押した時の処理を行う(拠点連絡設定)
	/// </summary>
	private void ClickSiegeNotifyButton()
	{
		this.m_setting.siegeNotifyEnable = (this.m_setting.siegeNotifyEnable) ? false : true;
		this.ChangeDispObj();
	}

	/// <summary>
	/// ボタンを押した時の処理を行う(ドロッププレート表示するか)
	/// </summary>
	private void ClickShowDropButton()
	{
		this.m_setting.showDropEnable = (this.m_setting.showDropEnable) ? false : true;
		this.ChangeDispObj();
	}

	/// <summary>
	/// ボタンを押した時の処理を行う(プッシュ通知設定)
	/// </summary>
	private void ClickPushNotifyButton()
	{
		// SelectNext must run first so that the receive type copied into m_setting and the label
		// drawn by ChangeDispObj both come from the newly selected entry; without the copy the
		// returned setting would keep the old type.
		this.m_push_notify_receive_setting.SelectNext();
		this.m_setting.userPushNotifyReceiveType = this.m_push_notify_receive_setting.GetSelectReceiveType().receive_type;
		this.ChangeDispObj();
	}

	/// <summary>
	/// ボタンを押した時の処理を行う( 「～が〇〇しました」の表示を行うか)
	/// </summary>
	private void ClickInspectionDispButton()
	{
		// Toggles whether the server inspection guidance is shown, then redraws every value label.
		this.m_setting.inspectionDispEnable = (this.m_setting.inspectionDispEnable) ? false : true;
		this.ChangeDispObj();
	}

	/// <summary>
	/// 戻るキーが押された時
	/// </summary>
	public override void OnBackKey()
	{
		// The back key takes the same path as the close button, so the edited setting is reported
		// rather than discarded.
		this.CloseWindow();
	}
	/// <summary>
	/// 決定がされた上で画面を閉じる
	/// </summary>
	private void CloseWindow()
	{
		// With no callback the edits are simply lost when the window is destroyed.
		if (this.m_result != null)
		{
			this.m_result.Invoke(this.m_setting);
		}
		GameObject.Destroy(this.gameObject);
	}
	/// <summary>
	/// UiComponentControlにmoduleを設定する
	/// </summary>
	private void SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
	}

	/// <summary>
	/// フォーカスするオブジェクトのリストを返す
	/// </summary>
	/// <returns></returns>
	private GameObject[] GetFocusObjList()
	{
		// The seven buttons given to the focus system; the push button is listed even when Awake
		// has hidden it.
		GameObject[] list = new GameObject[]
		{
			this.m_raidNotifyButton, 
			this.m_guerrillaNotifyButton,
			this.m_siegeNotifyButton, 
			this.m_showDropButton, 
			this.m_pushNotifyButton,
			this.m_InspectionDispButton,
			this.m_closeButton,
		};
		return list;
	}
}
