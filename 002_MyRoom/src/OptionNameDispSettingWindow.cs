/*
 * Shows a window with three name and icon display options plus a close button, edits the setting
 * passed to Create and hands it back through the callback when the window closes. Create builds
 * the UI and stores the callback and the setting. Awake fills the fixed captions and attaches
 * click forwarding, then Start draws the current values and sets up focus. Each click routed
 * through OnChildClick flips or advances one field of the stored setting and rewrites only that
 * button's label. Closing by button or back key reports the setting and destroys the window.
 */
using UnityEngine;

public class OptionNameDispSettingWindow : UiPanelControl
{
	[SerializeField] private UILabel windowTitleLabel;
	[SerializeField] private UILabel dispHPBarPlayerNameLabel;
	[SerializeField] private UILabel dispHPBarPlayernameButtonLabel;
	[SerializeField] private UILabel dispMyIconLabel;
	[SerializeField] private UILabel dispMyIconButtonLabel;
	[SerializeField] private UILabel dispOtherNameLabel;
	[SerializeField] private UILabel dispOtherNameButtonLabel;
	[SerializeField] private UILabel closeButtonLabel;
	[SerializeField] private GameObject dispHPBarPlayerNameButton;
	[SerializeField] private GameObject dispMyIconButton;
	[SerializeField] private GameObject dispOtherNameButton;
	[SerializeField] private GameObject closeButton;

	/// <summary>
	/// Holds the values being edited; it is filled only after Create gets the component back, which
	/// is why Start, not Awake, draws the value labels.
	/// </summary>
	private OptionGraphicSettingWindow.GraphicSetting setting;
	/// <summary>
	/// Receives the edited setting on close; when it is null, closing only destroys the window.
	/// </summary>
	private System.Action<OptionGraphicSettingWindow.GraphicSetting> result;

