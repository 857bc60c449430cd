/// <summary>
/// タイトル画面の外部リンクのボタン. 押すと開く URL と、ボタンの画像の URL.
/// </summary>
public class LinkIconData
{
	public string LinkUrl;
	public string LinkImg;
}
