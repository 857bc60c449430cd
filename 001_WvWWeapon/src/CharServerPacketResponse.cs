/*
 * Each class decodes one server response body from a BinaryInputStream in its ReadResponse,
 * reading fields in exact wire order into public fields, or into private fields behind getters.
 * Many readers check EndOfStream before a trailing block, so shorter bodies still parse and the
 * missing fields keep their current values. Because reads are sequential, a later block can only
 * be present when every block before it was. Most list counts are a single byte (0 to 255),
 * followed by that many records. Every reader returns true except the two garage list readers,
 * which pass through the result of a shared InventoryListResponsePacket helper.
 */
using System;
using UnityEngine;

/// <summary>
/// 02 C1
/// 装備品一括装着ロードレスポンスデータ作成.
/// </summary>
public class EquipSetLoadResponse : ResponsePacket
{
    /// <summary>
    /// Reads eighteen 8-byte values in fixed order, with no count and no optional part: first the
    /// nine regular slot values, then the nine avatar slot values. Inserting or reordering any read
    /// shifts every later field.
    /// </summary>
    public override bool ReadResponse( BinaryInputStream response )
    {
        TopsUID = response.ReadLongLong();
        BottomsUID = response.ReadLongLong();
        CapsUID = response.ReadLongLong();
        Weapon1UID = response.ReadLongLong();
        Weapon2UID = response.ReadLongLong();
        Accessory1UID = response.ReadLongLong();
        Accessory2UID = response.ReadLongLong();
        Accessory3UID = response.ReadLongLong();
        Accessory4UID = response.ReadLongLong();

        // The avatar block repeats the slot order of the block above, tops through accessory 4.
        avatarTopsUID = response.ReadLongLong();
        avatarBottomsUID = response.ReadLongLong();
        avatarCapsUID = response.ReadLongLong();
        avatarWeapon1UID = response.ReadLongLong();
        avatarWeapon2UID = response.ReadLongLong();
        avatarAccessory1UID = response.ReadLongLong();
        avatarAccessory2UID = response.ReadLongLong();
        avatarAccessory3UID = response.ReadLongLong();
        avatarAccessory4UID = response.ReadLongLong();
        
        return true;
    }

    public long TopsUID;
    public long BottomsUID;
    public long CapsUID;
    public long Weapon1UID;
    public long Weapon2UID;
    public long Accessory1UID;
    public long Accessory2UID;
    public long Accessory3UID;
    public long Accessory4UID;
    public long avatarTopsUID;
    public long avatarBottomsUID;
    public long avatarCapsUID;
    public long avatarWeapon1UID;
    public long avatarWeapon2UID;
    public long avatarAccessory1UID;
    public long avatarAccessory2UID;
    public long avatarAccessory3UID;
    public long avatarAccessory4UID;
}

/// <summary>
/// 02 C2
/// 装備品一括装着ロードレスポンスデータ作成.
/// </summary>
public class EquipSetEquipResponse : ResponsePacket
{
    /// <summary>
    /// Reads a 4-byte result code. Only if bytes remain does it read a 4-byte failure count and
    /// that many three-part records. When the body ends after the result, failList keeps its empty
    /// default, so callers can loop over it without a null check.
    /// </summary>
    public override bool ReadResponse( BinaryInputStream response )
    {
        result = (ServerApiResult) response.ReadInt();

        if (!response.EndOfStream())
        {
            // The count is a full int rather than a byte, so this list is not capped at 255
            // entries like most lists in this file.
            int failNum = response.ReadInt();
            failList = new EquipSetEquipFailInfo[failNum];

            for (int i = 0 ; i < failList.Length ; ++i)
            {
                // Each record is an int slot index, a bool avatar flag and an int reason, in that
                // order. The ints are cast straight to the nested enums, so numbers without a
                // named member pass through as unnamed enum values.
                failList[i].eqIndex   = (EquipSetEquipFailInfo.EquipIndex) response.ReadInt();
                failList[i].isAvatar  = response.ReadBool();
                failList[i].ngReason  = (EquipSetEquipFailInfo.EquipNgReason) response.ReadInt();
            }
        }
        
        return true;
    }

    public ServerApiResult result;
    /// <summary>
    /// Starts as an empty array and is replaced only when the optional failure block is present.
    /// </summary>
    public EquipSetEquipFailInfo[] failList = new EquipSetEquipFailInfo[0];
}

/// <summary>
/// 装備解除　レスポンスデータ.
/// </summary>
public class EquipTakeOffResponsePacket : ResponsePacket
{
    /// <summary>
    /// Values to compare against inResult. The field itself stays a raw byte, so any other number
    /// read from the wire is kept unchanged.
    /// </summary>
    public enum Result : byte
    {
        /// <summary>
        /// 成功.
        /// </summary>
        SUCCESS = 0x10,
        
        /// <summary>
        /// 失敗.
        /// </summary>
        FAILED = 0x00
    }

    public byte inResult;			/// <summary>結果.</summary>
    public long inUniqueNo;			/// <summary>シリアルNo.</summary>

    /// <summary>
    /// Reads one result byte and then the 8-byte serial number of the item. Nothing in this body is
    /// optional.
    /// </summary>
    public override bool ReadResponse( BinaryInputStream response )
    {
        inResult		= response.ReadByte();
        inUniqueNo      = response.ReadLongLong();
        return true;
    }
}

