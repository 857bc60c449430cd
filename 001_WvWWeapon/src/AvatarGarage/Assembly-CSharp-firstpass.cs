/// <summary>
/// Builds outgoing client request packets. Each request class fixes its own packet type and writes
/// its fields, in a fixed order, into a BinaryOutputStream. GameConnection.MakeFullPacket then
/// frames that content: it writes a one-byte sequence number and a two-byte length placeholder,
/// then the type and body, and finally patches in the real length. The sequence counter is the only
/// mutable state in a connection, and the constructor and create() reset it. In every
/// WriteRequestBody the order of the write calls is the wire layout, so reordering them changes
/// what the receiver reads. HostAndPort is a separate value pair for an endpoint.
/// </summary>
public class GameConnection
{        
	/// <summary>
	/// Rolling sequence number stamped into the first byte of each packet built by this instance.
	/// The constructor and create() reset it to 0, so the next packet built carries 1.
	/// </summary>
	private int m_renban;

	public GameConnection()
	{
		m_renban = 0;
	}

	/// <summary>
	/// Resets the sequence so the next MakeFullPacket call starts again at 1. The counter is the
	/// only state this instance holds.
	/// </summary>
	public void create()
	{
		m_renban = 0;
	}

	/// <summary>
	/// Increments first, then wraps, so the counter runs 1, 2, ..., 100. The call after 100 sees
	/// 101, resets to 0 and returns 0. The returned value stays within 0 to 100, so it fits in one
	/// byte.
	/// </summary>
	private int incRenban()
	{
		m_renban++;
		if (m_renban > 100) {
			m_renban = 0;
		}
		return m_renban;
	}

	/// <summary>
	/// Serializes a full request in three stages: header, then type and body, then a back-patch of
	/// the length once the final size is known. Each call advances the sequence counter, so a
	/// packet that is built but never sent still uses up a number.
	/// </summary>
	public byte[] MakeFullPacket(RequestPacket requestBody)
	{
		ByteArrayOutputStream bos = new ByteArrayOutputStream ();
		BinaryOutputStream request = new BinaryOutputStream (new DataOutputStream (bos));
		// Header byte 0 is the sequence number. The cast loses nothing because incRenban returns 0
		// to 100.
		request.WriteByte ((byte)incRenban());
		// Placeholder for the length, directly after the sequence byte. Its true value is unknown
		// until the type and body are written, and it is overwritten below.
		request.WriteShort (0);
		// The connection writes the type here, so WriteRequestBody implementations write only
		// their own fields and must not repeat the type.
		request.WritePacketType (requestBody.packetType);
		requestBody.WriteRequestBody (request);

		byte[] packet = bos.toByteArray ();

		// The length counts everything after the three header bytes (the sequence byte and the
		// two-byte placeholder), that is, the type and body. For example, a 10-byte array stores
		// 7. Offset 1 and the subtracted 3 both depend on the header layout above, so changing the
		// header means changing both numbers.
		BinUtil.SetShortBe (packet, 1, packet.Length - 3);

		return packet;
	}
}
/// <summary>
/// Value pair for a server endpoint. As a struct it is copied on assignment, and a default instance
/// has a null host and port 0.
/// </summary>
public struct HostAndPort
{
	public string host;
	public int port;

	public HostAndPort(string host, int port)
	{
		this.host = host;
		this.port = port;
	}

	/// <summary>
	/// Joins the two parts with a colon: host "game" and port 7000 give "game:7000". A null host
	/// adds nothing to the concatenation, giving ":7000".
	/// </summary>
	public override string ToString()
	{
		return host + ":" + port;
	}
}
/// <summary>
/// Request with no fields. WriteRequestBody writes nothing, so the framed packet holds only the
/// header and the type. The emotion and voice list requests below have the same shape with other
/// types.
/// </summary>
public class AccountDailyCharacterDeleteCountRequestPacket : RequestPacket {
	public AccountDailyCharacterDeleteCountRequestPacket()
	{
	}

