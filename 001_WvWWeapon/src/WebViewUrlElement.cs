/// <summary>
/// WebView機能で表示可能なURL要素.
/// </summary>
public class WebViewUrlElement
{
	/// <summary>
	/// WebView可能なURL
	/// </summary>
	public string url;

	/// <summary>
	/// WebView機能で、戻るボタンが有効かどうか
	/// </summary>
	public bool back_btn_enable;

	/// <summary>
	/// URL要素のコンストラクタ.
	/// </summary>
	public WebViewUrlElement()
	{
		// Defaults to no back button until the row sets it.
		url = string.Empty;
		back_btn_enable = false;
	}
}
