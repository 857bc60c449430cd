// Stand-in for UnityEngine.ImageConversion (the engine's image decoding entry points): hands on to
// Texture2D.LoadImage of the engine stand-in.
namespace UnityEngine
{
	public static class ImageConversion
	{
		public static bool LoadImage(Texture2D tex, byte[] data)
		{
			return tex.LoadImage(data);
		}
	}
}