	/// <summary>
	/// Fixed per class. MakeFullPacket writes it right after the header, so the body bytes that
	/// follow are paired with this type.
	/// </summary>
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ACCOUNT_CHARACTER_DELETE_COUNT;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
public class AccountEmotionListRequestPacket : RequestPacket {
	public AccountEmotionListRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_EMOTION_LIST;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
public class AccountVoiceListRequestPacket : RequestPacket {
	public AccountVoiceListRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_VOICE_LIST;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
/// <summary>
/// Body layout, in write order: skill number as an int, then target X/Y/Z, then own X/Y/Z as floats
/// via WriteJavaFloat, then the flag as a bool. The order of calls in WriteRequestBody is the
/// contract with the receiver.
/// </summary>
public class AdjustMoveRequestPacket : RequestPacket{
	private int outSkillNo;
	private float outTargetX;
	private float outTargetY;
	private float outTargetZ;
	private float outX;
	private float outY;
	private float outZ;
	private bool targetPostSelected;

	/// <summary>
	/// The seven-argument form always sets targetPostSelected to true. Use the eight-argument form
	/// to send false.
	/// </summary>
	public AdjustMoveRequestPacket(int skillNo,float targetX,float targetY,float targetZ,float x,float y,float z)
	{
		outSkillNo = skillNo;
		outTargetX   = targetX;
		outTargetY   = targetY;
		outTargetZ   = targetZ;
		outX      = x;
		outY      = y;
		outZ      = z;
		targetPostSelected = true;
	}
	public AdjustMoveRequestPacket(int skillNo,float targetX,float targetY,float targetZ,float x,float y,float z,bool targetPostSelected)
	{
		outSkillNo = skillNo;
		outTargetX   = targetX;
		outTargetY   = targetY;
		outTargetZ   = targetZ;
		outX      = x;
		outY      = y;
		outZ      = z;
		this.targetPostSelected = targetPostSelected;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ADJUSTMOVE;
		}
	}
	/// <summary>
	/// Target coordinates are written before the sender's own coordinates. Swapping the two groups
	/// would still serialize, but each group would land in the other's place on the wire.
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(outSkillNo);
		request.WriteJavaFloat(outTargetX);
		request.WriteJavaFloat(outTargetY);
		request.WriteJavaFloat(outTargetZ);
		request.WriteJavaFloat(outX);
		request.WriteJavaFloat(outY);
		request.WriteJavaFloat(outZ);
		request.WriteBool(targetPostSelected);
	}
}
/// <summary>
/// The whole body is one 64-bit unique id written with WriteLongLong.
/// </summary>
public class SyvodexDepositRequestPacket : RequestPacket {
	private long unique_id;

	public SyvodexDepositRequestPacket(long unique_id)
	{
		this.unique_id = unique_id;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_SYVODEX_DEPOSIT;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(unique_id);
	}
}
public class SyvodexItemListRequestPacket : RequestPacket {
	public SyvodexItemListRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_SYVODEX_ITEM_LIST;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
/// <summary>
/// The whole body is the serial code string, written with WriteStdString with its second argument
/// set to true.
/// </summary>
public class SyvodexRetrieveRequestPacket : RequestPacket {
	private string serialCode;

	public SyvodexRetrieveRequestPacket(string serialCode)
	{
		this.serialCode = serialCode;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_SYVODEX_ITEM_RETRIEVE;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteStdString(serialCode, true);
	}
}
/// <summary>
/// The status is sent as a single raw byte. No range check is done here, so any byte value passes
/// through.
/// </summary>
public class AutoHuntChangeStatusRequest : RequestPacket{
	private byte autorun_status;

	public AutoHuntChangeStatusRequest(byte autorun_status)
	{
		this.autorun_status = autorun_status;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_AUTO_HUNT_CHANGE_STATUS;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteByte(autorun_status);
	}
}
namespace AvatarGarage{
/// <summary>
/// Query for garage info with an empty body. It sits in the AvatarGarage namespace together with
/// the move requests that follow.
/// </summary>
public class AvatarGarageGetInfoRequestPacket : RequestPacket{
	public AvatarGarageGetInfoRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GET_AVATAR_GARAGE_INFO;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
/// <summary>
/// One entry of a garage move: which item (64-bit uid) and how many of it. The readonly fields fix
/// both values at construction.
/// </summary>
public struct AvatarInventoryRequestInfo{    public readonly long item_uid;
    public readonly int move_count;