/// <summary>
/// 確認していないパケットレスポンス.
/// サーバーからのレスポンスで,通信ログ(NetworkLogger)を出す必要がある.
/// 開発中で対応するのは手間なので, ResponsePacket を継承した専用のパケットを作成中.
/// なので,このクラスは廃止予定だが,各モジュールに対応するパケットに分割する必要がある.
/// 今回,UnknownResponsePacket を入れなかった場合,packetType=255 で登録されてしまう. TypeId.Unknown の interfaceImpltype 間違えてた可能性が高い.
/// </summary>
public class UnknownResponsePacket : ResponsePacket
{
	public PacketType packetType;
	/// <summary>
	/// Reads as many bytes as the underlying stream reports available into a local buffer, which
	/// consumes the rest of the body. Nothing is decoded from those bytes.
	/// </summary>
	public override bool ReadResponse( BinaryInputStream response )
	{
		// buffer.
		byte[] buf = new byte[response.mStream.available()];
		response.mStream.read(buf, 0, buf.Length);
		// dont work from here.
		return true;
	}
}

/// <summary>
/// 0x100 （必須）
/// </summary>
public class Dummy0x100Response : ResponsePacket
{
	/// <summary>
	/// Consumes nothing from the stream and always reports success.
	/// </summary>
	public override bool ReadResponse( BinaryInputStream response )
	{
		return true;
	}
}


/// <summary>
/// エラーパケットレスポンス.
/// </summary>
public class ErrorResponsePacket : ResponsePacket
{
	/// <summary>
	/// First set from a byte-width read, then possibly replaced by a short-width read at the end of
	/// the body.
	/// </summary>
	public PacketType requestPacketType;
	public int errorCode = 0;
	public int uid = 0;
	public string serverSourceFile = string.Empty;
	public int serverSourceFileLine;

	//サーバー側どこからレスポンスを送ったか.
	public override bool ReadResponse( BinaryInputStream response )
	{
		// The layout is a byte request type, an int error code, an int uid, a string source file
		// name and an int source line. Reading the byte type first means bodies without the
		// trailing short still yield a type.
		requestPacketType = (PacketType)response.ReadByte();
		errorCode = response.ReadInt();
		uid = response.ReadInt();
		serverSourceFile  = response.ReadStdString( true );
		serverSourceFileLine = response.ReadInt();

		//リクエストパケットのtypeをshortに後から対応した都合で読みこむ.
		if(!response.EndOfStream()){
			// When present, the trailing short overrides the byte read above, which allows request
			// types above 255. For example, a type of 0x0102 can only arrive through this short,
			// because the leading byte holds at most 0xFF.
			requestPacketType = (PacketType)response.ReadShortAsInt();
		}

		return true;
	}
}

/// <summary>
/// クールタイムスキル情報をもらうパケットのデータ.
/// </summary>
public class LongTimeSkillInfoPacket : ResponsePacket
{
	/// <summary>
	/// Reads the low seat part, a byte count of skill entries and the entries themselves, then an
	/// optional high seat part. ReadSeatNoHi combines the high part with the low value already in
	/// seatNo, so ReadSeatNoLo must run first.
	/// </summary>
	public override bool ReadResponse( BinaryInputStream response )
	{
		seatNo = response.ReadSeatNoLo();
		
		int num = (int)response.ReadByte();
		// The array is sized from the count byte, so 0 gives an empty list and the optional seat
		// block is checked right away.
		dataS = new FieldPlayerControllerInfo.LongTimeSkillInfo[num];
		for( int i=0; i<num; i++ ) {
			FieldPlayerControllerInfo.LongTimeSkillInfo data = new FieldPlayerControllerInfo.LongTimeSkillInfo();
			data.skillElemId = response.ReadInt();
			// The 8-byte value is treated as an offset and added to the current Unity clock to
			// give an absolute end time. With Time.time at 120.5 and a value of 30, endTime
			// becomes 150.5.
			data.endTime = Time.time + response.ReadLongLong();
			data.pos = response.ReadVector3();
			dataS[i] = data;
		}

		if(!response.EndOfStream()){
			seatNo = response.ReadSeatNoHi(seatNo);
		}

		return true;
	}

	public SeatNo seatNo;
	public FieldPlayerControllerInfo.LongTimeSkillInfo[] dataS = new FieldPlayerControllerInfo.LongTimeSkillInfo[0];
}


/// <summary>
/// コマンド情報
/// </summary>
public class CommandPacket : ResponsePacket
{
	public CommandPacket(){}
	/// <summary>
	/// Builds a command locally instead of from the wire. The arguments are turned into strings and
	/// joined by single spaces, so ("warp", 3, "a") gives all_args "3 a", and no arguments give an
	/// empty string.
	/// </summary>
	public CommandPacket(string command,params object[] argS){
		this.command = command;
		all_args = string.Empty;
		
		for( int i=0; i<argS.Length; i++ ) {
			// The separator is skipped only before the first argument, so the result has no
			// leading or trailing space.
			all_args +=((i == 0) ? string.Empty : " ") + argS[i];
		}
	}


	public string         command;
	public string         all_args;
	
	public override bool ReadResponse( BinaryInputStream response )
	{
		// Reads the command and then its argument line. The two ReadStdString calls pass different
		// flag values.
		command  = response.ReadStdString( false );
		all_args = response.ReadStdString( true );
		return true;
	}
}

