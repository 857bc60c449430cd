/// <summary>
/// The answer to entering the field: the result, where to connect instead when told to move, and
/// on success the field, the character's seat and place, the first mob seat, the portals and which
/// events are running.
/// </summary>
public class MobfieldInResponse : ResponsePacket
{
	public MapApiResult inResult;

	public int inPort;

	public int? in_world_channel;

	public int inFieldNumber;

	public int inFieldGeometryNumber;

	public SeatNo inSeatNumber;

	public UnityEngine.Vector3 inPos;

	public UnityEngine.Vector3 inRot;

	public int? startMobSeatNo;

	public ExtendFieldInfoPacket.PortalInfo[] portalInfoS = new ExtendFieldInfoPacket.PortalInfo[0];

	public bool isEnableHomeReturnIcon;

	public bool ExistAsfGuildBattle;

	public bool ExistEvent201509;

	public bool ExistNicoTeam;

	public override bool ReadResponse(BinaryInputStream response)
	{
		inResult = (MapApiResult)response.ReadByteAsInt();
		inPort = response.ReadInt();
		if (response.ReadBool())
		{
			in_world_channel = response.ReadInt();
		}
		if (inResult != MapApiResult.Success)
		{
			return true;
		}
		inFieldNumber = response.ReadInt();
		inFieldGeometryNumber = response.ReadInt();
		inSeatNumber = response.ReadSeatNoWord();
		inPos = response.ReadVector3();
		inRot = response.ReadVector3();
		if (response.ReadBool())
		{
			startMobSeatNo = response.ReadInt();
		}
		portalInfoS = new ExtendFieldInfoPacket.PortalInfo[response.ReadByteAsInt()];
		for (int i = 0; i < portalInfoS.Length; i++)
		{
			portalInfoS[i].portal_id = response.ReadInt();
			portalInfoS[i].pos = response.ReadVector3();
			portalInfoS[i].player_pos = response.ReadVector3();
			portalInfoS[i].field_no = response.ReadInt();
		}
		isEnableHomeReturnIcon = response.ReadBool();
		ExistAsfGuildBattle = response.ReadBool();
		ExistEvent201509 = response.ReadBool();
		ExistNicoTeam = response.ReadBool();
		return true;
	}
}