	public AvatarInventoryRequestInfo(long item_uid, int move_count)
	{
		this.item_uid = item_uid;
		this.move_count = move_count;
	}

}
/// <summary>
/// Shared serializer for the garage put and take-out requests. Subclasses supply only the packet
/// type and must call Init from their constructor. WriteRequestBody reads infos.Length, which
/// throws NullReferenceException if infos was never set.
/// </summary>
public abstract class AvatarGarageMoveItemRequestPacket : RequestPacket{    private InventoryType inventoryType;
    private AvatarInventoryRequestInfo[] infos;
    public abstract PacketType packetType
    {
        get;
    }

	protected AvatarGarageMoveItemRequestPacket() 
	{
	}

	/// <summary>
	/// Stores the array reference as given, not a copy. Changes the caller makes to that array
	/// before the packet is serialized appear in the body.
	/// </summary>
	protected void Init(InventoryType inventoryType, AvatarInventoryRequestInfo[] infos)
	{
		this.inventoryType = inventoryType;
		this.infos = infos;
	}

	/// <summary>
	/// Layout: the inventory type as an int, the entry count as an int, then a uid and count for
	/// each entry. Two entries produce int, int 2, long, int, long, int. An empty array sends a
	/// count of 0 and no entries.
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt((int)inventoryType);
		request.WriteInt(infos.Length);
		for (int i = 0; i < infos.Length; i++) {
			request.WriteLongLong(infos [i].item_uid);
			request.WriteInt(infos [i].move_count);
		}
	}
}
public class AvatarGarageTakeOutItemRequestPacket : AvatarGarageMoveItemRequestPacket{
	/// <summary>
	/// With params, callers can list entries inline. Calling with none gives an empty array, which
	/// serializes as a zero count.
	/// </summary>
	public AvatarGarageTakeOutItemRequestPacket(InventoryType inventoryType, params AvatarInventoryRequestInfo[] infos) 
	{
		Init (inventoryType, infos);
	}

	public override PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_TAKE_OUT_AVATAR_GARAGE_ITEM;
		}
	}
}
/// <summary>
/// Same body layout as the take-out request; only the packet type differs.
/// </summary>
public class AvatarGaragePutItemRequestPacket : AvatarGarageMoveItemRequestPacket{
	public AvatarGaragePutItemRequestPacket(InventoryType inventoryType, params AvatarInventoryRequestInfo[] infos) 
	{
		Init (inventoryType, infos);
	}

	public override PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PUT_AVATAR_GARAGE_ITEM;
		}
	}
}
/// <summary>
/// Carries no item list, unlike the put and take-out requests; the body is empty.
/// </summary>
public class AvatarGarageMoveFromShopRequestPacket : RequestPacket{
	public AvatarGarageMoveFromShopRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_MOVE_AVATAR_GARAGE_ITEM_FROM_SHOPBOX;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
}
/// <summary>
/// The amount is written as a single int. There is no sign or range check here, so a negative value
/// is sent as is.
/// </summary>
public class BankDepositRequest : RequestPacket{
    private int money;

	public BankDepositRequest(int money)
	{
		this.money = money;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_BANK_DEPOSIT;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(money);
	}
}
/// <summary>
/// Same one-int body as BankDepositRequest, with the withdraw packet type.
/// </summary>
public class BankWithdrawRequest : RequestPacket{
    private int money;

	public BankWithdrawRequest(int money)
	{
		this.money = money;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_BANK_WITHDRAW;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(money);
	}
}
public class BankStatusRequest : RequestPacket{
	public BankStatusRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_BANK_GET_STATUS;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
/// <summary>
/// The table id is one byte and makes up the whole body.
/// </summary>
public class BoostAllSkillRequestPacket : RequestPacket{
	private byte SkillBoostTableId;

	public BoostAllSkillRequestPacket(byte skillBoostTableId)
	{
		this.SkillBoostTableId = skillBoostTableId;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_BOOST_ALL_SKILL;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteByte(SkillBoostTableId);
	}
}
/// <summary>
/// The buff and tweet-buff requests from here on have empty bodies and differ only in packet type.
/// </summary>
public class BuffExListRequestPacket : RequestPacket{
	public BuffExListRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_BUFFEX_LIST;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
public class EquipBuffListRequestPacket : RequestPacket{
	public EquipBuffListRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_EQUIP_BUFF_LIST;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
public class TweetBuffUseRequestPacket : RequestPacket{
	public TweetBuffUseRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_TWEETBUFF_USE;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
public class TweetBuffWordingRequestPacket : RequestPacket{
	public TweetBuffWordingRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_TWEETBUFF_WORDING;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
/// <summary>
/// The shop number as an int makes up the whole body.
/// </summary>
public class GetCampaignListRequestPacket : RequestPacket{
	private int shopNo;

