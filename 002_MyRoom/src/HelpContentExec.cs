/*
 * Shows one help entry as a UGUI panel, either as scrollable text or as a web page reached through
 * a login page. Create builds the panel from a prefab and calls SetParam, which chooses between
 * the web view and the text view and stores the close callback. The MovieWeb overload that returns
 * a panel opens its URL straight in the web view and never calls SetParam, so it has no callback.
 * Awake fits the web view to the safe area, fades the panel in and wires the close button. The
 * close button and the back key both fade the panel out, destroy it and report true to the stored
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UGUI;

public class HelpContentExec : UGUI.UIPanel
{
	[SerializeField]
	private WebViewWindow _webViewWindow;

	private WebViewWindow webViewWindow
	{
		get { return _webViewWindow; }
	}

	[SerializeField]
	private GameObject _dispRoot;
	private GameObject dispRoot
	{
		get { return _dispRoot; }
	}

	[SerializeField]
	private GameObject _frameObject;

	private GameObject frameObject
	{
		get { return _frameObject; }
	}

	[SerializeField]
	private Text _helpText;
	private Text helpText
	{
		get{ return _helpText; }
	}

	[SerializeField]
	private Button _closeButton;
	private Button closeButton
	{
		get{ return _closeButton; }
	}

	[SerializeField]
	private GameObject _textScrollView;
	private GameObject textScrollView
	{
		get{ return _textScrollView; }
	}

	[SerializeField]
	private Scrollbar _scrollBar;
	private Scrollbar scrollBar
	{
		get { return _scrollBar; }
	}

	/// <summary>
	/// Set by SetParam and invoked with true once, after the close fade finishes.
	/// </summary>
	private Action<bool> m_closedAction;

	private bool _isShow = false;
	public bool isShow
	{
		get
		{
			return _isShow;
		}
		set
		{
			// Only a real change starts a 0.25 s fade, so setting the same value again does
			// nothing.
			if(_isShow != value)
			{
				_isShow = value;

				StartCoroutine(
					  (_isShow) 
					? UGUI.UIUtil.Display	(dispRoot , 0.25f)
					: UGUI.UIUtil.Hide		(dispRoot , 0.25f)
				);

			}
		}
	}

	public WebViewWindow GetWebViewWindow()
	{
		return webViewWindow;
	}

	public bool IsOpenWebView
	{
		get
		{
			//WebViewObjectがNULLならWebView開いてない
			return webViewWindow.WebViewObject != null;
		}
	}

	public string URL
	{
		set
		{
			webViewWindow.URL = value;
		}
		get
		{
			return webViewWindow.URL;
		}
	}

	public static HelpContentExec Create(Action<bool> res , HelpBookElement ele)
	{
		var instance = UGUI.UIUtil.CreatePanelUI<HelpContentExec>("UITemplates/HelpContentExec", CanvasManager.Layer.UI);
		instance.SetParam(res , ele);
		return instance;
	}

	/// <summary>
	/// Opens the URL in this prefab's own web view; the string-only overload below hands the URL to
	/// the device browser instead.
	/// </summary>
	public static HelpContentExec MovieWeb(string url , float z)
	{
		var instance = UGUI.UIUtil.CreatePanelUI<HelpContentExec>("System/SystemExpWndCamera", CanvasManager.Layer.UI);
		instance.URL = null;
		instance.OpenWebView();
		instance.GetWebViewWindow().OpenWebView(url);
		return instance;
	}

	public static void MovieWeb(string url)
	{
		Application.OpenURL(url);
	}

	void Awake()
	{
		SettingPosition();

		var text = closeButton.transform.Find("Root_bt_ban/Text_bt").GetComponent<Text>();

		text.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_HELPSUPPORT_CLOSE);

		this.isShow = true;

		RegistEvent();
		webViewWindow.SetOnLoadedFunc(OnLoaded);
	}

	public void SetParam(Action<bool> action , HelpBookElement ele)
	{
		// Web content is used only when the element prefers its URL and that URL is non-empty;
		// with isPriorityURL true and an empty url, the text view is shown.
		bool IsJump = ele.isPriorityURL ? !string.IsNullOrEmpty(ele.url) : false;

		webViewWindow.gameObject.SetActive(IsJump);
		textScrollView.SetActive(!IsJump);

		if (IsJump)
		{
			//URL指定項目の場合
			webViewWindow.URL = null;
			webViewWindow.OpenWebView();

			// The target URL is escaped into one form value for the login page, so "a b" is sent
			// as "a%20b" after the base API parameters.
			var scheme = TorrelixSetting.Instance.GetDataOnPlatform().NotUseHttpsOnWebviewLogin 
						? "http://" 
						: "https://";
			var sendURL = scheme + GameConstants.WebAPIHttpHost + "/federation/web_login.html";

			var param = WWWUtil.GetWebAPIRequestParamBase();
			param = param + "&url=" + Uri.EscapeDataString(ele.url);

			webViewWindow.PostURL(sendURL, param);
		}
		else
		{
			// The content text stores literal backslash-n pairs, which become real line breaks
			// here.
			helpText.text = ele.contentText.Replace("\\n", "\n");

			scrollBar.value = 1.0f;
		}

		m_closedAction = action;
		// This is set in both branches, so OnBackKey can also close panels that show only text.
		webViewWindow.IsShow = true;
	}

	public void OpenWebView()
	{
		webViewWindow.OpenWebView();
	}

	public void CloseWebView()
	{
		StartCoroutine(CloseWebViewTask());
	}

	IEnumerator CloseWebViewTask()
	{
		webViewWindow.CloseWebView();

		yield return UGUI.UIUtil.Hide(dispRoot, 0.25f);

		// Unity's Destroy takes effect at the end of the frame, so the callback and the
		// unregistration below still run.
		GameObject.Destroy(this.gameObject);

		// The callback may be unset, as on panels made by the web-movie factory.
		if (m_closedAction != null) m_closedAction(true);

		UnregistEvent();
	}

	void RegistEvent()
	{
		closeButton.onClick.AddListener(this.OnClickClose);
	}

	void UnregistEvent()
	{
		closeButton.onClick.RemoveListener(this.OnClickClose);
	}

	/// <summary>
	/// 閉じるボタンが押された時の挙動.
	/// </summary>
	void OnClickClose()
	{
		CloseWebView();
	}

	public void SettingPosition()
	{
		var safe = ScreenResolution.safeArea;
		var canvas = UGUI.CanvasManager.instance;
		var scale =  canvas.canvasToDeviceScreenScale;
		var rct = frameObject.RectTransform();
		// The frame offsets are turned into device pixels; for example, offsetMin (0,40),
		// offsetMax (0,0) and a scale of 2 give (0,80).
		var center = (rct.offsetMin + rct.offsetMax) * scale;
		var bsize = rct.rect.size * scale;
		// The safe-area centre becomes an offset from the screen centre; a safe area covering the
		// whole 1080x1920 screen gives (1080,1920) minus (1080,1920), which is zero.
		var centerNative = safe.center * 2.0f - new Vector2(ScreenResolution.DeviceScreenWidth, ScreenResolution.DeviceScreenHeight);
		webViewWindow.SetSize(new Vector2(safe.width + bsize.x, safe.height + bsize.y));
		webViewWindow.SetPos(centerNative + center);
	}

	public void SetVisibilityOnWebView(bool v)
	{
		if(IsOpenWebView)
		{
			GetWebViewWindow().WebViewObject.SetVisibility(v);
		}
	}

	private void OnLoaded(string url)
	{
		int e = url.LastIndexOf('/');

		if(e >= 0)
		{
			url = url.Substring(0 , e+1);
		}
	}

	public override bool OnBackKey()
	{
		// Returns true whether or not it closed, so the back key is always consumed here.
		if(webViewWindow.IsShow)
		{
			OnClickClose();
		}

		return true;
	}
}