/// <summary>
/// char状態異常情報
/// </summary>
public class CharConditionPacket : ResponsePacket
{
	/// <summary>
	/// Reads the low seat part and five fixed status timers. Then come up to five optional blocks
	/// in order, each read only if bytes remain: the high seat part, the resist timer, the
	/// restricted-skill list with the anti-heal timer, the frostbite timer and the damage timer.
	/// </summary>
	public override bool ReadResponse( BinaryInputStream response )
	{
		seatNo = response.ReadSeatNoLo();
		info.stun_restTime    = response.ReadFloat();
		info.poison_restTime  = response.ReadFloat();
		info.sleep_restTime   = response.ReadFloat();
		info.sick_restTime    = response.ReadFloat();
		info.silence_restTime = response.ReadFloat();

		if(!response.EndOfStream()){
			seatNo = response.ReadSeatNoHi(seatNo);
		}

		if(!response.EndOfStream()){
			info.resistcond_restTime = response.ReadFloat();
		}

		//新規追加したバフ.
		info.restrictSkill = new CompactDictionary<int, float>();
		// restrictSkill was just set to a new empty map, so it is empty, not null, when this block
		// is absent.
		if(!response.EndOfStream()){
			// An int count, then that many skill-id and time pairs. The anti-heal timer follows
			// the pairs inside the same block, so it is read only when the list is present.
			int num = response.ReadInt();
			for(int i=0; i<num; ++i){
				int restrictSkillId = response.ReadInt();
				float restTime = response.ReadFloat();
				info.restrictSkill[restrictSkillId] = restTime;
			}
			info.antiHeal_restTime = response.ReadFloat();
		}

		if(!response.EndOfStream()){
			info.frostbite_restTime = response.ReadFloat();
		}

		if(!response.EndOfStream()){
			info.onDamage_restTime = response.ReadFloat();
		}
		

		return true;
	}

	public SeatNo seatNo;
	public FieldPlayerControllerInfo.ConditionInfo info;
}

/// <summary>
/// char補助効果情報.
/// </summary>
public class CharBufPacket : ResponsePacket
{
	/// <summary>
	/// Reads the low seat part and the speed timer and value, then eighteen floats that are read
	/// only to step past their positions. Each later block is optional and read in fixed order:
	/// extra speeds, hide, range and collision, high seat part, weapon and armor rates.
	/// </summary>
	public override bool ReadResponse( BinaryInputStream response )
	{
		seatNo = response.ReadSeatNoLo();
		info.speed_restTime       = response.ReadFloat();
		info.speed_val            = response.ReadFloat();
		// These reads discard their values. Removing or reordering any of them misaligns every
		// field that follows.
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();

		if(!response.EndOfStream()){
			info.attackSpeed_restTime = response.ReadFloat();
			info.attackSpeed_val      = response.ReadFloat();
			info.castSpeed_restTime   = response.ReadFloat();
			info.castSpeed_val        = response.ReadFloat();
			info.coolSpeed_restTime   = response.ReadFloat();
			info.coolSpeed_val        = response.ReadFloat();
		}

		// A flag decides whether hide data follows. When it is false, the hide timer is forced to
		// 0 and nothing more is read for hide.
		if(!response.EndOfStream()){
			bool isHide = response.ReadBool();
			if(isHide){
				info.hide_restTime        = response.ReadFloat();
				// The short is scaled down by 100, so 150 becomes a walk rate of 1.5. The next
				// short is read and dropped to keep alignment.
				info.hide_walkRate        = response.ReadShort() / 100f;
				response.ReadShort();
			}else{
				info.hide_restTime = 0;
			}
		}

		//新規追加したバフ.
		if(!response.EndOfStream()){
			info.chargeSpeed_restTime   = response.ReadFloat();
			info.chargeSpeed_val        = response.ReadFloat();
			info.rangeRate_restTime     = response.ReadFloat();
			info.rangeRate_val          = response.ReadFloat();
			info.collisionRate_restTime = response.ReadFloat();
			info.collisionRate_val      = response.ReadFloat();
		}

		if(!response.EndOfStream()){
			// Here the high seat part comes after the buff blocks, and it needs the low part
			// already stored in seatNo.
			seatNo = response.ReadSeatNoHi(seatNo);
		}

		if(!response.EndOfStream()){
			// Weapon and armor rates form the last optional block. If it is absent, those fields
			// keep their current values.
			info.weaponRate_restTime = response.ReadFloat();
			info.weaponRate_val      = response.ReadFloat();
			info.armorRate_restTime  = response.ReadFloat();
			info.armorRate_val       = response.ReadFloat();
		}

		return true;
	}

	public SeatNo seatNo;
	public ServerBufInfo info;
}


