/// <summary>
/// タイトル画面の外部リンクのボタン. 押すと開く URL と、ボタンの画像の URL.
/// </summary>
public class LinkIconData
{
	public string LinkUrl;
	public string LinkImg;
	/// <summary>ボタンの横の拡大率. 0 なら元のまま.</summary>
	public float LinkImgWidth;
}
