/// <summary>
/// 起動時のロード画面の背景画像. 画像の URL と、その画像に合わせた進捗バーの高さ.
/// </summary>
public class ImageUrlData
{
	public string ImgUrl;
	public float mainProgressY;
	public float subProgressY;
}
