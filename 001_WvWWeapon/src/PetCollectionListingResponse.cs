/*
 * Reads a count via ReadShortAsInt, then one pet number per entry into infoS.
 */
using System. Collections. Generic;

public class PetCollectionListingResponse : ResponsePacket
{
	public PetCollectionData[] infoS;

	public override bool ReadResponse(BinaryInputStream response)
	{
		infoS = new PetCollectionData[response.ReadShortAsInt()];
		for (int i = 0; i < infoS.Length; i++)
		{
			infoS[i].pet_no = response.ReadInt();
		}
		return true;
	}
}