/// <summary>
/// char補助効果最小棒.
/// </summary>
public class CharBufMinimumPacket : ResponsePacket
{
	/// <summary>
	/// A shorter layout than CharBufPacket. It has no skipped floats, attack and cast speed are
	/// mandatory, cool speed is not read, and the hide flag is always read rather than guarded by
	/// an end-of-stream check.
	/// </summary>
	public override bool ReadResponse( BinaryInputStream response )
	{
		seatNo = response.ReadSeatNoLo();
		info.speed_restTime       = response.ReadFloat();
		info.speed_val            = response.ReadFloat();
		info.attackSpeed_restTime = response.ReadFloat();
		info.attackSpeed_val      = response.ReadFloat();
		info.castSpeed_restTime   = response.ReadFloat();
		info.castSpeed_val        = response.ReadFloat();

		if(response.ReadBool()){
			info.hide_restTime        = response.ReadFloat();
			// Same scaling as in CharBufPacket: a short of 150 gives 1.5, and the second short is
			// read only to advance the stream.
			info.hide_walkRate        = response.ReadShort() / 100f;
			response.ReadShort();
		}else{
			info.hide_restTime = 0;
		}

		//新規追加したバフ.
		if(!response.EndOfStream()){
			info.chargeSpeed_restTime   = response.ReadFloat();
			info.chargeSpeed_val        = response.ReadFloat();
			info.rangeRate_restTime     = response.ReadFloat();
			info.rangeRate_val          = response.ReadFloat();
			info.collisionRate_restTime = response.ReadFloat();
			info.collisionRate_val      = response.ReadFloat();
		}

		if(!response.EndOfStream()){
			// Optional high seat part, combined with the low part read at the start.
			seatNo = response.ReadSeatNoHi(seatNo);
		}

		if(!response.EndOfStream()){
			info.weaponRate_restTime = response.ReadFloat();
			info.weaponRate_val      = response.ReadFloat();
			info.armorRate_restTime  = response.ReadFloat();
			info.armorRate_val       = response.ReadFloat();
		}
		return true;
	}

	public SeatNo seatNo;
	public ServerBufInfo info;
}



/// <summary>
/// フィールドの追加情報
/// </summary>
public class ExtendFieldInfoPacket : ResponsePacket
{
	/// <summary>
	/// Per-portal record. ReadResponse fills only pos and field_no, so portal_id and player_pos
	/// stay at their defaults.
	/// </summary>
	public struct PortalInfo
	{
		public int portal_id;
		public Vector3 pos;
		public Vector3 player_pos;
		public int field_no;
	}
	
	/// <summary>
	/// Two byte-counted lists back to back: portals, each a position then a field number, and
	/// 4-byte mob numbers. A count of 0 gives an empty array, and the next count follows
	/// immediately.
	/// </summary>
	public override bool ReadResponse( BinaryInputStream response )
	{
		portalInfoS = new PortalInfo[(int)response.ReadByte()];
		for( int i=0; i<portalInfoS.Length; i++ ) {
			portalInfoS[i].pos     = response.ReadVector3();
			portalInfoS[i].field_no = response.ReadInt();
		}

		mob_idS = new int[(int)response.ReadByte()];
		for( int i=0; i<mob_idS.Length; i++ ) {
			mob_idS[i] = response.ReadInt();
		}

		return true;
	}

	public PortalInfo[] portalInfoS = new PortalInfo[0];
	public int[]		mob_idS     = new int[0];
}

/// <summary>
/// 02 4F
/// アイテム購入応答.
/// </summary>
public class BuyResponsePacket : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		// Reads only a 4-byte result code cast to ServerApiResult. Many of the result-only
		// responses below share this exact layout.
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
	
	public ServerApiResult result;
}

/// <summary>
/// 02 D5
/// アイテム売払い応答.
/// </summary>
public class SelResponsePacket : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		result = (ServerApiResult)response.ReadInt();		
		return true;
	}
	
	public ServerApiResult result;
}

/// <summary>
/// 02 D7
/// モブドロップアイテム獲得応答.
/// </summary>
public class MobdropResponsePacket : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		// An int item number, then an optional inventory type byte. When the byte is absent,
		// gainInventoryType stays at the enum's zero value on a newly created packet.
		item_no = response.ReadInt();
		if(!response.EndOfStream()){
			gainInventoryType = (InventoryType)response.ReadByte();
		}
		return true;
	}
	
	
	public int item_no;
	public InventoryType gainInventoryType;
}

/// <summary>
/// 02 D8
/// </summary>
public class KpiEventRespons : ResponsePacket
{
	public PacketResult result;

	public override bool ReadResponse( BinaryInputStream response )
	{
		// Unlike the ServerApiResult responses, this result is a single byte cast to PacketResult.
		result = (PacketResult)response.ReadByte();
		return true;
	}
}

/// <summary>
/// 02 E9
/// パーティ設定状況取得レスポンス.
/// </summary>
public class GetPartySettingRespons : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		// Reads the result and the share flag. The level-sync flag is optional and stays false
		// when the body ends early.
		result = (ServerApiResult)response.ReadInt();
		isShareExp = response.ReadBool();
		if(!response.EndOfStream()){
			isLevelSync = response.ReadBool();
		}
		return true;
	}
	
	/// <summary>
	/// Written only by ReadResponse and exposed through the read-only properties below.
	/// </summary>
	private ServerApiResult result;
	private bool isShareExp;
	private bool isLevelSync;

	public ServerApiResult Result { get{ return result; } }
	public bool IsShareExp { get{ return isShareExp; } }
	public bool IsLevelSync { get{ return isLevelSync; } }
}

/// <summary>
/// 02 EA
/// パーティ設定状況設定レスポンス.
/// </summary>
public class SetPartySettingRespons : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
	
	public ServerApiResult result;
}

/// <summary>
/// 02 03
/// フレンド申請応答.
/// </summary>
public class FriendAskRespons : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		result      = (ServerApiResult)response.ReadInt();
		// Any nonzero int counts as true, so 1 and 2 both give true and only 0 gives false.
		userResult  = response.ReadInt() == 0 ? false : true;
		charactor_no = response.ReadInt();
		return true;
	}
	
	public ServerApiResult result;
	public bool userResult;
	public int charactor_no;
}

/// <summary>
/// 02 05
/// フレンド申請回答レスポンス.
/// </summary>
public class FriendAnswerRespons : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
	
	public ServerApiResult result;
}

