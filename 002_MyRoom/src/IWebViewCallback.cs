/// <summary>
/// Events the native web view reports back to its object by name.
/// </summary>
public interface IWebViewCallback
{
  void OnUrlLoading(string _url);
  void OnPageStarted(string _url);
  void OnPageFinished(string _url);
  void OnReceivedError(string _url);
  void OnWebviewClose(string _url);
}
