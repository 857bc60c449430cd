/// <summary>
/// The web shop pages the shop's web view signs in to: the default page and the page a link
/// names. One record: default page path, linked page path.
/// </summary>
public class WebShopData
{
	public string loginDefaultURL;
	public string loginURL;

	public bool create(byte[] bytes, int size)
	{
		FileDataInputStream dis = new FileDataInputStream(new ByteArrayInputStream(bytes, size));
		dis.readHeader();
		if (dis.readInt() < 1)
		{
			return false;
		}
		dis.seekElementAt(0);
		loginDefaultURL = dis.readUtf8Len1();
		loginURL = dis.readUtf8Len1();
		return true;
	}
}
