/// <summary>
/// Reply to RandomCharaListGetRequest: the random characters, led by a short count.
/// </summary>
public class RandomCharaListGetResponsePacket : ResponsePacket
{
	/// <summary>
	/// One random character; no caller reads more than the list yet.
	/// </summary>
	public struct Element
	{
	}

	public Element[] infoS = new Element[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		infoS = new Element[response.ReadShortAsInt()];
		return true;
	}
}
