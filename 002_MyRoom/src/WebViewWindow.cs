/*
 * Owns a child WebViewObject, creating it on demand, loading URLs into it and placing it on screen
 * by turning a centre offset and a size into pixel margins. Position and size can each be
 * fractions of the web-view screen size or pixels, chosen by the two flags, and GetMargins
 * converts whichever mix is set. Each setter stores its value and reapplies margins only once the
 * web view exists, so OpenWebView applies them again after creating it. Page callbacks toggle a
 * loaded flag, and Update checks whether other UI covers the window; Show combines the requested
 * state, the loaded flag and that covering result.
 */
using UnityEngine;

public class WebViewWindow : MonoBehaviour
{
	private WebViewObject m_webViewObject;
	public WebViewObject WebViewObject { get { return m_webViewObject; } }
	[SerializeField]
	private Vector2 m_pos = Vector3.zero;
	public Vector2 Pos
	{
		get { return m_pos; }
		set
		{
			SetPos(value);
		}
	}
	[SerializeField]
	private Vector2 m_size = new Vector2(1f, 1f);
	public Vector2 Size
	{
		get { return m_size; }
		set
		{
			SetSize(value);
		}
	}
	[SerializeField]
	private bool m_isSizeParCtrl = true;
	public bool IsSizeParCtrl
	{
		get { return m_isSizeParCtrl; }
		set
		{
			// Only the flag changes, so the stored size is read in the new unit without
			// conversion; ChangeSizeParCtrl converts it instead.
			m_isSizeParCtrl = value;
			SetSize(m_size);
		}
	}
	[SerializeField]
	private bool m_isPosParCtrl = true;
	public bool IsPosParCtrl
	{
		get { return m_isPosParCtrl; }
		set
		{
			m_isPosParCtrl = value;
			SetPos(m_pos);
		}
	}
	[SerializeField]
	private string m_URL = string.Empty;
	public string URL
	{
		get { return m_URL; }
		set
		{
			ChangeURL(value);
		}
	}
	/// <summary>
	/// When true, the connect dialog is shown while opening or loading and removed on finish or
	/// error.
	/// </summary>
	public virtual bool showLodingIndicator { get; set; } = false;
	private bool m_isShow = false;
	public bool IsShow
	{
		get { return m_isShow; }
		set
		{
			Show(value);
		}
	}
	[SerializeField]
	private bool m_isOpenStart = false;
	public bool IsOpenStart
	{
		get { return m_isOpenStart; }
		set { m_isOpenStart = value; }
	}
	/// <summary>
	/// False from a page start or URL change until finish or error; Show keeps the web view hidden
	/// while it is false.
	/// </summary>
	private bool m_isLoaded = false;
	[SerializeField]
	private bool m_isPriorityUI = true;
	/// <summary>
	/// Result of the last covering check in UpdatePriorityUI, read by Show.
	/// </summary>
	private bool m_lastPriorityUI = false;
	public bool IsPriorityUI
	{
		get { return m_isPriorityUI; }
		set { m_isPriorityUI = value; }
	}
	private void Start()
	{
		if (m_isOpenStart)
		{
			OpenWebView(m_URL);
		}
	}
	private void OnDestroy()
	{
		// Removes any connect dialog left by a load that had not finished.
		CommonUtilBase.DeleteConnectDialog();
		CloseWebView();
	}
	public virtual event System.Action<string> onPageStarted = null;
	public void OnPageStarted(string url)
	{
		if (onPageStarted != null)
		{
			onPageStarted(url);
		}
		if (m_webViewObject)
		{
			// Hidden while loading; OnPageFinished or OnReceivedError calls Show to restore it.
			m_webViewObject.SetVisibility(false);
		}
		m_isLoaded = false;
		if (showLodingIndicator)
		{
			CommonUtilBase.CreateConnectDialog();
		}
	}
	public void OnPageFinished(string url)
	{
		if (showLodingIndicator)
		{
			CommonUtilBase.DeleteConnectDialog();
		}
		m_isLoaded = true;
		// Records the URL the page finished on, which can differ from the one requested.
		m_URL = url;
		if (m_onLoadedFunc != null)
		{
			m_onLoadedFunc(url);
		}
		// Reapplies the stored show request now that loading has finished.
		Show(m_isShow);
	}
	public void OnReceivedError()
	{
		if (showLodingIndicator)
		{
			CommonUtilBase.DeleteConnectDialog();
		}
		// An error counts as loaded so the window can still be shown.
		m_isLoaded = true;
		Show(m_isShow);
	}
	private System.Action<string> m_onLoadedFunc = null;
	public void SetOnLoadedFunc(System.Action<string> onLoadedFunc)
	{
		m_onLoadedFunc = onLoadedFunc;
	}
	public void CreateWebView()
	{
		if (m_webViewObject == null)
		{
			// Parented to this object so it is destroyed along with it.
			m_webViewObject = new GameObject("WebViewObject").AddComponent<WebViewObject>();
			(m_webViewObject.transform).parent = transform;
			m_webViewObject.Init(
				msg => {
					if (GameSystemBase.EnableDebugLog) Debug.Log(string.Format("CallFromJS[{0}]", msg));
					if (msg != null)
					{
						if (msg == "DestroyWebView")
						{
							OnReceivedError();
						}
					}
				},
				url => {
					OnPageStarted(url);
				},
			// Webページ読み込み後に呼び出される
				url => {
					OnPageFinished(url);
				}
		      );
			var runtimePlatform = Application.platform;
			// On macOS and iOS this injects window.Unity.call, which sends a synchronous request
			// to a 'unity:' URL, and reroutes alert, prompt and confirm through it; confirm yields
			// true only when the reply is 'true'. Other platforms only get a load listener that
			// reports the body scroll height.
			if (runtimePlatform == RuntimePlatform.OSXEditor ||
			    runtimePlatform == RuntimePlatform.OSXPlayer ||
			    runtimePlatform == RuntimePlatform.IPhonePlayer)
			{
				m_webViewObject.EvaluateJS(@"
                window.Unity = {
                    call: function(msg) {
                        var request = new XMLHttpRequest();
                        request.open('GET', 'unity:' + msg, false);
                        request.send(null);
                        return request.responseText;
                        }
                    }
                " +
				"window.gecko = {" +
				"  alert: function(m){" +
				"    Unity.call('UnityWebview.Gecko.alert:' + m);" +
				"  }," +
				"  prompt: function(m){" +
				"    return Unity.call('UnityWebview.Gecko.prompt:' + m);" +
				"  }," +
				"  confirm: function(m){" +
				"    return Unity.call('UnityWebview.Gecko.confirm:' + m) === 'true';" +
				"  }" +
				"};" +
				"window.alert = gecko.alert;" +
				"window.prompt = gecko.prompt;" +
				"window.confirm = gecko.confirm;");
			}
			else
			{
				m_webViewObject.EvaluateJS("window.addEventListener('load', function() { Unity.call('height:' + document.body.scrollHeight); }, false);");
			}
		}
	}
	public void OpenWebView(string url)
	{
		CreateWebView();
		if (showLodingIndicator)
		{
			CommonUtilBase.CreateConnectDialog();
		}
		// An empty or null url reloads the stored URL through the setter, which calls ChangeURL.
		if (string.IsNullOrEmpty(url) == false)
		{
			URL = url;
		}
		else
		{
			URL = m_URL;
		}
		// Margins are applied here because setters called before creation only stored their
		// values.
		SetPos(m_pos);
		SetSize(m_size);
		// This records the request; the web view becomes visible only after the page has loaded.
		IsShow = true;
	}
	public void OpenWebView()
	{
		OpenWebView(null);
	}
	public void CloseWebView()
	{
		// Clears the show request; the object is destroyed, so the next OpenWebView creates a new
		// one.
		m_isShow = false;
		if (m_webViewObject != null)
		{
			m_webViewObject.SetVisibility(false);
			Destroy(m_webViewObject.gameObject);
			m_webViewObject = null;
		}
	}
	public void ChangeURL(string url)
	{
		m_URL = url;
		// A null URL is stored but not loaded; without a web view the URL is kept for the next
		// OpenWebView.
		if (m_webViewObject != null && m_URL != null)
		{
			m_isLoaded = false;
			m_webViewObject.LoadURL(m_URL);
		}
	}
	public void Show(bool isShow)
	{
		// Visible only when loaded and requested, and not while m_isPriorityUI is set and the last
		// check found covering UI; for example, loaded and requested but covered gives false.
		bool changeShow = false;
		m_isShow = isShow;
		if (m_webViewObject != null)
		{
			if (m_isLoaded)
			{
				changeShow |= m_isShow;
			}
			changeShow &= !m_isPriorityUI || !m_lastPriorityUI;
			m_webViewObject.SetVisibility(changeShow);
		}
	}
	public void SetLoadedFunc(System.Action<string> func)
	{
		m_onLoadedFunc = func;
	}
	public void SetSize(Vector2 size)
	{
		RectOffset rectOffset = null;
		m_size = size;
		if (m_webViewObject != null)
		{
			rectOffset = GetMargins();
			m_webViewObject.SetMargins(rectOffset.left, rectOffset.top, rectOffset.right, rectOffset.bottom);
		}
	}
	public void SetPos(Vector2 pos)
	{
		RectOffset rectOffset = null;
		m_pos = pos;
		if (m_webViewObject != null)
		{
			rectOffset = GetMargins();
			m_webViewObject.SetMargins(rectOffset.left, rectOffset.top, rectOffset.right, rectOffset.bottom);
		}
	}
	/// <summary>
	/// Margins are read in the size unit. With fractional size, left 0.2 and right 0 give size.x
	/// 0.8 and pos.x 0.2, and GetMargins turns these back into 0.2 and 0 of the width. In pixels on
	/// a 1000-wide screen, left 100 and right 0 give size 900 and pos 100, which map back to
	/// margins 100 and 0.
	/// </summary>
	public void SetMargins(float left, float top, float right, float bottom)
	{
		RectOffset rectOffset = null;
		if (m_isSizeParCtrl)
		{
			m_size.x = 1f - (left + right);
			m_size.y = 1f - (top + bottom);
		}
		else
		{
			m_size.x = (float)ScreenResolution.GetScreenWidthForWebView()  - (left + right);
			m_size.y = (float)ScreenResolution.GetScreenHeightForWebView() - (top + bottom);
		}
		m_pos.x = left - right;
		// Positive y moves the window up, which is why top is subtracted.
		m_pos.y = bottom - top;
		// The margins are in the size unit, so pos is converted when the position unit differs.
		if (m_isPosParCtrl && m_isSizeParCtrl == false)
		{
			m_pos.x = m_pos.x / (float)ScreenResolution.GetScreenWidthForWebView();
			m_pos.y = m_pos.y / (float)ScreenResolution.GetScreenHeightForWebView();
		}
		else if (m_isPosParCtrl == false && m_isSizeParCtrl)
		{
			m_pos.x = m_pos.x * (float)ScreenResolution.GetScreenWidthForWebView();
			m_pos.y = m_pos.y * (float)ScreenResolution.GetScreenHeightForWebView();
		}
		if (m_webViewObject != null)
		{
			rectOffset = GetMargins();
			m_webViewObject.SetMargins(rectOffset.left, rectOffset.top, rectOffset.right, rectOffset.bottom);
		}
	}
	public void SetMargins(RectOffset margins)
	{
		SetMargins(margins.left, margins.top, margins.right, margins.bottom);
	}
	/// <summary>
	/// Centres the window by splitting the free space evenly, then shifts it by half of pos. For
	/// example, fractional size 0.5 with pos 0 on a 1000-wide screen gives left and right margins
	/// of 250. The values are truncated to int.
	/// </summary>
	public RectOffset GetMargins()
	{
		float left = 0f;
		float right = 0f;
		float top = 0f;
		float bottom = 0f;
		if (m_isSizeParCtrl == false)
		{
			left = (ScreenResolution.GetScreenWidthForWebView() - m_size.x) * 0.5f;
			right = (ScreenResolution.GetScreenWidthForWebView() - m_size.x) * 0.5f;
			top = (ScreenResolution.GetScreenHeightForWebView() - m_size.y) * 0.5f;
			bottom = (ScreenResolution.GetScreenHeightForWebView() - m_size.y) * 0.5f;
		}
		else
		{
			left = ScreenResolution.GetScreenWidthForWebView() * (1f - m_size.x) * 0.5f;
			right = ScreenResolution.GetScreenWidthForWebView() * (1f - m_size.x) * 0.5f;
			bottom = ScreenResolution.GetScreenHeightForWebView() * (1f - m_size.y) * 0.5f;
			top = ScreenResolution.GetScreenHeightForWebView() * (1f - m_size.y) * 0.5f;
		}
		if (m_isPosParCtrl)
		{
			left += ScreenResolution.GetScreenWidthForWebView() * m_pos.x * 0.5f;
			right -= ScreenResolution.GetScreenWidthForWebView() * m_pos.x * 0.5f;
			top -= ScreenResolution.GetScreenHeightForWebView() * m_pos.y * 0.5f;
			bottom += ScreenResolution.GetScreenHeightForWebView() * m_pos.y * 0.5f;
		}
		else
		{
			left += m_pos.x * 0.5f;
			right -= m_pos.x * 0.5f;
			top -= m_pos.y * 0.5f;
			bottom += m_pos.y * 0.5f;
		}
		return new RectOffset((int)left, (int)right, (int)top, (int)bottom);
	}
	/// <summary>
	/// Converts the stored size so that the on-screen size stays the same; for example, a
	/// fractional size of 0.5 on a 1000-wide screen becomes 500 pixels.
	/// </summary>
	private void ChangeSizeParCtrl(bool isSizeParCtrl)
	{
		if (m_isSizeParCtrl != isSizeParCtrl)
		{
			if (m_isSizeParCtrl)
			{
				m_size.x = m_size.x * (float)ScreenResolution.GetScreenWidthForWebView();
				m_size.y = m_size.y * (float)ScreenResolution.GetScreenHeightForWebView();
			}
			else
			{
				m_size.x = m_size.x / (float)ScreenResolution.GetScreenWidthForWebView();
				m_size.y = m_size.y / (float)ScreenResolution.GetScreenHeightForWebView();
			}
			m_isSizeParCtrl = isSizeParCtrl;
			SetSize(m_size);
		}
	}
	/// <summary>
	/// Same conversion for the position, so the window does not move when the unit changes.
	/// </summary>
	public void ChangePosParCtrl(bool isPosParCtrl)
	{
		if (m_isPosParCtrl != isPosParCtrl)
		{
			if (m_isPosParCtrl)
			{
				m_pos.x = m_pos.x * (float)ScreenResolution.GetScreenWidthForWebView();
				m_pos.y = m_pos.y * (float)ScreenResolution.GetScreenHeightForWebView();
			}
			else
			{
				m_pos.x = m_pos.x / (float)ScreenResolution.GetScreenWidthForWebView();
				m_pos.y = m_pos.y / (float)ScreenResolution.GetScreenHeightForWebView();
			}
			m_isPosParCtrl = isPosParCtrl;
			SetPos(m_pos);
		}
	}
	public void PostURL(string url, string dataString)
	{
		if (m_webViewObject != null)
		{
			m_webViewObject.PostURL(url, dataString);
		}
	}
	public void PostURL(string dataString)
	{
		// Posts to the stored URL, which tracks the last finished page.
		PostURL(m_URL, dataString);
	}
	/// <summary>
	/// Loads without updating m_URL or m_isLoaded, unlike ChangeURL, so the window is not hidden
	/// while loading.
	/// </summary>
	public void GetURL(string url)
	{
		if (m_webViewObject != null)
		{
			m_webViewObject.LoadURL(url);
		}
	}
	public void GoBackPage()
	{
		if (m_webViewObject != null)
		{
			m_webViewObject.GoBackPage();
		}
	}
	public void GoForwardPage()
	{
		if (m_webViewObject != null)
		{
			m_webViewObject.GoForwardPage();
		}
	}
	public void ReloadPage()
	{
		if (m_webViewObject != null)
		{
			m_webViewObject.ReloadPage();
		}
	}
	public bool CanGoBackPage()
	{
		if (m_webViewObject != null)
		{
			return m_webViewObject.CanGoBackPage();
		}
		return false;
	}
	public bool CanGoForwardPage()
	{
		if (m_webViewObject != null)
		{
			return m_webViewObject.CanGoForwardPage();
		}
		return false;
	}

