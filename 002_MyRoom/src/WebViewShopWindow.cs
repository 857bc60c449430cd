/*
 * Shows a web page inside a modal UI panel with close, back and forward buttons, and offers static
 * factories that create one of three panel prefabs, place it at depth z, make it modal and load a
 * page by GET, by POST or through a login URL built from the API host. Awake wires up the inner
 * WebViewWindow: it sizes it to the frame, registers OnLoaded, labels the buttons and builds a
 * list of URLs whose back-button rule is fixed. Each page load runs through OnLoaded, which trims
 * the URL at its last slash and matches it against that list, or else uses the web view's own
 * history to decide whether back is allowed. The close button, the back key and the pad Start
 * button either step back in history or close the page, and they destroy the panel when
 * m_isCloseDestroy is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WebViewShopWindow : UiPanelControl {
	[SerializeField]
	private GameObject m_webViewWindowObject;
	private WebViewWindow m_webViewWindow;
	[SerializeField]
	private GameObject m_backGroundObject;
	[SerializeField]
	private GameObject m_frameObject;
	[SerializeField]
	private GameObject m_closeButtonObject;
	[SerializeField]
	private GameObject m_backButtonObject;
	[SerializeField]
	private GameObject m_forwardButtonObject;
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private bool m_isCloseDestroy = true;
	[SerializeField]
	private bool m_isBackEnabled = false;
	[SerializeField]
	//進む
	private bool m_isForwardEnabled = false;
	/// <summary>
	/// Pairs a URL with a back-button rule; OnLoaded compares m_url for exact equality with the
	/// loaded URL cut after its last slash, so an entry only matches when it is stored in that
	/// form.
	/// </summary>
	private class FlagURL
	{
		public enum FlagType
		{
			BackEnable,
			BackDisable,
			ForwardEnable,
			ForwardDisable
		};
		public string m_url;
		public FlagType m_flag;
		public FlagURL(string url, FlagType flagType)
		{
			m_url = url;
			m_flag = flagType;
		}
	}
	/// <summary>
	/// Filled in Awake; OnLoaded uses the first entry that matches, so later duplicates have no
	/// effect.
	/// </summary>
	private List<FlagURL> m_flagURLs = new List<FlagURL>();

	public string TitleName {
		set {
			if (m_TitleLabel != null) {
				m_TitleLabel.text = value;
			}
		}
	}
	public bool IsBackEnabled {
		get {
			return m_isBackEnabled;
		}
		set {
			m_isBackEnabled = value;
			if (m_backButtonObject != null) {
				m_backButtonObject.SetActive(m_isBackEnabled);
			}
		}
	}
	public bool IsForwardEnabled {
		get {
			return m_isForwardEnabled;
		}
		set {
			m_isForwardEnabled = value;
			if (m_forwardButtonObject != null) {
				m_forwardButtonObject.SetActive(m_isForwardEnabled);
			}
		}
	}
	private bool m_isShow = false;
	/// <summary>
	/// The setter reads no null checks, so every part must be assigned. Back and forward buttons
	/// follow m_isShow only while their enabled flag is set, so a disabled button stays hidden when
	/// the panel is shown.
	/// </summary>
	public bool IsShow {
		get {
			return m_isShow;
		}
		set {
			m_isShow = value;
			m_closeButtonObject.SetActive(m_isShow);
			m_backGroundObject.SetActive(m_isShow);
			m_webViewWindow.IsShow = m_isShow;
			m_frameObject.SetActive(m_isShow);
			if (m_isBackEnabled) {
				m_backButtonObject.SetActive(m_isShow);
			}
			if (m_isForwardEnabled) {
				m_forwardButtonObject.SetActive(m_isShow);
			}
		}
	}
	public WebViewWindow GetWebViewWindow()
	{
		return m_webViewWindow;
	}

	/// <summary>
	/// OpenInformationWebView polls this each frame to learn when the page has been closed.
	/// </summary>
	public bool IsOpenWebView {
		get {
			return (m_webViewWindow.WebViewObject != null);
		}
	}
	public string URL {
		get {
			return m_webViewWindow.URL;
		}
		set {
			m_webViewWindow.URL = value;
		}
	}
	public string CloseButtonText {
		set {
			if (m_closeButtonObject != null) {
				// Expects the close button to have a child named "Label" with a UILabel.
				UILabel label = m_closeButtonObject.transform.Find("Label").GetComponent<UILabel>();
				label.text = value;
			}
		}
	}

	/// <summary>
	/// z is scaled by the object's lossyScale.z; for example z = -500 with a scale of 0.002 gives a
	/// world z of -1.
	/// </summary>
	public static WebViewShopWindow CreateAndOpenWebView(string url, float z)
	{
		GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Window_WebViewShop", false);
		obj.transform.position = new Vector3(0.0f, 0.0f, z * obj.transform.lossyScale.z);
		WebViewShopWindow window = obj.GetComponent<WebViewShopWindow>();
		window.SetModal();
		window.GetWebViewWindow().OpenWebView(url);
		return window;
	}
	public static WebViewShopWindow CreateAndOpenWebView(string url, string postParam, float z)
	{
		GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Window_WebViewShop_NoButton", false);
		obj.transform.position = new Vector3(0.0f, 0.0f, z * obj.transform.lossyScale.z);
		WebViewShopWindow window = obj.GetComponent<WebViewShopWindow>();
		window.SetModal();
		window.URL = null;//postが最初
		// Besides opening, this wrapper registers SetBackButtonState as the transition callback,
		// which the plain-URL factory above does not do.
		window.OpenWebView();
		window.GetWebViewWindow().PostURL(url, postParam);
		return window;
	}
	public static WebViewShopWindow LoginWebShop(string redirect_page_uri, float z)
	{
		string login_path = "login";
		string debug_login_path = "login_debug_dialog";
		string path = login_path;
		//デバッグ用ダイアログを出す
		if(redirect_page_uri == "debug_dialog" || redirect_page_uri == "debug_connect_staging")
		{
			path = debug_login_path;
		}
		bool useHttps = (TorrelixSetting.Instance.GetDataOnPlatform().NotUseHttpsOnWebviewLogin == false);
		string prefix = useHttps ? "https://" : "http://";
		string url = prefix + GameConstants.WebAPIHttpHost + path;
		string param = WWWUtil.GetWebAPIRequestParamBase();
		param += "&redirect_page_uri=" + System.Uri.EscapeDataString(redirect_page_uri ?? string.Empty);
		if (GameSystemBase.isUnderReview)
		{
			param += "&app_version=" + GameSystemBase.appliVersion;
		}
		return CreateAndOpenWebView(url, param, z);
	}
	/// <summary>
	/// This overload embeds the page; the overload without z hands the URL to the OS instead.
	/// </summary>
	public static WebViewShopWindow MovieWeb(string url, float z)
	{
		GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Window_MovieWebView_NoButton", false);
		obj.transform.position = new Vector3(0.0f, 0.0f, z * obj.transform.lossyScale.z);
		WebViewShopWindow window = obj.GetComponent<WebViewShopWindow>();
		window.SetModal();
		window.URL = null;//urlが最初
		window.OpenWebView();
		window.GetWebViewWindow().GetURL(url);
		return window;
	}
	public static void MovieWeb(string url)
	{
		Application.OpenURL(url);
	}

	/// <summary>
	/// Coroutine that hides the main UI, yields one frame at a time until the web view object is
	/// gone, then shows the main UI again unless a login is still running, and calls dst, which
	/// must not be null.
	/// </summary>
	public static IEnumerator OpenInformationWebView(System.Action dst) {
		UIManager.MainUIVisible = false;

		var window = LoginWebShop("/gameapi/info_boss?no_close=1", -500);

		while (true) {
			if (!window.IsOpenWebView) {
				break;
			}
			yield return null;
		}

		UIManager.MainUIVisible = !NetManager.inst.isLoginWorking;
		dst();
	}

	protected override void Awake()
	{
		base.Awake();
		// Must come first, because SettingPosition and the callback registration below both use
		// m_webViewWindow.
		m_webViewWindow = m_webViewWindowObject.GetComponent<WebViewWindow>();
		SettingPosition();
		m_webViewWindow.SetOnLoadedFunc(new System.Action<string>(OnLoaded));
		m_closeButtonObject.transform.Find("Label").GetComponent<UILabel>().text = StringTable.GetStringTable(StringTable.TableData.BTN_TOP_BLACK);
		m_backButtonObject.transform.Find("Label").GetComponent<UILabel>().text = StringTable.GetStringTable(StringTable.TableData.LG1_1516);
		m_forwardButtonObject.transform.Find("Label").GetComponent<UILabel>().text = "進む";

		var elements = GlobalResources.GLOBAL_RESOURCES.webViewUrlData.Elements;
		// Uses the same HTTPS rule as LoginWebShop, so the registered URLs carry the same scheme
		// and host as pages loaded through the login flow.
		string prefix = (TorrelixSetting.Instance.GetDataOnPlatform().NotUseHttpsOnWebviewLogin == false) ? "https://" : "http://";;
		string url = prefix + GameConstants.WebAPIHttpHost;
		for (int i = 0; i < elements.Length; i++) {
			var elm = elements[i];
			AddFlagURL(url + elm.url, elm.back_btn_enable ? FlagURL.FlagType.BackEnable : FlagURL.FlagType.BackDisable);
		}

		SetFocus();
	}
	void SetBackButtonState(string state)
	{
		// Only the exact string "IsBackButtonEnabled1" enables back; any other value disables it.
		IsBackEnabled = state == "IsBackButtonEnabled1";
	}
	void SetForwardButtonState(string state)
	{
		IsForwardEnabled = state == "IsForwardButtonEnabled1";
	}


	public void OpenWebView()
	{
		m_webViewWindow.OpenWebView();
		m_webViewWindow.SetTransitionStateSetFunc(new System.Action<string>(SetBackButtonState), null);
	}
	public void CloseWebView()
	{
		m_webViewWindow.CloseWebView();

		if (m_isCloseDestroy)
		{
			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// Buttons are told apart by GameObject name; back and forward clicks do nothing while their
	/// flag is false.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		string click_object_name = component.name;

		if (click_object_name != null)
		{
			if (click_object_name == "WindowButton_BackToGame")
			{
				m_webViewWindow.CloseWebView();
				if (m_isCloseDestroy)
				{
					Destroy(this.gameObject);
				}
			}
			else if (click_object_name == "WindowButton_Back")
			{
				if (m_isBackEnabled)
				{
					m_webViewWindow.GoBackPage();
				}
			}
			else if (click_object_name == "WindowButton_Forward")
			{
				if (m_isForwardEnabled)
				{
					m_webViewWindow.GoForwardPage();
				}
			}
		}
	}

	public void SettingPosition()
	{
		Display mainDisplay = Display.main;
		// Ratios of the safe area to the full display, so the web view shrinks with the safe area.
		float scrWidthPer = Screen.safeArea.width / mainDisplay.systemWidth;
		float scrHeightPer = Screen.safeArea.height / mainDisplay.systemHeight;

		float sizeX = m_frameObject.transform.localScale.x / GameSystemBase.UIRootWidth * scrWidthPer;
		float sizeY = m_frameObject.transform.localScale.y / GameSystemBase.UIRootHeight * scrHeightPer;
		// Position is divided by half the scaled root size, giving an offset from the centre.
		// Example: root width 1280, full safe area, frame local x 64 gives 64 / 640 = 0.1, and a
		// frame scale x of 1024 gives sizeX 0.8.
		float posX = m_frameObject.transform.localPosition.x / (GameSystemBase.UIRootWidth * scrWidthPer * 0.5f);
		float posY = m_frameObject.transform.localPosition.y / (GameSystemBase.UIRootHeight * scrHeightPer * 0.5f);
		m_webViewWindow.SetSize(new Vector2(sizeX, sizeY));
		m_webViewWindow.SetPos(new Vector2(posX, posY));

	}
	public void SetModal()
	{
		// Each call adds another collider; at 1.5 times the root size it covers the screen behind
		// the frame.
		BoxCollider collider = m_backGroundObject.AddComponent<BoxCollider>();
		//webviewウィンドウのサイズを変更した時はコライダーも大きくする
		collider.size = new Vector3(GameSystemBase.UIRootWidth * 1.5f, GameSystemBase.UIRootHeight * 1.5f, 0);
	}
	/// <summary>
	/// Webviewの非表示設定
	/// 内部保持はせず、呼ばれた時だけ呼ぶ形式だと再表示のたびに呼ばれるまで間がある可能性がある
	/// Webviewオブジェの表示非表示を管理する場所で管理する方が吉
	/// </summary>
	public void SetVisibilityOnWebView(bool v)
	{
		// Does nothing while no web view object exists.
		if (IsOpenWebView)
		{
			GetWebViewWindow().WebViewObject.SetVisibility(v);
		}
	}
	//-----------------------------------------------------------------
	/// <summary>
	/// Back可否を指定するURLの登録
	/// </summary>
	private void AddFlagURL(string url, FlagURL.FlagType flagType)
	{
		m_flagURLs.Add(new FlagURL(url, flagType));
	}

	private void OnLoaded(string url)
	{
		bool hit = false;
		bool enable = false;
		//URLが返ってくるとき、「?」以GGから文字列欠けてることがある
		int idxSlash = url.LastIndexOf('/');
		// A URL with no slash is matched unchanged.
		if(idxSlash >= 0)
		{
			url = url.Substring(0, idxSlash+1);
		}

		IsBackEnabled = false;
		IsForwardEnabled = false;

		foreach (var flagURL in m_flagURLs)
		{
			if(flagURL.m_url == url)
			{
				hit = true;
				FlagURL.FlagType flag = flagURL.m_flag;
				switch (flag)
				{
					case FlagURL.FlagType.BackEnable:
						enable = true;
						break;
					case FlagURL.FlagType.BackDisable:
						enable = false;
						//戻進む以外で遷移して戻れなくなるのを防ぐためのリセット
						IsBackEnabled = false;
						break;
					default:
						break;
				}
				// Stops at the first match, so the list order decides between duplicates.
				break;
			}
		}
		//リストに登録されていないURLでは前に戻れる
		if (!hit)
		{
			if (m_webViewWindow.CanGoBackPage())
			{
				enable = true;
			}
			else
			{
				enable = false;
			}
		}
		IsBackEnabled = enable;
	}
	/// <summary>
	/// The Start button is ignored while a ConnectingDialogBase instance exists; otherwise going
	/// back takes priority over destroying, which takes priority over closing.
	/// </summary>
	void Update()
	{

		if (PadInput.GetButtonDown(PadInput.Axes.Start))
		{
			//Backの処理は、コロケーションウィンドウの場合はOnChildClickでもしてしまってるが一応入れておく
			if(ConnectingDialogBase.Inst == null)
			{
				if (m_isBackEnabled)
				{
					m_webViewWindow.GoBackPage();
				}
				else if (m_isCloseDestroy)
				{
					Destroy(this.gameObject);
				}
				else
				{
					m_webViewWindow.CloseWebView();
				}
			}
		}
	}
	/// <summary>
	/// Same priority as Update, but the web view is closed before the panel is destroyed.
	/// </summary>
	public override void OnBackKey()
	{
		if (m_isBackEnabled)
		{
			m_webViewWindow.GoBackPage();
		}
		else
		{
			m_webViewWindow.CloseWebView();
			if (m_isCloseDestroy)
			{
				Destroy(this.gameObject);
			}
		}
	}

	private UIFocusableComponent focusCom;

	private List<GameObject> focus_list;
	void SetFocus()
	{
		// Focus handling is built only when PadAttached returns false, and the close button is
		// both the first selection and the cancel target.
		if (!PadController.inst.PadAttached())
		{
			//フォーカス可能なオブジェクトを変数に格納
			focusCom = UIFocusableComponent.CreateAndSetFocus(focus_obj_list().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
			focusCom.SetCancelButtonChange(m_closeButtonObject);
			focusCom.SelectObjectWithCheck(m_closeButtonObject);
		}
	}
	/// <summary>
	/// Builds a new list on each call; the order close, back, forward is the focus priority.
	/// </summary>
	List<GameObject> focus_obj_list()
	{
		focus_list = new List<GameObject>();

		focus_list.Add(m_closeButtonObject);//優先順位重要

		focus_list.Add(m_backButtonObject);

		focus_list.Add(m_forwardButtonObject);



		return focus_list;
	}
}