/// <summary>
/// 02 06
/// フレンド申請プロンプト表示依頼
/// </summary>
public class FriendPromptRespons : ResponsePacket
{
	public int     charactor_no;
	public string  charactor_name = string.Empty;
	public string  message        = string.Empty;
	
	public override bool ReadResponse( BinaryInputStream response )
	{
		// Reads the number, then the name and message strings, all mandatory. The string
		// initializers only matter before the first read.
		charactor_no   = response.ReadInt();
		charactor_name = response.ReadStdString( false );
		message        = response.ReadStdString( false );
		return true;
	}
}

/// <summary>
/// 02 09
/// フレンド解除リスポンス.
/// </summary>
public class FriendDelRespons : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
	
	public ServerApiResult result;
}

/// <summary>
/// 02 0B
/// パーティ招待要請応答.
/// </summary>
public class PartyInviteAskRespons : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		result      = (ServerApiResult)response.ReadInt();
		// Same layout as FriendAskRespons: a result, a flag where nonzero means true, and a
		// character number.
		userResult  = response.ReadInt() == 0 ? false : true;
		charactor_no = response.ReadInt();
		return true;
	}
	
	public ServerApiResult result;
	public bool userResult;
	public int charactor_no;
}

/// <summary>
/// 02 0D
/// パーティ招待要請の回答応答.
/// </summary>
public class PartyInviteAnswerRespons : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
	
	public ServerApiResult result;
}

/// <summary>
/// 02 1C
/// パーティ招待要請プロンプト表示依頼
/// </summary>
public class PartyInvitePromptRespons : ResponsePacket
{
	public int     charactor_no;
	public long    party_no	  = 0;
	public string  charactor_name = string.Empty;
	public string  message        = string.Empty;
	
	public override bool ReadResponse( BinaryInputStream response )
	{
		charactor_no   = response.ReadInt();
		charactor_name = response.ReadStdString( false );
		message        = response.ReadStdString( false );
		// When the body ends after the message, party_no keeps its initializer of 0.
		if( ! response.EndOfStream() ) {
			party_no = response.ReadLongLong();
		}
		return true;
	}
}


/// <summary>
/// 02 64
/// 装備品に鍛冶で強化.
/// </summary>
public class ItemBuildupRespons : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		// A result followed by the int value after the upgrade. There is no optional data.
		result = (ServerApiResult)            response.ReadInt(); 
		buildup_value    = response.ReadInt();
		return true;
	}
	
	public ServerApiResult result;
	public int             buildup_value;
}

/// <summary>
/// 02 65
/// 装備品に鉱石で強化. //!< 鉱石打ち.
/// </summary>
public class ItemBuildup2Respons : ResponsePacket
{
	public enum SUCCESS_CODE
	{
		SUCCESS_CODE_NOMAL = 0,		//!< 通常成功.
		SUCCESS_CODE_GREAT = 1,		//!< 大成功.
		SUCCESS_CODE_TOTAL_FAILUR = 2//!< 大失敗.
	};

	public
	override bool ReadResponse( BinaryInputStream response )
	{
		result = (ServerApiResult)            response.ReadInt(); 
		buildup_value    = response.ReadInt();

		// success_code is optional. When it is absent, it stays 0 on a new packet, which is
		// SUCCESS_CODE_NOMAL.
		if(!response.EndOfStream()){
			success_code = (SUCCESS_CODE)response.ReadByte();
		}

		return true;
	}
	
	public ServerApiResult result;
	public int             buildup_value;//!< 上昇値.
	public SUCCESS_CODE    success_code;//!< 結果.
}

/// <summary>
/// 02 AC
/// ギルド作成応答.
/// </summary>
public class GuildCreateRespons : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		result = (ServerApiResult)response.ReadInt();
		
		return true;
	}
	
	public ServerApiResult result;
};

/// <summary>
/// 02 AE
/// ギルド削除応答.
/// </summary>
public class GuildDeleteRespons : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		result = (ServerApiResult)response.ReadInt();
		
		return true;
	}
	
	public ServerApiResult result;
};