	public GetCampaignListRequestPacket(int shopNo)
	{
		this.shopNo = shopNo;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GET_CAMPAIGN_LIST;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(shopNo);
	}
}
/// <summary>
/// The campaign number as an int makes up the whole body.
/// </summary>
public class ApplyCampaignRequestPacket : RequestPacket{
	private int campaignNo;

	public ApplyCampaignRequestPacket(int campaignNo)
	{
		this.campaignNo = campaignNo;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_APPLY_CAMPAIGN;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(campaignNo);
	}
}
public class CancelSkillBoostRequestPacket : RequestPacket{
	public CancelSkillBoostRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CANCEL_SKILLBOOST;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
/// <summary>
/// Same fields, constructor defaults and body layout as AdjustMoveRequestPacket; only the packet
/// type differs.
/// </summary>
public class CastSpellInWeaponRequestPacket : RequestPacket{
	private int outSkillNo;
	private float outTargetX;
	private float outTargetY;
	private float outTargetZ;
	private float outX;
	private float outY;
	private float outZ;
	private bool targetPostSelected;

	public CastSpellInWeaponRequestPacket(int skillNo,float targetX,float targetY,float targetZ,float x,float y,float z)
	{
		outSkillNo = skillNo;
		outTargetX   = targetX;
		outTargetY   = targetY;
		outTargetZ   = targetZ;
		outX      = x;
		outY      = y;
		outZ      = z;
		targetPostSelected = true;
	}
	public CastSpellInWeaponRequestPacket(int skillNo,float targetX,float targetY,float targetZ,float x,float y,float z,bool targetPostSelected)
	{
		outSkillNo = skillNo;
		outTargetX   = targetX;
		outTargetY   = targetY;
		outTargetZ   = targetZ;
		outX      = x;
		outY      = y;
		outZ      = z;
		this.targetPostSelected = targetPostSelected;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CASTSPELL_WEAPON_KBN;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(outSkillNo);
		request.WriteJavaFloat(outTargetX);
		request.WriteJavaFloat(outTargetY);
		request.WriteJavaFloat(outTargetZ);
		request.WriteJavaFloat(outX);
		request.WriteJavaFloat(outY);
		request.WriteJavaFloat(outZ);
		request.WriteBool(targetPostSelected);
	}
}
/// <summary>
/// Same fields, defaults and layout as AdjustMoveRequestPacket again, with the cast-spell packet
/// type.
/// </summary>
public class CastSpellRequestPacket : RequestPacket{
	private int outSkillNo;
	private float outTargetX;
	private float outTargetY;
	private float outTargetZ;
	private float outX;
	private float outY;
	private float outZ;
	private bool targetPostSelected;

	public CastSpellRequestPacket(int skillNo,float targetX,float targetY,float targetZ,float x,float y,float z)
	{
		outSkillNo = skillNo;
		outTargetX   = targetX;
		outTargetY   = targetY;
		outTargetZ   = targetZ;
		outX      = x;
		outY      = y;
		outZ      = z;
		targetPostSelected = true;
	}
	public CastSpellRequestPacket(int skillNo,float targetX,float targetY,float targetZ,float x,float y,float z,bool targetPostSelected)
	{
		outSkillNo = skillNo;
		outTargetX   = targetX;
		outTargetY   = targetY;
		outTargetZ   = targetZ;
		outX      = x;
		outY      = y;
		outZ      = z;
		this.targetPostSelected = targetPostSelected;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CASTSPELL;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(outSkillNo);
		request.WriteJavaFloat(outTargetX);
		request.WriteJavaFloat(outTargetY);
		request.WriteJavaFloat(outTargetZ);
		request.WriteJavaFloat(outX);
		request.WriteJavaFloat(outY);
		request.WriteJavaFloat(outZ);
		request.WriteBool(targetPostSelected);
	}
}
/// <summary>
/// Body: the item uid as a 64-bit value, then the new name written with WriteStdString and the flag
/// true.
/// </summary>
public class ChangeNameByItemRequest : RequestPacket{
	private long item_uid;
	private string new_name;