	/// <summary>
	/// ウィンドウを生成する
	/// </summary>
	/// <param name="result">設定を構造体で返す</param>
	/// <param name="setting">設定をUIに表示するための構造体</param>
	/// <returns></returns>
	public static OptionNameDispSettingWindow Create(System.Action<OptionGraphicSettingWindow.GraphicSetting> result, OptionGraphicSettingWindow.GraphicSetting setting)
	{
		OptionNameDispSettingWindow instance;
		// CreateUi builds the window under the UI root and the component is fetched from it;
		// result and setting are assigned only afterwards, so Awake must not depend on them.
		instance = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, NAME_SPACE.NAME_DISP_SETTING_WINDOW).GetComponent<OptionNameDispSettingWindow>();
		instance.result = result;
		instance.setting = setting;
		return instance;
	}

	protected override void Awake()
	{
		base.Awake();

		this.windowTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.WIDGET_SETTING_DISP_WINDOW_TITLE);

		this.dispHPBarPlayerNameLabel.text = StringTable.GetStringTable(StringTable.TableData.WIDGET_SETTING_DISP_DO_HPBAR_USER_NAME);
		// Value labels are blanked here and filled in Start once setting is available.
		this.dispHPBarPlayernameButtonLabel.text = string.Empty;

		this.dispMyIconLabel.text = StringTable.GetStringTable(StringTable.TableData.WIDGET_SETTING_DISP_DO_MY_ICON);
		this.dispMyIconButtonLabel.text = string.Empty;

		this.dispOtherNameLabel.text = StringTable.GetStringTable(StringTable.TableData.WIDGET_SETTING_DISP_DO_OTHER_NAME);
		this.dispOtherNameButtonLabel.text = string.Empty;

		this.closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NONE);

		// Each button gets a UiComponentControl pointing back to this panel, which is how its
		// clicks reach OnChildClick with the button's GameObject.
		this.dispHPBarPlayerNameButton.AddComponent<UiComponentControl>().panelControll = this;
		this.dispMyIconButton.AddComponent<UiComponentControl>().panelControll = this;
		this.dispOtherNameButton.AddComponent<UiComponentControl>().panelControll = this;
		this.closeButton.AddComponent<UiComponentControl>().panelControll = this;
	}

	// Use this for initialization
	private void Start()
	{
		// Labels are drawn from the stored setting before focus is set up.
		this.ChangeDispObj();
		this.SetFocus();
	}

	private void ChangeDispObj()
	{
		this.dispHPBarPlayernameButtonLabel.text = OptionGraphicSettingWindow.CheckDispUnDispLabel(this.setting.myLifeBarAndNameEnable);
		this.dispMyIconButtonLabel.text = OptionGraphicSettingWindow.CheckDispUnDispLabel(this.setting.showLifeBarIconEnable);
		this.SetDispOtherLabel(this.setting.name);
	}

	/// <summary>
	/// 各コンポーネントにクリックされた時の処理を行う
	/// </summary>
	/// <param name="component">ComponentにアタッチされているGameObject</param>
	public override void OnChildClick(GameObject component)
	{
		string componentName = component.name;

		// These strings must equal the button GameObjects' names exactly; a click on an object
		// with any other name does nothing.
		if (componentName == "CloseButton")
		{   //閉じるボタンならば
			this.ClickCloseButton();                                                                 //画面を閉じる
		}
		if (componentName == "DispHPBarPlayernameButton")
		{   //キャラクターのHPバー左の名前クリックボタンならば
			this.ClickDispHPBarPlayerNameButton();                                                  //キャラクターのHPバー左の名前表示
		}
		if (componentName == "DispMyIconButton")
		{   //自分のアイコンクリックボタンならば
			this.ClickDispMyIconButton();                                                           //自分のアイコン表示
		}
		if (componentName == "DispOtherNameButton")
		{   //他人のキャラクターのHPバー左の名前クリックボタンならば
			this.ClickDispOtherNameButton();                                                        //他人のキャラクターのHPバー左の名前表示
		}

	}

	/// <summary>
	/// クローズボタンを押した時の処理を行う
	/// </summary>
	private void ClickCloseButton()
	{
		// Both the close button and the back key end here, so either way the current setting is
		// reported before the window is destroyed.
		if (this.result != null)
		{
			this.result(this.setting);
		}
		GameObject.Destroy(this.gameObject);
	}

	/// <summary>
	/// ボタンを押した時の処理を行う(キャラクターの名前表示)
	/// </summary>
	private void ClickDispHPBarPlayerNameButton()
	{
		// Flips the flag and redraws just this label; nothing is reported to the caller until the
		// window closes.
		this.setting.myLifeBarAndNameEnable = !this.setting.myLifeBarAndNameEnable;
		this.dispHPBarPlayernameButtonLabel.text = OptionGraphicSettingWindow.CheckDispUnDispLabel(this.setting.myLifeBarAndNameEnable);
	}

	/// <summary>
	/// ボタンを押した時の処理を行う(自身のアイコン表示)
	/// </summary>
	private void ClickDispMyIconButton()
	{
		this.setting.showLifeBarIconEnable = !this.setting.showLifeBarIconEnable;
		this.dispMyIconButtonLabel.text = OptionGraphicSettingWindow.CheckDispUnDispLabel(this.setting.showLifeBarIconEnable);
	}

	/// <summary>
	/// ボタンを押した時の処理を行う(他人のキャラの名前)
	/// </summary>
	private void ClickDispOtherNameButton()
	{
		// Advances the value by one and wraps it modulo 4, then folds any result other than ALL or
		// PARTY into NON, so after a click the stored value is always one of those three.
		this.setting.name = (OptionGraphicSettingWindow.NameNum)(((int)this.setting.name + 1) % 4);
		if (this.setting.name != OptionGraphicSettingWindow.NameNum.ALL && this.setting.name != OptionGraphicSettingWindow.NameNum.PARTY)
		{
			this.setting.name = OptionGraphicSettingWindow.NameNum.NON;
		}
		// Only NON, ALL and PARTY are left here, the values SetDispOtherLabel has text for.
		this.SetDispOtherLabel(this.setting.name);
	}

	/// <summary>
	/// 選択した他人用キャラの名前欄の表示ラベルテキストを設定
	/// </summary>
	private void SetDispOtherLabel(OptionGraphicSettingWindow.NameNum name)
	{
		// A value that is none of NON, ALL or PARTY leaves the label text as it was.
		if (name == OptionGraphicSettingWindow.NameNum.NON)
		{
			this.dispOtherNameButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WIDGET_SETTING_DISP_DO_OTHER_NAME_NON);
		}
		else if (name == OptionGraphicSettingWindow.NameNum.ALL)
		{
			this.dispOtherNameButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WIDGET_SETTING_DISP_DO_OTHER_NAME_ALL);
		}
		else if (name == OptionGraphicSettingWindow.NameNum.PARTY)
		{
			this.dispOtherNameButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WIDGET_SETTING_DISP_DO_OTHER_NAME_PARTY);
		}
	}
	
	/// <summary>
	/// 戻るキーが押された時
	/// </summary>
	public override void OnBackKey()
	{
		this.ClickCloseButton();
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
		// The four buttons handed to the focus system, the close button included.
		GameObject[] list = new GameObject[]
		{
			this.dispHPBarPlayerNameButton,
			this.dispMyIconButton,
			this.dispOtherNameButton,
			this.closeButton,
		};
		return list;
	}
}
