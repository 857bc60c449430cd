/*
 * Button control storing an inspector-assigned atlas image and image name, exposed only through
 * read-only properties.
 */
namespace UGUI
{
    using UnityEngine;

    public class MainMenuChangeButton : ButtonControlBase<MainMenuChangeButton>, ILoadImage
    {
	[SerializeField]
	private AtlasImage _atlasImage;
	[SerializeField]
	private string _imageName;

	public AtlasImage atlasImage => _atlasImage;
	public string imageName => _imageName;
    }
}