	public ChangeNameByItemRequest(long item_uid,string new_name)
	{
		this.item_uid = item_uid;
		this.new_name = new_name;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CHANGE_NAME_BY_ITEM;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(item_uid);
		request.WriteStdString(new_name, true);
	}
}
public class CanChangeNameRequest : RequestPacket{
	public CanChangeNameRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CAN_CHANGE_NAME;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
/// <summary>
/// The character number as an int makes up the whole body.
/// </summary>
public class ChangeNameGetHistoryRequest : RequestPacket{
	private int character_no;

	public ChangeNameGetHistoryRequest(int character_no)
	{
		this.character_no = character_no;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CHANGE_NAME_GET_HISTORY;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(character_no);
	}
}
/// <summary>
/// Body order: name (string flag false), message (string flag true), chat type as one byte, target
/// character number as an int.
/// </summary>
public class ChatRequestPacket : RequestPacket{
	private string outName;
	private string outMessage;
	private sbyte outChatType;
	private int outTargetCharacterNo;

	public ChatRequestPacket(int targetCharacterNo, string name,string message,sbyte chatType)
	{
		outName        = name;
		outMessage     = message;
		outChatType    = chatType;
		outTargetCharacterNo  = targetCharacterNo;
	}

	/// <summary>
	/// Delegates to the full constructor with target character number 0.
	/// </summary>
	public ChatRequestPacket(string name,string message,sbyte chatType) : this(0,name,message,chatType)
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CHAT;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteStdString(outName, false);
		request.WriteStdString(outMessage, true);
		// The sbyte is reinterpreted as an unsigned byte with the same bits, so -1 is sent as 255.
		request.WriteByte((byte)outChatType);
		request.WriteInt(outTargetCharacterNo);
	}
}
/// <summary>
/// Character creation request. The constructor narrows most int arguments to bytes but keeps setNo
/// as an int.
/// </summary>
public class ChrAddRequestPacket : RequestPacket{
	 public string outName;
	public byte outGender;
	public byte outHairStyle;
	public byte outHairColor;
	public byte outSkinColor;
	public byte outJobNo;
	public byte faceNo;
	public int setNo;

	public ChrAddRequestPacket(string in_Name,int in_Gender,int in_HairStyle,int in_HairColor,int in_SkinColor,int in_JobNo,int faceNo,int setNo)
	{
        outName       =   in_Name;
        // Each cast keeps only the low 8 bits in the default unchecked context, so 300 becomes 44
        // and -1 becomes 255.
        outGender     =   (byte)in_Gender;
        outHairStyle  =   (byte)in_HairStyle;
        outHairColor  =   (byte)in_HairColor;
        outSkinColor  =   (byte)in_SkinColor;
        outJobNo      =   (byte)in_JobNo;
		this.faceNo = (byte)faceNo;
        this.setNo    =   setNo;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CHRADD;
		}
	}
	/// <summary>
	/// Name first, then six single bytes in the order gender, hair style, hair color, skin color,
	/// job, face, and setNo as an int last.
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteStdString(outName, false);
		request.WriteByte(outGender);
		request.WriteByte(outHairStyle);
		request.WriteByte(outHairColor);
		request.WriteByte(outSkinColor);
		request.WriteByte(outJobNo);
		request.WriteByte(faceNo);
		request.WriteInt(setNo);
	}
}
/// <summary>
/// The item uid as a 64-bit value makes up the whole body.
/// </summary>
public class ChrGenderChangeRequestPacket : RequestPacket{
	public long item_uid;

	public ChrGenderChangeRequestPacket(long itemUID)
	{
        item_uid = itemUID;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CHANGE_GENDER_BY_ITEM;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(item_uid);
	}
}
public class ChrInfoRequestPacket : RequestPacket{
	public SeatNo outSeatNumber;

	public ChrInfoRequestPacket(SeatNo seatNumber)
	{
		outSeatNumber     = seatNumber;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CHRINFO;
		}
	}
	/// <summary>
	/// The seat number is written in two calls, low part first and high part second. Reversing
	/// these calls would change the bytes on the wire.
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteSeatNoLo(outSeatNumber);
		request.WriteSeatNoHi(outSeatNumber);
	}
}
/// <summary>
/// The player number as an int makes up the whole body.
/// </summary>
public class ChracterDataRequestPacket : RequestPacket{
	public int player_no;

