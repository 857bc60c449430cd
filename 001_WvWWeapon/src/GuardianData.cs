/// <summary>
/// A guild guardian: its monster, experience, raised stats and where it stands.
/// </summary>
public struct GuardianData
{
	public long uid;
	public int mob_no;
	public int exp;
	public int mhp;
	public int atk;
	public int matk;
	public int def;
	public int mdef;
	public int cri;
	public int facility_no;
	public int taking_state;
	public string status_text;

	/// <summary>
	/// Reads a short count and that many guardians.
	/// </summary>
	public static GuardianData[] ReadList(BinaryInputStream response)
	{
		GuardianData[] list = new GuardianData[response.ReadShortAsInt()];
		for (int i = 0; i < list.Length; i++) {
			list[i].uid = response.ReadLongLong();
			list[i].mob_no = response.ReadInt();
			list[i].exp = response.ReadInt();
			list[i].mhp = response.ReadInt();
			list[i].atk = response.ReadInt();
			list[i].matk = response.ReadInt();
			list[i].def = response.ReadInt();
			list[i].mdef = response.ReadInt();
			list[i].cri = response.ReadInt();
			list[i].facility_no = response.ReadInt();
			list[i].taking_state = response.ReadByteAsInt();
			list[i].status_text = response.ReadStdString();
		}
		return list;
	}
}
