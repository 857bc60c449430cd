/// <summary>
/// The reply to RandomCharaListGetRequest: the random characters, one element each, after their
/// count.
/// </summary>
public class RandomCharaListGetResponsePacket : ResponsePacket
{
	public class Element
	{
	}

	public Element[] infoS = new Element[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		infoS = new Element[response.ReadShortAsInt()];
		for (int i = 0; i < infoS.Length; i++)
		{
			infoS[i] = new Element();
		}
		return true;
	}
}
