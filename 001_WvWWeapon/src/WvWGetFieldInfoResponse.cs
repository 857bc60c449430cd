/// <summary>
/// Reads an int-counted field list, where each field's force_num sizes two parallel arrays filled
/// with force number and player-count pairs. An int-counted object list of id, damege and field
/// number follows. A trailing block, present only if data remains, supplies one mhp per object in
/// list order.
/// </summary>
public class WvWGetFieldInfoResponse : ResponsePacket
{
	public WvWFieldInfo[] infoS = new WvWFieldInfo[0];

	public WvWFieldOBj[] objinfoS = new WvWFieldOBj[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		infoS = new WvWFieldInfo[response.ReadInt()];
		for (int i = 0; i < infoS.Length; i++)
		{
			infoS[i].field_no = response.ReadInt();
			infoS[i].field_pc_num = response.ReadInt();
			infoS[i].force_num = response.ReadInt();
			infoS[i].force_no = new int[infoS[i].force_num];
			infoS[i].force_pc_num = new int[infoS[i].force_num];
			for (int j = 0; j < infoS[i].force_num; j++)
			{
				infoS[i].force_no[j] = response.ReadInt();
				infoS[i].force_pc_num[j] = response.ReadInt();
			}
		}
		objinfoS = new WvWFieldOBj[response.ReadInt()];
		for (int k = 0; k < objinfoS.Length; k++)
		{
			objinfoS[k].id = response.ReadInt();
			objinfoS[k].damege = response.ReadInt();
			objinfoS[k].field_no = response.ReadInt();
		}
		if (!response.EndOfStream())
		{
			for (int l = 0; l < objinfoS.Length; l++)
			{
				objinfoS[l].mhp = response.ReadInt();
			}
		}
		return true;
	}
}
