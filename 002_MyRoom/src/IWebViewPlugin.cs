/// <summary>
/// A platform's native web view, driven by AuthWebViewObject.
/// </summary>
public interface IWebViewPlugin
{
  /// <summary>
  /// The object name lets the native side send IWebViewCallback events back to this object.
  /// </summary>
  void Initialize(string _webView_object_name);
  void Uninitialize();
  void LoadURL(string _url);
  void PostURL(string _url, string _data);
  void SetVisibility(bool _visibility);
  void SetMargins(int _left, int _top, int _right, int _bottom);
  /// <summary>
  /// Takes a width and height, unlike SetMargins, which takes four edge insets.
  /// </summary>
  void SetRect(int _left, int _top, int _width, int _height);
  void SetFullScreen();
  void GoBackPage();
  void GoForwardPage();
  void ReloadPage();
  void RegisterLoadingCallbackURL(string _compare_url, WebViewUrlCompareType _compare_type);
  /// <summary>
  /// Pass the same URL and compare type that were used to register it.
  /// </summary>
  void RemoveLoadingCallbackURL(string _compare_url, WebViewUrlCompareType _compare_type);
  void EvaluateJS(string _js);
  bool IsReady();
}