/// <summary>
/// 02 B0
/// ギルド情報取得応答.
/// </summary>
public class GuildInfoGetRespons : ResponsePacket
{
	/// <summary>
	/// Reads the guild header and a byte-counted member list, then a series of optional blocks,
	/// each guarded by an end-of-stream check and read in fixed order. Per-member blocks read one
	/// value per member in list order, so their length depends on the member count read earlier.
	/// </summary>
	public override bool ReadResponse( BinaryInputStream response )
	{
		info.enable          = response.ReadBool();
		info.guild_no        = response.ReadInt();
		info.name            = response.ReadStdString( false );
		info.lv              = response.ReadShort();
		info.exp             = response.ReadInt();
		info.leader_no       = response.ReadInt();
		info.message         = response.ReadStdString( true );
		
		// The member count is one byte, so at most 255 members are read.
		member_infoS = new GuildMemberInfo[ response.ReadByte() ];
		
		for( int i=0; i<member_infoS.Length; i++ ) {
			GuildMemberInfo memberInfo = new GuildMemberInfo();
			memberInfo.charactor_no    = response.ReadInt();
			memberInfo.name            = response.ReadStdString( false );
			memberInfo.lv              = response.ReadShort();
			memberInfo.job_no          = response.ReadByte();
			memberInfo.job_lv          = response.ReadShort();
			memberInfo.permission_scout  = response.ReadBool();
			memberInfo.permission_garage = response.ReadByte();
			member_infoS[i] 	 =	memberInfo;
		}
		
		// ログイン情報フラグ.
		if( ! response.EndOfStream() ) {
			// A presence flag guards the login data. If it is false, no per-member login values
			// follow, and reading continues with the next block.
			if( response.ReadBool() ) {
				for( int i=0; i<member_infoS.Length; i++ ) {
					GuildMemberInfo memberInfo	= member_infoS[i];
					memberInfo.login_active  = response.ReadBool();
					memberInfo.login_channel = response.ReadByte();
					member_infoS[i]		=	memberInfo;
				}
			}
		}

		// ギルド拡張情報フラグ.
		bool existExtendLvInfo = false;
		if( ! response.EndOfStream() ) {
			// existExtendLvInfo keeps this flag because the facility and guardian levels further
			// down are read only when it was true.
			if( response.ReadBool() ) {
				existExtendLvInfo = true;
				info.garage_lv             = response.ReadByteAsInt();
				info.extend_member_lv      = response.ReadByteAsInt();
				info.ability_power_lv      = response.ReadByteAsInt();
				info.ability_guard_lv      = response.ReadByteAsInt();
				//新追加分.
				if(!response.EndOfStream()){
					// A nested check: the five extra ability levels are read only if bytes remain
					// after the first four.
					info.ability_dex_lv = response.ReadByteAsInt();
					info.ability_int_lv = response.ReadByteAsInt();
					info.ability_men_lv = response.ReadByteAsInt();
					info.ability_mhp_lv = response.ReadByteAsInt();
					info.ability_msp_lv = response.ReadByteAsInt();
				}
			}
		}

		//新しいサブリーダーフラグの設定用.
		if(!response.EndOfStream()){
			for( int i=0; i<member_infoS.Length; i++ ) {
				member_infoS[i].sub_leader_flg = response.ReadByteAsInt();
			}
		}

		//拡張情報(陣地、守護兵.)
		if(!response.EndOfStream() && existExtendLvInfo){
			info.ability_facility_lv     = response.ReadByteAsInt();
			info.ability_gardian_lv      = response.ReadByteAsInt();
		}

		// ログインした日
		if( ! response.EndOfStream() )
		{
			for( int i=0; i<member_infoS.Length; i++ )
			{
				long loginDate = response.ReadLongLong();
				// Values of 0 or below map to default(DateTime) instead of being converted. So 0
				// yields DateTime.MinValue, while a positive Unix timestamp goes through
				// UnixTimeStampToDateTime.
				member_infoS[i].login_date = loginDate > 0 ? CommonUtilBase.UnixTimeStampToDateTime(loginDate) : default(DateTime);
			}
		}
		
		// 累計納入貢献度 (旧仕様のデータ)
		if( ! response.EndOfStream() )
		{
			for( int i=0; i<member_infoS.Length; i++ )
			{
				// Each member gets a 4-byte value cast to uint. The 8-byte value two blocks later
				// is stored separately, in total_payment_new.
				member_infoS[i].total_payment = (uint)response.ReadInt();
			}
		}

		//ギルド納品ポイント
		if(!response.EndOfStream()){
			info.deliveryPoint = response.ReadLongLong();
		}

		// 累計納入貢献度 (新仕様のデータ)
		if (!response.EndOfStream())
		{
			for (int i = 0; i < member_infoS.Length; i++)
			{
				member_infoS[i].total_payment_new = response.ReadLongLong();
			}
		}

		if(!response.EndOfStream()){
			info.guild_inspection = response.ReadLongLong();
		}

		if(!response.EndOfStream()){
			info.create_date = response.ReadLongLong();
		}

		if(!response.EndOfStream())	{
			for( int i=0; i<member_infoS.Length; i++ ){
				// This last block checks the end of the stream for each member. If bytes run out
				// partway through, the remaining members keep their autohunt_flag unchanged.
				if(!response.EndOfStream()){
					member_infoS[i].autohunt_flag = response.ReadByte();
				}
			}
		}
		
		return true;
	}
	
	public GuildInfo info;
	public GuildMemberInfo[] member_infoS = new GuildMemberInfo[0];
};

/// <summary>
/// 02 B2
/// ギルド情報設定応答.
/// </summary>
public class GuildInfoSetRespons : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		result = (ServerApiResult)response.ReadInt();
		
		return true;
	}
	
	public ServerApiResult result;
};

/// <summary>
/// 02 B9
/// ギルドメンバー権限設定応答.
/// </summary>
public class GuildPermissionSetRespons : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		result = (ServerApiResult)response.ReadInt();
		
		return true;
	}
	
	public ServerApiResult result;
};

/// <summary>
/// 02 B9
/// ギルドメンバー権限設定応答.
/// </summary>
public class GuildPermissionGetRespons : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		// Reads a guild number and two bool flags, with no optional part.
		guild_no = response.ReadInt();
		permission_scout = response.ReadBool();
		permission_garage = response.ReadBool();
		return true;
	}
	public int guild_no;	//!<ギルドNo.
	public bool permission_scout;	//!<偵察権限/	
	public bool permission_garage;	//!<金庫権限フラグ.
};


/// <summary>
/// 02 BB
/// ギルド募集設定応答.
/// </summary>
public class GuildRecruitSetRespons : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		result = (ServerApiResult)response.ReadInt();
		
		return true;
	}
	
	public ServerApiResult result;
};

/// <summary>
/// 02 BE
/// ギルド納品応答.
/// </summary>
public class GuildPaymentRespons : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		result = (ServerApiResult)response.ReadInt();

		return true;
	}
	public ServerApiResult result;

}