	public ChracterDataRequestPacket(int player_no)
	{
		this.player_no = player_no;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CHARACTER_DATA;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(player_no);
	}
}
public class ChrListRequestPacket : RequestPacket{
	public ChrListRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CHRLIST;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
public class ChrStatMoneyRequestPacket : RequestPacket{
	public ChrStatMoneyRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CHRSTAT_MONEY;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
public class ChrStatRequestPacket : RequestPacket{
	public ChrStatRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CHRSTAT;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
public class ComeBackCheckRequestPacket : RequestPacket{
	public ComeBackCheckRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_COMEBACK_CHECK;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
/// <summary>
/// Body: item uid, amount as an int, source inventory narrowed to a single byte, then the uid of
/// the cost item.
/// </summary>
public class CrystalCaseCrystallizeRequest : RequestPacket{    private long item_uid;
    private int amount;
    private InventoryType src_inventory;
    private long cost_item_uid;

	public CrystalCaseCrystallizeRequest(long item_uid,int amount,InventoryType src_inventory,long cost_item_uid)
	{
		this.item_uid = item_uid;
		this.amount = amount;
		this.src_inventory = src_inventory;
		this.cost_item_uid = cost_item_uid;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CRYSTALCASE_CRYSTALLIZE;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(item_uid);
		request.WriteInt(amount);
		// Here the inventory type goes out as one byte, while the garage move requests write it as
		// an int. An enum value above 255 would lose its high bits in this cast.
		request.WriteByte((byte)src_inventory);
		request.WriteLongLong(cost_item_uid);
	}
}
/// <summary>
/// Mirrors the crystallize layout field for field, with the destination inventory in the byte slot.
/// </summary>
public class CrystalCaseRestoreRequest : RequestPacket{    private long item_uid;
    private int amount;
    private InventoryType dst_inventory;
    private long cost_item_uid;

	public CrystalCaseRestoreRequest(long item_uid,int amount,InventoryType dst_inventory,long cost_item_uid)
	{
		this.item_uid = item_uid;
		this.amount = amount;
		this.dst_inventory = dst_inventory;
		this.cost_item_uid = cost_item_uid;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CRYSTALCASE_RESTORE;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(item_uid);
		request.WriteInt(amount);
		request.WriteByte((byte)dst_inventory);
		request.WriteLongLong(cost_item_uid);
	}
}
public class CrystalCaseListRequest : RequestPacket{
	public CrystalCaseListRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CRYSTALCASE_LIST;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
public class CrystalCaseGetAddStatusRequest : RequestPacket{
	public CrystalCaseGetAddStatusRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CRYSTALCASE_GET_STATUS;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
/// <summary>
/// Empty body; the status and result requests that follow also carry no fields.
/// </summary>
public class DefenseDataInitRequest : RequestPacket{
	public DefenseDataInitRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_DEFENSE_INIT;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
public class DefenseStatusGetRequest : RequestPacket{
	public DefenseStatusGetRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_DEFENSE_GET_STATUS;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
public class DefenseResultRequestPacket : RequestPacket{
	public DefenseResultRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_DEFENSE_RESULT;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
/// <summary>
/// Body: the defense id as an int, then the last-week flag as a bool.
/// </summary>
public class DefenseRankingRequestPacket : RequestPacket{
    private int defense_id;
    private bool is_last_week;

	public DefenseRankingRequestPacket(int defense_id, bool is_last_week)
	{
		this.defense_id = defense_id;
		this.is_last_week = is_last_week;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_DEFENSE_RANKING;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(defense_id);
		request.WriteBool(is_last_week);
	}
}
/// <summary>
/// Same prefix as DefenseRankingRequestPacket, followed by data_no as an int.
/// </summary>
public class DefenseRankingDetailRequestPacket : RequestPacket{
    private int defense_id;
    private bool is_last_week;
    private int data_no;

	public DefenseRankingDetailRequestPacket(int defense_id, bool is_last_week, int data_no)
	{
		this.defense_id = defense_id;
		this.is_last_week = is_last_week;
		this.data_no = data_no;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_DEFENSE_RANKING_DETAIL;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(defense_id);
		request.WriteBool(is_last_week);
		request.WriteInt(data_no);
	}
}
/// <summary>
/// The item number as an int makes up the whole body.
/// </summary>
public class DefenseStaminaRecoverItemUseRequestPacket : RequestPacket{
    private int item_no;

