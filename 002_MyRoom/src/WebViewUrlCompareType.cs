/// <summary>
/// How a registered URL is compared with the URL the web view is about to load; passed to the
/// native side as its int value.
/// </summary>
public enum WebViewUrlCompareType
{
  StartsWith,
}