	void Update()
	{
		UpdatePriorityUI();
	}
	
	/// <summary>
	/// The window counts as covered when a raycast from this transform along -Z within 1000 units
	/// hits the UI or overlay layers, when the overlay canvas layer has children, or when a fade is
	/// running. It acts only when that result changes, hiding the web view at once or calling Show
	/// to restore it.
	/// </summary>
	private void UpdatePriorityUI()
	{
		int layerMask = 0;
		bool curPriorityUI = false;

		// Show ignores the covering state while this flag is off, so no check is needed.
		if (m_isPriorityUI == false)
		{
			return;
		}

		layerMask = 1 << TorrelixLayerMask.inst.UI;
		layerMask |= 1 << TorrelixLayerMask.inst.OVERLAY_UI;
		Transform tr_overlayUI = UGUI.CanvasManager.instance.GetLayer(UGUI.CanvasManager.Layer.OVERLAY_UI);

		curPriorityUI = Physics.Raycast(this.transform.position, Vector3.back, 1000f, layerMask);
		curPriorityUI |= tr_overlayUI.childCount > 0;
		curPriorityUI |= UGUI.FadeView.instance.isIdle == false;

		if (m_lastPriorityUI != curPriorityUI)
		{
			m_lastPriorityUI = curPriorityUI;
			if (curPriorityUI)
			{
				if (m_webViewObject != null)
				{
					m_webViewObject.SetVisibility(false);
				}
			}
			else
			{
				Show(m_isShow);
			}
		}
	}
	
	/// <summary>
	/// Call this after CreateWebView or OpenWebView, since it uses the web view object directly; a
	/// web view created later does not keep these handlers.
	/// </summary>
	public void SetTransitionStateSetFunc(System.Action<string> setGoBackFunc, System.Action<string> setGoForwardFunc)
	{
		m_webViewObject.onSetGoBackFunc = setGoBackFunc;
		m_webViewObject.onSetGoForwardFunc = setGoForwardFunc;
	}
}