/// <summary>
/// 02 C2
/// ギルド納品品.
/// </summary>
public class GuildPaymentListRespons : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{

		result = (ServerApiResult)response.ReadInt();

		return true;
	}
	public ServerApiResult result;

}



/// <summary>
/// 02 C4
/// ギルドの所持しているスキルを習得 応答.
/// </summary>
public class LerningGuildSkillRespons : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{

		result = (ServerApiResult)response.ReadInt();

		return true;
	}
	public ServerApiResult result;

}


/// <summary>
/// 02 BF
/// ギルド募集情報取得応答.
/// </summary>
public class GuildRecruitGetRespons : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		// The recruit flag arrives as a byte, and any nonzero value is true. Then come the amount,
		// the level range, the message and the policy. The fight power range is an optional
		// trailing pair that stays 0 when absent.
		is_recruit     = response.ReadByte() != 0;
		amount         = response.ReadByte();
		lv_min         = response.ReadShort();
		lv_max         = response.ReadShort();
		message        = response.ReadStdString( true );
		policy         = response.ReadInt();
		if(!response.EndOfStream()){
			min_fight_power   = response.ReadInt();
			max_fight_power   = response.ReadInt();
		}
		return true;
	}
	
	public bool   is_recruit;
	public byte   amount;
	public short  lv_min;
	public short  lv_max;
	public string message = string.Empty;
	public int	  policy  = 0;
	public int	  min_fight_power  = 0;
	public int	  max_fight_power  = 0;
};

/// <summary>
/// 02 C1
/// ギルド募集情報一覧取得応答.
/// </summary>
public class GuildRecruitListRespons : ResponsePacket
{
	public struct GuildRecruitInfo		
	{
		public int		guild_no;
		public string	name;
		public int		lv;
		public string   message;
		public int		amount;
		public int		min_lv;
		public int		max_lv;
		public int		guild_master_no;
		public int		policy;
		public int		min_fight_power;
		public int		max_fight_power;
	}
	
	public override bool ReadResponse( BinaryInputStream response )
	{
		// Base records come first for every guild. The extra per-guild fields arrive later, in
		// separate passes over the same array.
		infoS    = new GuildRecruitInfo[response.ReadByte()];	
		for( int i=0; i<infoS.Length; i++ ){
			GuildRecruitInfo info = new GuildRecruitInfo();
			info.guild_no      = response.ReadInt();
			info.name          = response.ReadStdString( false );
			info.lv            = response.ReadShort();
			info.amount        = response.ReadByte();
			info.min_lv        = response.ReadShort();
			info.max_lv        = response.ReadShort();
			info.message       = response.ReadStdString( true );
			infoS[i] = info;				
		}
		
		// exist_next sits between the base records and the extension passes, so it must be read
		// before them to keep alignment.
		if( ! response.EndOfStream() ) {
			exist_next = response.ReadBool();
		}
		if( ! response.EndOfStream() ) {
			// In the second pass, each record is copied out, given its master number and policy,
			// and written back, in the same order as the base records.
			for( int i=0; i<infoS.Length; i++ ){
				GuildRecruitInfo info = infoS[i];
				info.guild_master_no	= response.ReadInt();
				info.policy				= response.ReadInt();
				infoS[i]				= info;
			}
		}
		
		if(!response.EndOfStream()){
			// The third pass adds the fight power range to each record in the same way. Records
			// keep 0 for both values when this block is absent.
			for( int i=0; i<infoS.Length; i++ ){
				GuildRecruitInfo info = infoS[i];
				info.min_fight_power	= response.ReadInt();
				info.max_fight_power	= response.ReadInt();
				infoS[i]				= info;
			}
		}

		return true;
	}

	public bool exist_next;
	public GuildRecruitInfo[] infoS = new GuildRecruitInfo[0];
	
};

/// <summary>
/// 02 C5
/// ギルドメンバー追加　応答.
/// </summary>
public class GuildMemberAddRespons : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		result = (ServerApiResult)response.ReadInt();
		
		return true;
	}
	
	public ServerApiResult result;
};

/// <summary>
/// 02 C7
/// ギルドメンバー削除　応答.
/// </summary>
public class GuildMemberRemoveRespons : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		result = (ServerApiResult)response.ReadInt();
		
		return true;
	}
	
	public ServerApiResult result;
};

/// <summary>
/// 02 C9
/// ギルド加入申請状態設定　応答.
/// </summary>
public class GuildApplicationSetRespons : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		result = (ServerApiResult)response.ReadInt();
		
		return true;
	}
	
	public ServerApiResult result;
};


/// <summary>
/// 02 CC
/// ギルド加入申請状態取得　応答.
/// </summary>
public class GuildApplicationGetRespons : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		enable = response.ReadBool();
		guild_no = response.ReadInt();
		// The byte is read as signed, so 0xFF becomes -1 and gives null. A value of 0 gives false,
		// and any other value gives true.
		sbyte i = (sbyte)response.ReadByte();
		last_result = i < 0 ? (bool?)null : i == 0 ? false : true;
		
		return true;
	}
	
	public bool   enable;
	public int    guild_no;
	public bool?  last_result;
};

/// <summary>
/// 02 CE
/// ギルド加入申請拒否応答.
/// </summary>
public class GuildApplicationRefuseRespons : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
	
	public ServerApiResult result;
};


