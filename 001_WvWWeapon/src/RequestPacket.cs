/*
 * Defines the client-to-server request packets, one class per operation, each implementing
 * RequestPacket by pairing a fixed PacketType with a WriteRequestBody method that serializes its
 * stored fields into a BinaryOutputStream. Constructors, and Add in the batch production request,
 * only store values; nothing reaches the stream until WriteRequestBody runs. The order of the
 * Write calls in each method is the wire layout, so reordering, adding or removing a call changes
 * what the receiver must parse. Many integers are narrowed to a byte or 16 bits on the way out,
 * which keeps only their low bits, and several classes write no body at all, so the packet type
 * alone carries the request.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;
using System.Collections.Generic;

/// <summary>
/// Requests the total ranking of one mission; the body is the 32-bit mission number alone.
/// </summary>
public class MissionTotalRankingRequest : RequestPacket
{
	private int mission_no;

	public MissionTotalRankingRequest( int mission_no )
	{
		this.mission_no = mission_no;
	}

	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_MISSION_TOTAL_RANKING; }
	}

	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( mission_no );
	}
}

public class CreatinRequest : RequestPacket
{
	private int   recipe_no;
	/// <summary>
	/// Inventory UIDs of the consumed items. Must be non-null, and its length is sent as one byte,
	/// so only up to 255 entries get a correct count (256 would be sent as 0).
	/// </summary>
	private long[]  cost_item_uidS;
	private CreationMode npc_mode;
	/// <summary>
	/// Consumed items sent with an amount each; amounts are narrowed to 16 bits, so 40000 would go
	/// out as -25536.
	/// </summary>
	private MinimumItemInfo[] spc_cost_itemS;
	private bool ignore_lock;
	/// <summary>
	/// Sent with a full 32-bit count, unlike the two item arrays, whose counts are single bytes; an
	/// empty array writes just a count of 0.
	/// </summary>
	private int[] rewrite_items;

	/// <summary>
	/// Sent as one byte. Members without an explicit value continue from Npc, so Evolution is 2,
	/// Recycle 3 and RecycleSecond 4; CreatinListRequest declares the same numbering separately.
	/// </summary>
	public enum CreationMode : int
	{
		Player = 0,  //プレイヤー生産
		Npc    = 1,  //助手NPC生産
		Evolution,   //助手NPC進化
		Recycle,     //助手NPCリサイクル
		RecycleSecond, //助手NPC2次リサイクル
	}
	
	public CreatinRequest( CreationMode npc_mode, int recipe_no, long[] cost_item_uidS, MinimumItemInfo[] spc_cost_itemS, bool ignore_lock, int[] rewrite_items )
	{
		this.recipe_no      = recipe_no;
		this.cost_item_uidS = cost_item_uidS;
		this.npc_mode       = npc_mode;
		this.spc_cost_itemS = spc_cost_itemS;
		this.ignore_lock    = ignore_lock;
		this.rewrite_items  = rewrite_items;
	}

	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_CREATION_KBN; }
	}

	/// <summary>
	/// Layout: recipe number (int), byte count plus 64-bit cost UIDs, mode byte, byte count plus
	/// UID and 16-bit amount pairs, lock flag, then int count plus int rewrite entries. The mode
	/// sits between the two item lists here, whereas the list variant moves it into its header.
	/// </summary>
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( recipe_no );
		// Reading Length on a null array throws, so callers pass empty arrays rather than null to
		// send no items.
		request.WriteByte( (byte)this.cost_item_uidS.Length );
		for (int i = 0; i < this.cost_item_uidS.Length; ++i)
		{
			request.WriteLongLong( this.cost_item_uidS[i]);
		}

		request.WriteByte( (byte)npc_mode );

		//長さ固定商品情報
		request.WriteByte( (byte)this.spc_cost_itemS.Length );
		for( int i = 0; i < this.spc_cost_itemS.Length; i++ )
		{
			request.WriteLongLong( this.spc_cost_itemS[i].item_uid );
			request.WriteShort   ( (short)this.spc_cost_itemS[i].item_amount );
		}

		request.WriteBool( this.ignore_lock );

		request.WriteInt( this.rewrite_items.Length );
		for (int i = 0; i < this.rewrite_items.Length; ++i)
		{
			request.WriteInt( this.rewrite_items[i] );
		}
	}
};

// MCDにて使用している一括生産用のリクエスト
public class CreatinListRequest : RequestPacket
{
	/// <summary>
	/// One production entry. Being a struct, Add copies its fields into the list, so later edits to
	/// a local copy don't reach reqList; the arrays inside are still shared references.
	/// </summary>
	public struct CreatinRequestList
	{
		public long[]  cost_item_uidS;
		public MinimumItemInfo[] spc_cost_itemS;
		public bool ignore_lock;
		public int[] rewrite_items;
	}
	/// <summary>
	/// Recipe and mode are sent once in the header and apply to every entry.
	/// </summary>
	public int recipe_no;
	public CreationMode npc_mode;
	/// <summary>
	/// Entries in the order Add was called, serialized in that order; public, so callers can also
	/// edit it directly before writing.
	/// </summary>
	public List<CreatinRequestList> reqList;

	public enum CreationMode : int
	{
		Player = 0,  //プレイヤー生産
		Npc    = 1,  //助手NPC生産
		Evolution,   //助手NPC進化
		Recycle,     //助手NPCリサイクル
		RecycleSecond, //助手NPC2次リサイクル
	}


	/// <summary>
	/// Starts with an empty list; call Add once per production before WriteRequestBody, since an
	/// empty list sends only the header.
	/// </summary>
	public CreatinListRequest(CreationMode npc_mode, int recipe_no)
	{
		reqList = new List<CreatinRequestList>();
		this.recipe_no = recipe_no;
		this.npc_mode       = npc_mode;
	}
	/// <summary>
	/// Arrays are stored by reference, so changing them after Add changes what WriteRequestBody
	/// sends. Null arrays are accepted here but make WriteRequestBody throw when it reads their
	/// Length.
	/// </summary>
	public void Add(long[] cost_item_uidS, MinimumItemInfo[] spc_cost_itemS, bool ignore_lock, int[] rewrite_items)
	{
		CreatinRequestList addData;
		addData.cost_item_uidS = cost_item_uidS;
		addData.spc_cost_itemS = spc_cost_itemS;
		addData.ignore_lock = ignore_lock;
		addData.rewrite_items = rewrite_items;
		reqList.Add(addData);
	}

	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_CREATION_LIST_KBN; }
	}

	/// <summary>
	/// Header is entry count (int), recipe number (int) and mode (byte), followed by each entry in
	/// list order with CreatinRequest's per-entry layout minus recipe and mode. With three entries
	/// the receiver reads count 3, the recipe and mode once, then three entry blocks.
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{

		int loopCnt = (this.reqList.Count == 0) ? 0 : 1; //Listが0の場合はループしない
		request.WriteInt( this.reqList.Count );
		// The loop runs once per entry; with zero entries only the three header fields are sent.
		loopCnt = this.reqList.Count;
		request.WriteInt( recipe_no );
		request.WriteByte( (byte)npc_mode );

		for (int i = 0; i < loopCnt; i++)
		{	
			// Per-entry counts are single bytes again, so each entry's two item arrays need at
			// most 255 elements to be counted correctly.
			request.WriteByte( (byte)this.reqList[i].cost_item_uidS.Length );
			for (int j = 0; j < this.reqList[i].cost_item_uidS.Length; ++j)
			{
				request.WriteLongLong( this.reqList[i].cost_item_uidS[j]);
			}

			//長さ固定商品情報
			request.WriteByte( (byte)this.reqList[i].spc_cost_itemS.Length );
			for( int j = 0; j < this.reqList[i].spc_cost_itemS.Length; j++ )
			{
				request.WriteLongLong( this.reqList[i].spc_cost_itemS[j].item_uid );
				request.WriteShort   ( (short)this.reqList[i].spc_cost_itemS[j].item_amount );
				}

			request.WriteBool( this.reqList[i].ignore_lock );

			request.WriteInt( this.reqList[i].rewrite_items.Length );
			for (int j = 0; j < this.reqList[i].rewrite_items.Length; ++j)
			{
				request.WriteInt( this.reqList[i].rewrite_items[j] );
			}
		}
	}
};

public class MissionBestRankingListRequest : RequestPacket
{
	/// <summary>
	/// Sent as one byte, so values outside 0..255 keep only their low 8 bits; 257 arrives as 1.
	/// </summary>
	private int cource;
	
	public MissionBestRankingListRequest( int cource )
	{
		this.cource = cource;
	}

	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_MISSION_BEST_RANKING_LIST; }
	}

	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteByte( (byte)cource );
	}
}



#region ClientRequestPacket

//ブラックリストリクエスト
public class BlackListGetRequest : RequestPacket
{
	public BlackListGetRequest()
	{
	}
	
	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_BLACKLIST_LOAD; }
	}
	
	/// <summary>
	/// No body: the packet type alone identifies the request.
	/// </summary>
	public void WriteRequestBody( BinaryOutputStream request )
	{
		
	}

}


//ブラックリスト追加/削除リクエスト
public class BlackListChangeRequest : RequestPacket
{
	private int target_character_no;
	private bool enable;
	
	public BlackListChangeRequest(int target_character_no, bool enable)
	{
		this.target_character_no = target_character_no;
		this.enable = enable;
	}
	
	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_BLACKLIST_CHANGE; }
	}
	
	/// <summary>
	/// Target character number first, then the flag that selects the kind of change.
	/// </summary>
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( target_character_no );
		request.WriteBool( enable );
	}
}


//ブラック報告リクエスト
public class BlackReportRequest : RequestPacket
{
	private int target_character_no;
	private string comment;
	private string chat_text;

	public BlackReportRequest(int target_character_no, string comment, string chat_text)
	{
		this.target_character_no = target_character_no;
		this.comment = comment;
		this.chat_text = chat_text;
	}
	
	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_BLACKREPORT; }
	}
	
	/// <summary>
	/// Writes the target number, then comment and chat text as two strings in that order.
	/// </summary>
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( target_character_no );
		request.WriteStdString( comment, true );
		// A null chat text is replaced with an empty string so the second string field is always
		// present and the layout stays fixed; comment gets no such substitution.
		if( chat_text != null )
		{
			request.WriteStdString( chat_text, true );
		}
		else
		{
			string empty = string.Empty;
			request.WriteStdString( empty, true );
		}
	}
}

//アイテムロックリクエスト
public class ItemLockRequest : RequestPacket
{
	private long item_uid;
	private bool locked;
	
	public ItemLockRequest(long item_uid, bool locked)
	{
		this.item_uid = item_uid;
		this.locked = locked;
	}
	
	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_INVENTORY_LOCK; }
	}
	
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteLongLong( this.item_uid );
		// The lock state is written as an explicit byte, 1 or 0, rather than through WriteBool.
		request.WriteByte( (byte)(this.locked ? 1 : 0 ));
	}
}

//ギルドメッセージ一覧リクエスト
public class GuildMessageListRequest : RequestPacket
{
	private int limit_start;
	private int row_count;

	/// <summary>
	/// Default paging starts at offset 0 with a row count of 100.
	/// </summary>
	public GuildMessageListRequest()
	{
		limit_start = 0;
		row_count = 100;
	}

	/// <summary>
	/// Both values are sent as full 32-bit ints, offset first.
	/// </summary>
	public GuildMessageListRequest(int limit_start, int row_count)
	{
		this.limit_start = limit_start;
	   	this.row_count = row_count;
	}
	
	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_GUILD_MESSAGE_LIST; }
	}
	
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( limit_start );
		request.WriteInt( row_count );
	}
}

//ギルドメッセージ投稿リクエスト
public class GuildMessagePostRequest : RequestPacket
{
	private string message;
	
	public GuildMessagePostRequest(string message)
	{
		this.message = message;
	}
	
	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_GUILD_MESSAGE_POST; }
	}
	
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The whole body is this single string.
		request.WriteStdString( message, true );
	}
}

//ギルドスキル利用リクエスト
public class GuildSkillUseRequest : RequestPacket
{
	private int skill_no;
	
	public GuildSkillUseRequest(int skill_no)
	{
		this.skill_no = skill_no;
	}
	
	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_GUILD_SKILL_USE; }
	}
	
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( this.skill_no );
	}
}

//ギルドスキルリスト利用リクエスト
public class GuildSkillListRequest : RequestPacket
{
	public GuildSkillListRequest()
	{
	}
	
	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_GUILD_SKILL_LIST; }
	}
	
	/// <summary>
	/// No body; the packet type alone asks for the skill list.
	/// </summary>
	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}

//近くの人を見めるリクエスト
public class NearCharacterInfoRequest : RequestPacket
{
	public NearCharacterInfoRequest(){}
	
	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_MAP_NEAR_SESSION; }
	}
	
	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}


//メールリストリクエスト
public class MailLoadRequest : RequestPacket
{
	private MailGroup group;
	
	public MailLoadRequest(MailGroup group)
	{
		this.group = group;
	}
	
	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_MAIL_LOAD; }
	}
	
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// MailGroup is sent as one byte, so only group values 0..255 survive intact.
		request.WriteByte( (byte) group );
	}
}

//メール送信リクエスト
public class MailPostRequest : RequestPacket
{
	private MailGroup   group;
	private int tgt_no;
	private string title;
	private string message;
	private long item_uid;
	private int item_count;
	
	public MailPostRequest( MailGroup group, int tgt_no, string title, string message, long item_uid, int item_count )
	{
		this.group = group;
		this.tgt_no = tgt_no;
		this.title = title;
		this.message = message;
		this.item_uid = item_uid;
		this.item_count = item_count;
	}
	
	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_MAIL_POST; }
	}
	
	/// <summary>
	/// Layout: group byte, target number, title, message, item UID, item count. Title and message
	/// pass opposite flag arguments to WriteStdString; keep each flag with its own field when
	/// reordering.
	/// </summary>
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteByte( (byte)group );
		request.WriteInt( this.tgt_no );
		request.WriteStdString( this.title, false );
		request.WriteStdString( this.message, true );
		request.WriteLongLong( this.item_uid );
		// The count is narrowed to 16 bits; 40000 would be sent as -25536.
		request.WriteShort( (short) this.item_count );
	}
}

//メール削除リクエスト
public class MailDeleteRequest : RequestPacket
{
	private MailGroup group;
	private long id;
	
	public MailDeleteRequest( MailGroup group, long id )
	{
		this.group = group;
		this.id = id;
	}
	
	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_MAIL_DELETE; }
	}
	
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteByte( (byte)group );
		// Group byte first, then the 64-bit mail id.
		request.WriteLongLong( this.id );
	}

}

//メールアイテム受け取りリクエスト
public class MailGainItemRequest : RequestPacket
{
	private MailGroup group;
	private long id;
	private int amount;
	private bool to_garage;
	
	public MailGainItemRequest( MailGroup group, long id, int amount, bool to_garage)
	{
		this.group = group;
		this.id = id;
		this.amount = amount;
		this.to_garage = to_garage;
	}
	
	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_MAIL_GAIN_ITEM; }
	}
	
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteByte( (byte) group );
		request.WriteLongLong( this.id );
		// The amount is narrowed to 16 bits the same way as in MailPostRequest, then the garage
		// flag follows.
		request.WriteShort ( (short) this.amount );
		request.WriteBool( this.to_garage );
	}
}


//メール内容変更リクエスト
public class MailModifyRequest : RequestPacket
{
	private MailGroup group;
	private long id;
	/// <summary>
	/// Nullable so each flag has three wire values rather than two.
	/// </summary>
	private bool? protected_flg;
	private bool? already_flg;

	public MailModifyRequest( MailGroup group, long id, bool? protected_flg, bool? already_flg )
	{
		this.group = group;
		this.id = id;
		this.protected_flg = protected_flg;
		this.already_flg = already_flg;
	}

	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_MAIL_MODIFY; }
	}

	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteByte( (byte) group );
		request.WriteLongLong( id );
		// Tri-state byte: null yields the int -1, which the cast turns into 255 in C#'s default
		// unchecked context; true sends 1 and false sends 0. For example protected_flg = null with
		// already_flg = true writes the bytes 255 then 1.
		request.WriteByte( (byte) ( protected_flg == null ? -1 : ( protected_flg.Value ? 1 : 0 ) ) );
		request.WriteByte( (byte) ( already_flg == null ? -1 : ( already_flg.Value ? 1 : 0 ) ) );
	}
}

//ギルドレベルアップ確認リクエスト
public class GuildLevelUpCheckRequest : RequestPacket
{
	public GuildLevelUpCheckRequest()
	{
	}

	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_GUILD_LEVEL_UP_CHECK; }
	}
	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The body is always this one constant byte; the request carries no caller data.
		request.WriteByte( (byte)2 );
	}
}

//ギルドスタイル使用リクエスト
public class GuildStyleUseRequest : RequestPacket
{
	private int style_no;
	private int day;
	public GuildStyleUseRequest(int _style_no, int _day)
	{
		style_no = _style_no;
		day = _day;
	}

	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_GUILD_STYLE_USE; }
	}
	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// Style number then day count, both 32-bit.
		request.WriteInt( style_no );
		request.WriteInt( day );
	}
}

//ギルドスタイルリストリクエスト
public class GuildStyleListRequest : RequestPacket
{
	public GuildStyleListRequest()
	{
	}

	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_GUILD_STYLE_LIST; }
	}
	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}

//ShopCourseAffectリクエスト
public class ShopCourseAffectRequest : RequestPacket
{
	public ShopCourseAffectRequest()
	{
	}

	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_SHOP_COURSE_AFFECT; }
	}
	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}

//AchiveAccountListリクエスト
public class AchiveAccountListRequest : RequestPacket
{
	public AchiveAccountListRequest()
	{
	}

	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_ACHIEVE_LIST_ACCOUNT; }
	}
	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}

//MigrationRequestリクエスト
public class MigrationRequest : RequestPacket
{
	private string migration_code;
	private string src_garnorex_id;
	
	public MigrationRequest( string migration_code, string src_garnorex_id )
	{
		this.migration_code = migration_code;
		this.src_garnorex_id = src_garnorex_id;
	}
	
	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_MIGRATION; }
	}
	
	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// Migration code first, then source id, both written with the false flag.
		request.WriteStdString( migration_code, false );
		request.WriteStdString( src_garnorex_id, false );
    }
}

//JobChangeRequestリクエスト
public class JobModifyRequest : RequestPacket
{
    private int job_no;
    private int master_skillitem_no;
	
	public JobModifyRequest( int job_no, int master_skillitem_no )
	{
        this.job_no = job_no;
        this.master_skillitem_no = master_skillitem_no;
	}
	
	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_JOB_MODIFY; }
	}
	
	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{
        // Job number is narrowed to a byte, so only 0..255 go out intact, while the skill item
        // number keeps all 32 bits.
        request.WriteByte((byte)job_no);
        request.WriteInt(master_skillitem_no);
	}
}

//JobStrageCangeRequestリクエスト
public class JobStrageRequest : RequestPacket
{
	public JobStrageRequest()
	{
	}
	
	//パケットタイプ
    public PacketType packetType
    {
        get { return PacketType.PACKET_TYPE_JOB_STRAGE; }
    }

	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}


#region パーティー関連

public class PartyTakeupRequest : RequestPacket
{
	/// <summary>
	/// Written in two halves, WriteSeatNoLo at the start of the body and WriteSeatNoHi at the end,
	/// with the other fields between.
	/// </summary>
	private SeatNo seatNo;
	private string password;
	private int leader_char_no;
	private int party_type;                   //パーティの種類(通常:0 エリアパーティ:1)

	/// <summary>
	/// Normal party form: party type 0 and leader number 0.
	/// </summary>
	public PartyTakeupRequest( SeatNo seatNo, string password )
	{
		this.seatNo = seatNo;
		this.password = password;
		//エリアパーティー用パラメータ
		this.leader_char_no = 0;
		party_type = 0;
	}
	//エリアパーティー参加・解散時の接続テスト用に追加し、かつ実際の移動でも使用
    public PartyTakeupRequest(SeatNo seatNo, string password, int leader_char_no)
    {
        this.seatNo = seatNo;
        this.password = password;
        //エリアパーティー用パラメータ
        this.leader_char_no = leader_char_no;
        party_type = 1;
    }

	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_PARTY_TAKEUP; }
	}

	/// <summary>
	/// The seat number halves bracket password, party type and leader number; keep the Hi half last
	/// so this layout holds.
	/// </summary>
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteSeatNoLo( this.seatNo );
		request.WriteStdString( this.password, false );
		request.WriteInt( party_type );
		request.WriteInt( leader_char_no );
		request.WriteSeatNoHi( this.seatNo );
	}
}

public class PartyChangeAcceptRequest : RequestPacket
{
	private bool enable;
	private int amount;
	private int minLv;
	private int maxLv;
	private string comment;
	private string password;
	private double latitude;                      //緯度
	private double longitude;                     //経度
	private int party_type;                       //パーティの種類(通常:0 エリアパーティ:1)
	private int min_fighting_power;
	private int max_fighting_power;

	/// <summary>
	/// Normal party form: party_type 0, and latitude and longitude stay at 0.0, which is never sent
	/// because the area trailer is skipped.
	/// </summary>
	public PartyChangeAcceptRequest( bool enable, int amount, int minLv, int maxLv, string comment, string password, int min_fighting_power, int max_fighting_power )
	{
		this.enable = enable;
		this.amount = amount;
		this.minLv = minLv;
		this.maxLv = maxLv;
		this.comment = comment;
		this.password = password;
		party_type = 0;
		this.min_fighting_power = min_fighting_power;
		this.max_fighting_power = max_fighting_power;
	}
	/// <summary>
	/// Area party form: party_type 1 and the stored coordinates make WriteRequestBody append the
	/// area trailer.
	/// </summary>
	public PartyChangeAcceptRequest( bool enable, int amount, int minLv, int maxLv, string comment, string password, double latitude, double longitude, int min_fighting_power, int max_fighting_power)
	{
		this.enable = enable;
		this.amount = amount;
		this.minLv = minLv;
		this.maxLv = maxLv;
		this.comment = comment;
		this.password = password;
		this.latitude = latitude;
		this.longitude = longitude;
		party_type = 1;
		this.min_fighting_power = min_fighting_power;
		this.max_fighting_power = max_fighting_power;
	}

	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_PARTY_CHANGE_ACCEPT; }
	}

	/// <summary>
	/// Common fields come first for both party kinds; a normal request ends after
	/// max_fighting_power, and only party_type 1 adds the trailer.
	/// </summary>
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteBool( this.enable );
		// Amount and both levels are narrowed to single bytes here.
		request.WriteByte( (byte) this.amount );
		request.WriteByte( (byte) this.minLv );
		request.WriteByte( (byte) this.maxLv );
		request.WriteStdString( this.comment, false );
		request.WriteStdString( this.password, false );
		request.WriteInt( this.min_fighting_power );
		request.WriteInt( this.max_fighting_power );
		if( party_type == 1 )
		{
			//エリアパーティ関連
			request.WriteInt( this.party_type );
			request.WriteDouble( this.latitude );
			request.WriteDouble( this.longitude );
			// Levels are sent a second time at 16 bits; a level of 300 appears as 44 in the
			// earlier byte field and as 300 here.
			request.WriteShort( (ushort) this.minLv );
			request.WriteShort( (ushort)this.maxLv );
		}
	}
}

public class CharaDelRequest : RequestPacket
{
	private int playerNo;

	public CharaDelRequest( int playerNo )
	{
		this.playerNo = playerNo;
	}

	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_CHRDEL; }
	}

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The body is the 32-bit character number alone.
		request.WriteInt( this.playerNo );
	}
}

public class PartyExpelRequest : RequestPacket
{
	private int playerNo;

	public PartyExpelRequest( int playerNo )
	{
		this.playerNo = playerNo;
	}

	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_PARTY_EXPEL; }
	}

	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( this.playerNo );
	}
}

public class CharaChangeRequest : RequestPacket
{
	private int playerNo;

	public CharaChangeRequest( int playerNo )
	{
		this.playerNo = playerNo;
	}

	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_CHRCHANGE; }
	}

	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( this.playerNo );
	}
}

//PartyOrganizeリクエスト
public class PartyOrganizeRequest : RequestPacket
{
	public PartyOrganizeRequest()
	{
	}

	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_PARTY_ORGANIZE; }
	}
	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}

//PartyInfoリクエスト
public class PartyInfoRequest : RequestPacket
{
	private bool request_login;
	public PartyInfoRequest(bool request_login)
	{
		this.request_login = request_login;
	}

	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_PARTY_INFO; }
	}
	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request)
	{
		// The body is this one flag.
		request.WriteBool(request_login);
	}
}

//PartyListリクエスト
public class PartyListAcceptRequest : RequestPacket
{
	private bool areapartyflg;
	private double latitude;                   //緯度
	private double longitude;                  //経度

	/// <summary>
	/// Not an area search: coordinates stay 0.0 and are never written.
	/// </summary>
	public PartyListAcceptRequest()
	{
		this.areapartyflg = false;
	}
	public PartyListAcceptRequest( bool areapartyflg, double latitude, double longitude )
	{
		this.areapartyflg = areapartyflg;
		this.latitude     = latitude;
		this.longitude    = longitude;
	}

	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_PARTY_LIST_ACCEPT; }
	}
	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// A leading true is always written; the area flag and coordinates follow only when
		// areapartyflg is true, so a false flag is never sent and the body is then one bool long.
		request.WriteBool( true );
		if( areapartyflg )
		{
			request.WriteBool( areapartyflg );
			request.WriteDouble( latitude );
			request.WriteDouble( longitude );
		}
	}
}

//パーティ脱退リクエスト
public class PartyLeaveRequest : RequestPacket
{
	public PartyLeaveRequest()
	{}
	
	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_PARTY_LEAVE; }
	}
	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{}
}

//全てのチャンネルマルチリスト募集解除リクエスト
public class PartyChangeAcceptAllChannelRequest : RequestPacket
{
	private bool enable;
	private int amount;
	private int minLv;
	private int maxLv;
	private string comment;
	private string password;
	/// <summary>
	/// Reincarnation bounds, each narrowed to one byte when written.
	/// </summary>
	private int minReincarnationCount;
	private int maxReincarnationCount;
	private int min_fighting_power;
	private int max_fighting_power;

	private int party_type; //通常パーティ

	/// <summary>
	/// Unlike PartyChangeAcceptRequest, there is no area form: party_type is fixed at 0 and no
	/// coordinates are stored.
	/// </summary>
	public PartyChangeAcceptAllChannelRequest( bool enable, int amount, int minLv, int maxLv, string comment, string password, int minReincarnationCount, int maxReincarnationCount, int min_fighting_power, int max_fighting_power)
	{
		this.enable = enable;
		this.amount = amount;
		this.minLv = minLv;
		this.maxLv = maxLv;
		this.comment = comment;
		this.password = password;
		this.minReincarnationCount = minReincarnationCount;
		this.maxReincarnationCount = maxReincarnationCount;

		party_type = 0; //通常パーティ

		this.min_fighting_power = min_fighting_power;
		this.max_fighting_power = max_fighting_power;
	}

	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_PARTY_CHANGE_ACCEPT_ALL_CHANNEL; }
	}

	/// <summary>
	/// Unlike PartyChangeAcceptRequest, the party type and 16-bit levels are always written and
	/// come before the fighting power values, after the two reincarnation bytes.
	/// </summary>
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteBool( this.enable );
		request.WriteByte( (byte) this.amount );
		request.WriteByte( (byte) this.minLv );
		request.WriteByte( (byte) this.maxLv );
		request.WriteStdString( this.comment, false );
		request.WriteStdString( this.password, false );
		request.WriteByte( (byte)this.minReincarnationCount );
		request.WriteByte( (byte)this.maxReincarnationCount );
		request.WriteInt( this.party_type ); //このリクエストにエリアパーティーは無いから通常パーティ
		request.WriteShort( (ushort) this.minLv );
		request.WriteShort( (ushort)this.maxLv );
		request.WriteInt( this.min_fighting_power );
		request.WriteInt( this.max_fighting_power );
	}
}


//party_noを指定して、パーティーの情報を取得する
public class PartyGetInfoFromPartyNoRequest : RequestPacket
{
	private long party_no;

	public PartyGetInfoFromPartyNoRequest( long party_no )
	{
		this.party_no = party_no;
	}

	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_PARTY_INFO_FROM_PARTY_NO_KBN; }
	}
	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The body is the 64-bit party number alone.
		request.WriteLongLong( this.party_no );
	}
}


//マルチリスト応募解除リクエスト
public class PartyListAcceptAllChannelRequest : RequestPacket
{
	public PartyListAcceptAllChannelRequest()
	{
	}

	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_PARTY_LIST_ACCEPT_ALL_CHANNEL; }
	}
	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The body is a single constant true.
		request.WriteBool( true );
	}
}

//全てのチャンネルの参加申請リクエスト
public class PartyTakeupAllChannelRequest : RequestPacket
{
	private SeatNo seatNo;
	private string password;
	private int leader_char_no;
	private int party_type;                   //パーティの種類(通常:0 エリアパーティ:1)

	//エリアパーティー参加・解散時の接続テスト用に追加し、かつ実際の移動でも使用
	public PartyTakeupAllChannelRequest(SeatNo seatNo, string password, int leader_char_no)
	{
		this.seatNo = seatNo;
		this.password = password;
		//エリアパーティー用パラメータ
		this.leader_char_no = leader_char_no;
		party_type = 0;
	}

	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_PARTY_TAKEUP_ALL_CHANNEL; }
	}

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// Same order as PartyTakeupRequest: seat low half, password, type, leader, seat high half.
		request.WriteSeatNoLo( this.seatNo );
		request.WriteStdString( this.password, false );
		request.WriteInt( party_type );
		request.WriteInt( leader_char_no );
		request.WriteSeatNoHi( this.seatNo );
	}

}

// パーティ（エリア）リーダー用の、LevelSync情報を全取得
public class PartyGetLevelSyncInfoRequest : RequestPacket
{
	private long party_no;
	
	public PartyGetLevelSyncInfoRequest(long party_no)
	{
		this.party_no = party_no;
	}

	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_PARTY_LEVEL_SYNC_CHECK; }
	}
		
	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The 64-bit party number selects the party whose entries are returned.
		request.WriteLongLong( this.party_no );
	}
}
// パーティ（エリア）リーダー用の、キャラ別LevelSync情報を取得
public class PartyGetLevelSyncInfoCharaRequest : RequestPacket
{
	private int target_character_no;
	
	public PartyGetLevelSyncInfoCharaRequest(int target_character_no)
	{
		this.target_character_no = target_character_no;
	}

	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_PARTY_LEVEL_SYNC_CHECK_CHARA; }
	}
		
	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// One 32-bit character number selects the member.
		request.WriteInt( this.target_character_no );
	}
}

#endregion パーティー関連

#region 公式ＰｖＰ リクエストPacket

/// <summary>
/// Empty body; the packet type alone asks for the list.
/// </summary>
public class DungeonClearListRequest : RequestPacket
{
	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_DUNGEON_CLEAR_LIST; }
	}
	
	public DungeonClearListRequest()
	{
	}

	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}
/// <summary>
/// Has the same packet type as OPvPGetCallForJobRequest but sends no body, so the two differ only
/// in body length.
/// </summary>
public class OfficialPvPGetCallForJobListRequest : RequestPacket
{
	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_OFFICIAL_GET_CALL_FOR_JOB_LIST; }
	}
	
	public OfficialPvPGetCallForJobListRequest()
	{
	}

	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}
//申請リスト取得リクエスト
public class OPvPGetAppListRequest : RequestPacket
{
	public int tournamentNo;
	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_OFFICIAL_PVP_GET_APP_LIST; }
	}
	
	public OPvPGetAppListRequest(int tounNo)
	{
		tournamentNo = tounNo;
	}

	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt(tournamentNo);
	}
}
//申請結果送信リクエスト
public class OPvPAnsAppResultSendRequest : RequestPacket
{
	public int ans;
	public int to_char_no;
	public int tournamentNo;
	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_OFFICIAL_PVP_ANS_APP_RES; }
	}
	
	public OPvPAnsAppResultSendRequest(int charNoW, int ansW, int tounNo)
	{
		to_char_no = charNoW;
		ans        = ansW;
		tournamentNo = tounNo;
	}

	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// Order is target character, answer value, tournament number, all 32-bit.
		request.WriteInt(to_char_no);
		request.WriteInt(ans);
		request.WriteInt(tournamentNo);
	}
}
//申請受付連絡リクエスト
public class OfficialPvPRecAppAnsRequest : RequestPacket
{
	public int tournamentNo;
	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_OFFICIAL_PVP_REC_APP_ANS; }
	}
	
	public OfficialPvPRecAppAnsRequest(int tounNo)
	{
		tournamentNo = tounNo;
	}

	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt(tournamentNo);
	}
}
//チームメンバー追加通知
public class OPvPTeamMemberRequest:RequestPacket
{
	public int tournamentNo;
	public int teamNo;
	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_OFFICIAL_PVP_TEAM_MEMBER; }
	}
	/// <summary>
	/// Without a team number, teamNo is set to -1 and sent as that 32-bit value.
	/// </summary>
	public OPvPTeamMemberRequest(int tounNo)
	{
		tournamentNo = tounNo;
		teamNo = -1;
	}
	public OPvPTeamMemberRequest(int tounNo,int teamNoW)
	{
		tournamentNo = tounNo;
		teamNo       = teamNoW;
	}

	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// Tournament number first, then team number, which is -1 from the one-argument
		// constructor.
		request.WriteInt(tournamentNo);
		request.WriteInt(teamNo);
	}
}
//脱退リクエスト(in 公式PvP)
public class OPvPSecessionRequest : RequestPacket
{
	public string teamName;
	public int tournamentNo;
	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_OFFICIAL_PVP_SECESSION; }
	}
	
	public OPvPSecessionRequest(string teamNameW,int tounNo)
	{
		teamName     = teamNameW;
		tournamentNo = tounNo;
	}

	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// Team name as a string with the false flag, then the tournament number.
		request.WriteStdString(teamName,false);
		request.WriteInt(tournamentNo);
	}
}
//強制脱退リクエスト
public class OPvPForcedSecessionRequest : RequestPacket
{
	public string teamName;
	public int  char_no;
	public string charName;
	public int tournamentNo;
	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_OFFICIAL_PVP_FORCED_SECESSION; }
	}
	
	public OPvPForcedSecessionRequest(string teamNameW,int char_noW,string charNameW,int tounNo)
	{
		teamName     = teamNameW;
		char_no      = char_noW;
		charName     = charNameW;
		tournamentNo = tounNo;
	}

	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// Team name, character number, character name, tournament number in that order; both names
		// use the false flag.
		request.WriteStdString(teamName,false);
		request.WriteInt(char_no);
		request.WriteStdString(charName,false);
		request.WriteInt(tournamentNo);
	}
}
//チーム情報取得リクエスト
public class OPvPGetTeamInfoRequest : RequestPacket
{
	public int tournamentNo;
	public int teamNo;
	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_OFFICIAL_PVP_GET_TEAM_INFO; }
	}
	
	public OPvPGetTeamInfoRequest(int tounNo,int team_no)
	{
		tournamentNo = tounNo;
		teamNo       = team_no;
	}
	

	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// Tournament number then team number, both 32-bit.
		request.WriteInt(tournamentNo);
		request.WriteInt(teamNo);
	}
}
//チーム募集リスト取得リクエスト
public class OPvPGetCallForJobRequest : RequestPacket
{
	public int tournamentNo;
	//パケットタイプ
	public PacketType packetType
	{
		// Shares its packet type with OfficialPvPGetCallForJobListRequest, which writes nothing;
		// this one adds the tournament number.
		get{ return PacketType.PACKET_TYPE_OFFICIAL_GET_CALL_FOR_JOB_LIST; }
	}
	
	public OPvPGetCallForJobRequest(int tounNo)
	{
		tournamentNo = tounNo;
	}

	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt(tournamentNo);
	}
}
//チーム申請リクエスト
public class OPvPAppRequest : RequestPacket
{
	public int team_no;
	public int tournamentNo;
	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_OFFICIAL_PVP_APPLICATION;  }
	}
	
	public OPvPAppRequest(int team_noW,int tounNo)
	{
		team_no = team_noW;
		tournamentNo = tounNo;
	}

	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// Team number first, then tournament number; swapping them would still produce a
		// valid-looking body with the wrong meaning.
		request.WriteInt(team_no);
		request.WriteInt(tournamentNo);
	}
}
//対戦表取得リクエスト
public class OPvPGetAffTableRequest : RequestPacket
{
	public int tournamentNo;
	//パケットタイプ
	public PacketType packetType
	{
		get{ return PacketType.PACKET_TYPE_OFFICIAL_PVP_GET_AFF_TABLE;  }
	}
	
	public OPvPGetAffTableRequest(int tounNo)
	{
		tournamentNo = tounNo;
	}

	//リクエストボディの書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The body is the 32-bit tournament number alone.
		request.WriteInt(tournamentNo);
	}
}
#endregion

#endregion ClientRequestPacket
