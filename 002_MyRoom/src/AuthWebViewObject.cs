using System;
using UnityEngine;


/// <summary>
  /// WebView.
  /// </summary>
  public class AuthWebViewObject : MonoBehaviour, IWebViewCallback
  {
    /// <summary>
    /// Callback name the native side uses to report the view was closed; it is matched by
    /// OnWebviewClose below.
    /// </summary>
    public const string CALLBACK_METHOD_STRING_CLOSE = "onClose";
    private IWebViewPlugin plugin { get; set; }
    /// <summary>
    /// Each event starts with an empty handler, so raising it never throws even when no listener
    /// has subscribed.
    /// </summary>
    public event Action<string> OnUrlLoadingEvent = url => { };
    public event Action<string> OnPageStartedEvent = url => { };
    public event Action<string> OnPageFinishedEvent = url => { };
    public event Action<string> OnReceivedErrorEvent = url => { };
    public event Action OnClose = () => { };
    
    /// <summary>
    /// Gets a value indicating whether this <see cref="AuthWebViewObject"/> is valid.
    /// </summary>
    /// <value><c>true</c> if is valid; otherwise, <c>false</c>.</value>
    public bool IsValid { get { return plugin != null; } }

    /// <summary>
    /// Kept so RePostURL can resend the last post; both stay null until PostURL is first called.
    /// </summary>
    private string last_post_url { get; set; }
    private string last_post_data { get; set; }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
      // The game object name is handed to the native side, so callbacks from it reach this object;
      // renaming the object after Awake is not seen by the native side.
      initialize(gameObject.name);
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    private void OnDestroy()
    {
      // Releases the native view when this object is destroyed; the plugin reference itself is
      // kept, so IsValid stays true afterwards.
      uninitialize();
    }

    /// <summary>
    /// Creates WebView plugin.
    /// </summary>
    /// <returns></returns>
    private IWebViewPlugin create_webview_plugin()
    {
      return new WebViewAndroid();
    }

    /// <summary>
    /// Initialize the specified _webview_object_name.
    /// </summary>
    /// <param name="_webview_object_name">WebView object name.</param>
    private void initialize(string _webview_object_name)
    {
      plugin = create_webview_plugin();
      plugin.Initialize(_webview_object_name);
    }

    /// <summary>
    /// Uninitialize this instance.
    /// </summary>
    private void uninitialize()
    {
      plugin.Uninitialize();
    }

    /// <summary>
    /// Loads the UR.
    /// </summary>
    /// <param name="_url">URL.</param>
    public void LoadURL(string _url)
    {
      plugin.LoadURL(_url);
    }

    /// <summary>
    /// Posts the UR.
    /// </summary>
    /// <param name="_url">URL.</param>
    /// <param name="_data">Data.</param>
    public void PostURL(string _url, string _data)
    {
      // The values are stored before posting, so a later RePostURL repeats exactly this request.
      last_post_url = _url;
      last_post_data = _data;
      plugin.PostURL(_url, _data);
    }

    /// <summary>
    /// Reload Page by post.
    /// </summary>
    public void RePostURL()
    {
      // Before any PostURL this passes nulls on; in the Android plugin, UTF8.GetBytes throws
      // ArgumentNullException on a null string.
      PostURL(last_post_url, last_post_data);
    }

    /// <summary>
    /// Sets the visibility.
    /// </summary>
    /// <param name="_visibility">If set to <c>true</c> _visibility.</param>
    public void SetVisibility(bool _visibility)
    {
      plugin.SetVisibility(_visibility);
    }

    /// <summary>
    /// Sets the margins. iOS Only.
    /// </summary>
    /// <param name="_left">Left.</param>
    /// <param name="_top">Top.</param>
    /// <param name="_right">Right.</param>
    /// <param name="_bottom">Bottom.</param>
    [Obsolete("Android plugin parameters are illegal. No affect function. Please do not use.")]
    public void SetMargins(int _left, int _top, int _right, int _bottom)
    {
      // On Android this reaches an empty method and has no effect.
      plugin.SetMargins(_left, _top, _right, _bottom);
    }

    public void SetRect(int _left, int _top, int _width, int _height)
    {
      plugin.SetRect(_left, _top, _width, _height);
    }

    public void SetFullScreen()
    {
      plugin.SetFullScreen();
    }

    public void GoBackPage()
    {
      plugin.GoBackPage();
    }

    public void GoForwardPage()
    {
      plugin.GoForwardPage();
    }

    public void ReloadPage()
    {
      plugin.ReloadPage();
    }

    public void RegisterLoadingCallbackURL(string _compare_url, WebViewUrlCompareType _compare_type)
    {
      plugin.RegisterLoadingCallbackURL(_compare_url, _compare_type);
    }

    public void RemoveLoadingCallbackURL(string _compare_url, WebViewUrlCompareType _compare_type)
    {
      plugin.RemoveLoadingCallbackURL(_compare_url, _compare_type);
    }

    /// <summary>
    /// Evaluates the js. iOS and Android only.
    /// </summary>
    /// <param name="_js">JS.</param>
    [Obsolete("特に理由が無い場合、LoadURL()を使用して下さい。")]
    public void EvaluateJS(string _js)
    {
      plugin.EvaluateJS(_js);
    }

    /// <summary>
    /// Determines whether this instance is initialized.
    /// </summary>
    /// <returns><c>true</c> if this instance is initialized; otherwise, <c>false</c>.</returns>
    public bool IsReady()
    {
      // Returns false rather than throwing when Awake has not run yet.
      if (plugin != null) return plugin.IsReady();
      return false;
    }
    
    public void OnUrlLoading(string _url)
    {
      OnUrlLoadingEvent(_url);
    }
    public void OnPageStarted(string _url)
    {
      OnPageStartedEvent(_url);
    }
    public void OnPageFinished(string _url)
    {
      OnPageFinishedEvent(_url);
    }
    
    public void OnReceivedError(string _url)
    {
      OnReceivedErrorEvent(_url);
    }

    /// <summary>
    /// The URL argument is ignored; listeners only learn that the view closed.
    /// </summary>
    public void OnWebviewClose(string _url)
    {
      OnClose();
    }
  }