/// <summary>
/// 02 D2
/// ギルド加入申請一覧情報取得 応答.
/// </summary>
public class GuildApplicationListRespons : ResponsePacket
{
	public struct GuildApplicationInfo
	{
		public int     charactor_no;
		public string  name;
		public int     lv;
		public int     job_no;
		public int     job_lv;
		public bool	   master_trust;
	}
	
	public override bool ReadResponse( BinaryInputStream response )
	{
		// A byte count, then fixed records. master_trust is not on the wire and is always set to
		// false.
		infoS = new GuildApplicationInfo[response.ReadByte()];
		
		for( int i=0; i<infoS.Length; i++ ) {
			GuildApplicationInfo info = new GuildApplicationInfo();
			info.charactor_no = response.ReadInt();
			info.name         = response.ReadStdString( false );
			info.lv           = response.ReadShort();
			info.job_no       = response.ReadByte();
			info.job_lv       = response.ReadShort();
			info.master_trust = false;
			infoS[i] = info;
		}
		
		return true;
	}
	
	public GuildApplicationInfo[] infoS = new GuildApplicationInfo[0];
};

/// <summary>
/// 02 D7
/// ギルド募集スカウト機能追加に伴う新コマンド 2013/09/10.
/// ギルド加入推薦者一覧情報取得 応答.
/// </summary>
public class GuildRecruitListRecommendedRespons : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		// Same record shape as GuildRecruitListRespons, but the master number and policy are
		// inline in each record and there is no exist_next flag. Only the fight power range comes
		// in a later pass.
		infoS    = new GuildRecruitListRespons.GuildRecruitInfo[response.ReadByte()];	
		for( int i=0; i<infoS.Length; i++ ){
			GuildRecruitListRespons.GuildRecruitInfo info = new GuildRecruitListRespons.GuildRecruitInfo();
			info.guild_no      = response.ReadInt();
			info.name          = response.ReadStdString( false );
			info.lv            = response.ReadShort();
			info.amount        = response.ReadByte();
			info.min_lv        = response.ReadShort();
			info.max_lv        = response.ReadShort();
			info.message       = response.ReadStdString( true );
			info.guild_master_no	= response.ReadInt();
			info.policy				= response.ReadInt();
			infoS[i] = info;				
		}
		if(!response.EndOfStream()){
			for( int i=0; i<infoS.Length; i++ ){
				GuildRecruitListRespons.GuildRecruitInfo info = infoS[i];
				info.min_fight_power	= response.ReadInt();
				info.max_fight_power	= response.ReadInt();
				infoS[i]				= info;
			}
		}
		return true;
	}

	public GuildRecruitListRespons.GuildRecruitInfo[] infoS = new GuildRecruitListRespons.GuildRecruitInfo[0];
};

/// <summary>
/// ギルド倉庫一覧.
/// </summary>
public class GarageListResponsePacket : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		// Hands the whole body to the shared inventory list reader and returns its result instead
		// of a fixed true.
		return InventoryListResponsePacket.Read( out capacity, out dataS, response );
	}
	
	public int capacity;
	public InventoryListResponsePacket.Bag[] dataS = new InventoryListResponsePacket.Bag[0];
}

/// <summary>
/// ギルド倉庫一覧. ページ区切り.
/// </summary>
public class GarageListByPageResponsePacket : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		// Uses the shared reader's ReadV2 variant, which also fills maxSplit and splitIdx.
		return InventoryListResponsePacket.ReadV2( out capacity, out dataS, out maxSplit, out splitIdx, response );
	}
	
	public int capacity;
	public int maxSplit;
	public int splitIdx;
	public InventoryListResponsePacket.Bag[] dataS = new InventoryListResponsePacket.Bag[0];
}

/// <summary>
/// 02 E1
/// ギルド倉庫直てバック取り出し時ののレスポンス.
/// </summary>
public class GarageMovetoBagRespons : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		result = (ServerApiResult)response.ReadInt();
		
		return true;
	}
	
	public ServerApiResult result;
};

/// <summary>
/// 02 EE
/// ギルド倉庫一覧.
/// </summary>
public class GuildGarageListResponsePacket : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		// Unlike the other lists here, the entry count is a 4-byte int. Each bag gets only its
		// unique number, item number and count, and its other fields stay at their defaults.
		capacity = response.ReadInt();
		dataS    = new InventoryListResponsePacket.Bag[response.ReadInt()];
		for( int i=0; i<dataS.Length; i++ ) {
			dataS[i].itemUniqueNo = response.ReadLongLong();
			dataS[i].itemNo       = response.ReadInt();
			dataS[i].itemCount    = response.ReadInt();
		}
		return true;
	}
	
	public int capacity;
	public InventoryListResponsePacket.Bag[] dataS = new InventoryListResponsePacket.Bag[0];
}

/// <summary>
/// 02 F0
/// ギルド倉庫直てバック取り出し.
/// </summary>
public class GuildGarageMovetoBagRespons : ResponsePacket
{
	public override bool ReadResponse( BinaryInputStream response )
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
	
	public ServerApiResult result;
};

/// <summary>
/// 登録情報設定レスポンスクラス.
/// </summary>
public class SetCharacterProfileRespons : ResponsePacket
{
    // 結果.
	public ServerApiResult result;

	/// <summary>
	/// Reads a single 4-byte result code, like the other result-only responses.
	/// </summary>
	public override bool ReadResponse( BinaryInputStream response )
	{
		// メンバに値を格納
        result = (ServerApiResult)response.ReadInt();
		return true;
	}

}
