/*
 * Creates a Java web view object through Unity's AndroidJavaObject and forwards each operation to
 * the Java method of the same name. Initialize must run first. Until then, and after Uninitialize,
 * every call does nothing and IsReady returns false, because each method checks plugin_object for
 * null. Post bodies are sent to Java as UTF-8 bytes, and compare types are sent as ints.
 */
using System;
using UnityEngine;


/// <summary>
/// WebView Android API.
/// </summary>
public class WebViewAndroid : IWebViewPlugin
{
  private const string PLUGIN_PACKAGE_NAME = "com.garnorex.plugin.webview";
  private const string PLUGIN_CLASS_NAME = "WebViewPlugin";
  private const string PLUGIN_NAME = PLUGIN_PACKAGE_NAME + "." + PLUGIN_CLASS_NAME;

  private AndroidJavaObject plugin_object;

  public void Initialize(string _webView_object_name)
  {
    plugin_object = new AndroidJavaObject("com.garnorex.plugin.webview.WebViewPlugin");
    if (plugin_object == null) return;
    // The name passed in identifies the Unity object that the Java side reports events back to.
    plugin_object.Call("Initialize", _webView_object_name);
  }

  public void Uninitialize()
  {
    if (plugin_object == null) return;
    plugin_object.Call("Uninitialize");
    // Clearing the reference turns a repeated Uninitialize, and every later call, into a no-op.
    plugin_object = null;
  }

  public void LoadURL(string _url)
  {
    if (plugin_object == null) return;
    plugin_object.Call("LoadURL", new object[] { _url });
  }

  public void PostURL(string _url, string _data)
  {
    if (plugin_object == null) return;
    byte[] PostData;
    // The Java method takes a byte array, so the string is encoded as UTF-8 first; for example,
    // "a=1" becomes 3 bytes.
    PostData = System.Text.Encoding.UTF8.GetBytes(_data);
    plugin_object.Call("PostURL", new object[] { _url, PostData });
  }

  public void SetVisibility(bool _visibility)
  {
    if (plugin_object == null) return;
    plugin_object.Call("SetVisibility", new object[] { _visibility });
  }

  /// <summary>
  /// The body is empty, so on Android this call has no effect.
  /// </summary>
  [Obsolete("Android plugin parameters are illegal. No affect function. Please do not use.")]
  public void SetMargins(int _left, int _top, int _right, int _bottom)
  {
  }

  public void SetRect(int _left, int _top, int _width, int _height)
  {
    if (plugin_object == null) return;
    plugin_object.Call("SetRect", new object[] { _left, _top, _width, _height });
  }

  public void SetFullScreen()
  {
    if (plugin_object == null) return;
    plugin_object.Call("SetFullScreen", new object[] { });
  }

  public void GoBackPage()
  {
    if (plugin_object == null) return;
    plugin_object.Call("GoBackPage", new object[] { });
  }

  public void GoForwardPage()
  {
    if (plugin_object == null) return;
    plugin_object.Call("GoForwardPage", new object[] { });
  }

  public void ReloadPage()
  {
    if (plugin_object == null) return;
    plugin_object.Call("ReloadPage", new object[] { });
  }

  public void RegisterLoadingCallbackURL(string _compare_url, WebViewUrlCompareType _compare_type)
  {
    if (plugin_object == null) return;
    // Only the enum's numeric value crosses to Java, so it is cast to int here and in
    // RemoveLoadingCallbackURL.
    plugin_object.Call("RegisterLoadingCallbackURL", new object[] { _compare_url, (int)_compare_type });
  }

  public void RemoveLoadingCallbackURL(string _compare_url, WebViewUrlCompareType _compare_type)
  {
    if (plugin_object == null) return;
    plugin_object.Call("RemoveLoadingCallbackURL", new object[] { _compare_url, (int)_compare_type });
  }

  public void EvaluateJS(string _js)
  {
    if (plugin_object == null) return;
    plugin_object.Call("EvaluateJS", new object[] { _js });
  }

  public bool IsReady()
  {
    if (plugin_object == null) return false;
    // Call<bool> returns the boolean that the Java method gives back.
    return plugin_object.Call<bool>("IsReady", new object[] { });
  }
}