	public DefenseStaminaRecoverItemUseRequestPacket(int item_no)
	{
		this.item_no = item_no;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_DEFENSE_STAMINA_RECOVER_ITEM_USE;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(item_no);
	}
}
public class DeleteChrListRequest : RequestPacket{
	public DeleteChrListRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_DELETE_CHARACTER_LIST;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
/// <summary>
/// Body: character number as an int, then item uid as a 64-bit value.
/// </summary>
public class DeleteChrResurrectionRequest : RequestPacket{
	private int characterNo;
	private long itemUid;

	public DeleteChrResurrectionRequest(int characterNo, long itemUid)
	{
		this.characterNo = characterNo;
		this.itemUid = itemUid;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_DELETE_CHARACTER_RESURRECTION;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(characterNo);
		request.WriteLongLong(itemUid);
	}
}
/// <summary>
/// Like the crystallize request without the cost item: uid, amount as an int, source inventory as
/// one byte.
/// </summary>
public class ElementCaseInRequest : RequestPacket{    private long item_uid;
    private int amount;
    private InventoryType src_inventory;

	public ElementCaseInRequest(long item_uid,int amount,InventoryType src_inventory)
	{
		this.item_uid = item_uid;
		this.amount = amount;
		this.src_inventory = src_inventory;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ELEMENTCASE_IN;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(item_uid);
		request.WriteInt(amount);
		request.WriteByte((byte)src_inventory);
	}
}
/// <summary>
/// Same three-field layout as ElementCaseInRequest, with the destination inventory in the byte
/// slot.
/// </summary>
public class ElementCaseOutRequest : RequestPacket{    private long item_uid;
    private int amount;
	private InventoryType dst_inventory;

	public ElementCaseOutRequest(long item_uid,int amount,InventoryType dst_inventory)
	{
		this.item_uid = item_uid;
		this.amount = amount;
		this.dst_inventory = dst_inventory;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ELEMENTCASE_OUT;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(item_uid);
		request.WriteInt(amount);
		request.WriteByte((byte)dst_inventory);
	}
}
public class ElementCaseListRequest : RequestPacket{
	public ElementCaseListRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ELEMENTCASE_LIST;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
public class ElementCaseGetAddStatusRequest : RequestPacket{
	public ElementCaseGetAddStatusRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ELEMENTCASE_GET_STATUS;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
public class EnableItemSpecialBuffRequestPacket : RequestPacket{
	public EnableItemSpecialBuffRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GET_ENABLE_ITEM_SPECIAL_BUFF_INFO;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
public class EquipListRequestPacket : RequestPacket{
	public EquipListRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_EQUIPLIST;
		}
	}
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
/// <summary>
/// Equips an item, identified by its unique number, into a slot. EquipPoint names the slot values,
/// but the stored field is a plain int, so callers cast to it and any int is sent unchecked.
/// </summary>
public class EquipPutOnRequestPacket : RequestPacket{
	/// <summary>
	/// The values do not follow physical grouping: the third and fourth accessory slots come after
	/// the weapon slots, at 5 and 6. AUTO is 0.
	/// </summary>
	public enum EquipPoint{
		AUTO =  0,
		ACCESSARY_ONE         =  1,
		ACCESSARY_TWO         =  2,
		WEAPON_MAIN           =  3,
		WEAPON_SUB            =  4,
		ACCESSARY_THREE       =  5,
		ACCESSARY_FOUR        =  6}
	public long outUniqueNo;
	public int outEquipPoint;
	public bool outSkipChangeNotify;

	/// <summary>
	/// The two-argument form sends skipChangeNotify as false.
	/// </summary>
	public EquipPutOnRequestPacket(long uniqueNo,int equipPoint)
	{
		outUniqueNo		  = uniqueNo;
		outEquipPoint     = equipPoint;
		outSkipChangeNotify = false;
	}
	public EquipPutOnRequestPacket(long uniqueNo, int equipPoint, bool skipChangeNotify)
	{
		outUniqueNo		  = uniqueNo;
		outEquipPoint     = equipPoint;
		outSkipChangeNotify = skipChangeNotify;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_EQUIPPUTON;
		}
	}
	/// <summary>
	/// Body: unique number as a 64-bit value, slot as an int, then the skip flag as a bool.
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(outUniqueNo);
		request.WriteInt(outEquipPoint);
		request.WriteBool(outSkipChangeNotify);
	}
}
