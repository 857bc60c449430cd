/*
 * Builds the request packets a game client sends. Constructors that take arguments store them,
 * packetType returns a fixed PacketType for each class, and WriteRequestBody writes the stored
 * fields into a caller-supplied BinaryOutputStream. The wire layout is set by the order of the
 * Write calls, not by the order the fields are declared in. Classes with no fields write an empty
 * body, so the packet type alone identifies the request. Lists are written as a count followed by
 * their entries, and optional values are turned into sentinel numbers before they are written.
 */
using System.Text;

/// <summary>
/// リーフコードで欲しい情報を取得＆登録する
/// </summary>
public class CollectBookDisplayListShortRequest : RequestPacket
{
	/// <summary>
	/// Character whose collection book is listed. It is the first int in the body.
	/// </summary>
	private int target_character_id;
	private int list_start;
	/// <summary>
	/// Page size. It is stored and written as a byte, so it can only be 0 to 255. list_start is the
	/// offset where the page begins.
	/// </summary>
	private byte limit;

	public CollectBookDisplayListShortRequest( int target_character_id, int list_start, byte limit )
	{
		this.target_character_id = target_character_id;
		this.list_start = list_start;
		this.limit = limit;
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_COLLECTBOOK_LIST_SHORT; } }

	/// <summary>
	/// リクエストパケットボディを作成する
	/// </summary>
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The body is the target id, then the start offset, then the one-byte limit. The receiver
		// parses them in this order, so reordering these calls changes the protocol.
		request.WriteInt( this.target_character_id );
		request.WriteInt( this.list_start );
		request.WriteByte( this.limit );
	}

}//CollectBookDisplayListShortRequest

/// <summary>
/// コレクションブック　公開設定
/// </summary>
public class CollectBookPermissionSetRequest : RequestPacket
{
	/// <summary>
	/// Uses the enum nested in the permission-get response type, so setting and reading the
	/// permission share one set of values.
	/// </summary>
	private CollectBookPermissionGetResponse.AccessPermission permission;

	public CollectBookPermissionSetRequest( CollectBookPermissionGetResponse.AccessPermission permission )
	{
		this.permission = permission;
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_COLLECTBOOK_PERMISSION_SET; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The enum is cast to its integer value and written with WriteByte, so each permission
		// value has to fit in the one byte written.
		request.WriteByte( (int)this.permission );
	}

}//CollectBookPermissionSetRequest


/// <summary>
/// コレクションブック　参照制限取得
/// </summary>
public class CollectBookPermissionGetRequest : RequestPacket
{
	/// <summary>
	/// Character whose access setting is asked for. It is the whole body.
	/// </summary>
	private int target_character_id;

	public CollectBookPermissionGetRequest( int targer_character_id )
	{
		this.target_character_id = targer_character_id;
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_COLLECTBOOK_PERMISSION_GET; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( this.target_character_id );
	}

}//CollectBookPermissionGetRequest


/// <summary>
/// 公開したいコレクションアイテムを設定
/// </summary>
public class CollectBookRegisterPaperRequest : RequestPacket
{
	private long paper_uid;
	private int target_item_id;

	/// <summary>
	/// Both values are kept as given. The body sends the paper uid before the item id.
	/// </summary>
	public CollectBookRegisterPaperRequest( long paper_uid, int target_item_id )
	{
		this.paper_uid = paper_uid;
		this.target_item_id = target_item_id;
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_COLLECTBOOK_REGISTER_PAPER; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The paper uid goes as a long-long and the item id as an int. Both sides must keep this
		// order.
		request.WriteLongLong( this.paper_uid );
		request.WriteInt( this.target_item_id );
	}

}//CollectBookRegisterPaperRequest


/// <summary>
/// コレクションのユニークIDから紙の公開登録IDを取得
/// </summary>
public class CollectBookGetPaperResisteredIdRequest : RequestPacket
{
	private long registered_paper_uid; //コレクションアイテムのユニークID

	public CollectBookGetPaperResisteredIdRequest( long registered_paper_uid )
	{
		this.registered_paper_uid = registered_paper_uid;
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_COLLECTBOOK_GET_PAPER_REG_ID; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The uid is the only field, so the body is one long-long.
		request.WriteLongLong( this.registered_paper_uid );
	}

}//CollectBookGetPaperResisteredIdRequest


/// <summary>
/// チャレンジアイテム取得（失敗率，必要なアイテムの情報を取得する）
/// </summary>
public class ChallengeItemListRequest : RequestPacket
{

	private int floor_id; //ダンジョンのフロアIDに合わせて失敗率＋必要なアイテムの情報を送ってもらう

	public ChallengeItemListRequest( int floor_id )
	{
		this.floor_id = floor_id;
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_CHALLENGEITEM_LIST_v2; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The floor id is the only field in the body.
		request.WriteInt( this.floor_id );
	}

}//ChallengeItemListRequest

/// <summary>
/// チャレンジアイテムを利用（失敗率系の必要アイテムを支払う
/// </summary>
public class ChallengeItemPayRequest : RequestPacket
{

	private int floor_id; //ダンジョンのフロアID

	public ChallengeItemPayRequest( int floor_id )
	{
		this.floor_id = floor_id;
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_CHALLENGEITEM_PAY; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The body is just the floor id, the same single int the list request sends.
		request.WriteInt( this.floor_id );
	}

}//ChallengeItemPayRequest

/// <summary>
/// 成功率アップ系チャレンジアイテムを所持しているかを調べる
/// </summary>
public class ChallengeItemExpertRequest : RequestPacket
{

	/// <summary>
	/// Unique id of the item being checked. It travels as the only field.
	/// </summary>
	private long cost_item_uid;

	public ChallengeItemExpertRequest( long cost_item_uid )
	{
		this.cost_item_uid = cost_item_uid;
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_CHALLENGEITEM_EXPERT; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteLongLong( this.cost_item_uid );
	}

}//ChallengeItemExpertRequest

/// <summary>
/// チャレンジアドバンテージアイテムをアイテムボックスorガレージに移動させる
/// </summary>
public class ChallengeItemGainRequest : RequestPacket
{
	private int floor_id;
	private bool to_garage;
	/// <summary>
	/// Only item_no, uneven_reduce and slot_amount are taken from this catalog entry. It must be
	/// non-null when WriteRequestBody runs, or reading its members throws.
	/// </summary>
	private CatalogItemInfo request_item;
	/// <summary>
	/// A short, so the amount sent is limited to the short range.
	/// </summary>
	private short amount;

	public ChallengeItemGainRequest( int floor_id, bool to_garage, CatalogItemInfo request_item, short amount )
	{
		this.floor_id = floor_id;
		this.to_garage = to_garage;
		this.request_item = request_item;
		this.amount = amount;
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_CHALLENGEITEM_GAIN; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The wire order differs from the field order. Floor id, garage flag and amount come
		// before the three catalog values, and the receiver parses in this order.
		request.WriteInt( this.floor_id );
		request.WriteBool( this.to_garage );
		request.WriteShort( this.amount );
		// Catalog number as an int, then the two one-byte catalog attributes. This follows the
		// amount.
		request.WriteInt( this.request_item.item_no );
		request.WriteByte( this.request_item.uneven_reduce );
		request.WriteByte( this.request_item.slot_amount );
	}

}//ChallengeItemGainRequest

/// <summary>
/// バスターちゃれんじ
/// </summary>
public class ChallengeDungeonClearListRequest : RequestPacket
{
	/// <summary>
	/// Takes no arguments, and the body it writes is empty.
	/// </summary>
	public ChallengeDungeonClearListRequest()
	{
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_CHALLENG_CLEARINFO; } }

	/// <summary>
	/// Nothing is written. The request is identified entirely by its packet type.
	/// </summary>
	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}

/// <summary>
/// Facebook報酬アイテム受け取りリクエスト
/// </summary>
public class FacebookGainRequest : RequestPacket
{

	public FacebookGainRequest()
	{
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_FACEBOOK_GAIN; } }

	/// <summary>
	/// Empty body. The reward claim is identified only by its packet type.
	/// </summary>
	public void WriteRequestBody( BinaryOutputStream request )
	{
	}

}//FacebookGainRequest


/// <summary>
/// Google Play レビュー報酬アイテム受け取りリクエスト
/// </summary>
public class GoogleReviewGainRequest : RequestPacket
{

	public GoogleReviewGainRequest()
	{
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_GOOGLEREVIEW_GAIN; } }

	/// <summary>
	/// Empty body, like the other reward claims.
	/// </summary>
	public void WriteRequestBody( BinaryOutputStream request )
	{
	}

}//GoogleReviewGainRequest

/// <summary>
/// IOS レビュー報酬アイテム受け取りリクエスト
/// </summary>
public class IosReviewGainRequest : RequestPacket
{

	public IosReviewGainRequest()
	{
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_IOSREVIEW_GAIN; } }

	/// <summary>
	/// Empty body, like the other reward claims.
	/// </summary>
	public void WriteRequestBody( BinaryOutputStream request )
	{
	}

}//IosReviewGainRequest

/// <summary>
/// Facebook報酬アイテム受け取り済みか確認リクエスト
/// </summary>
public class FacebookGainCheckRequest : RequestPacket
{
	public FacebookGainCheckRequest()
	{
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_FACEBOOK_GAIN_CHECK; } }

	/// <summary>
	/// Empty body. The check and the claim differ only in their packet type.
	/// </summary>
	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}//FacebookGainCheckRequest



/// <summary>
/// Carries no fields, and its WriteRequestBody writes nothing.
/// </summary>
public class AreaPartyGetMyAcceptPartyRequest : RequestPacket
{
    /// <summary>
    /// エリア内パーティー情報（自分が参加している募集のみ）のリクエスト
    /// </summary>
    public AreaPartyGetMyAcceptPartyRequest()
    {
    }
    public PacketType packetType { get { return PacketType.PACKET_TYPE_AREA_PARTY_GET_MY_ACCEPT_PARTY; } }

    public void WriteRequestBody(BinaryOutputStream request)
    {
    }
}//AreaPartyGetMyAcceptPartyRequest



/// <summary>
/// ギルドマスター譲渡の打診
/// </summary>
public class GuildChangeMasterAskRequest : RequestPacket
{

	/// <summary>
	/// Character number of the member offered the master role. It is sent as one int.
	/// </summary>
	private int char_no;

	public GuildChangeMasterAskRequest( int char_no )
    {
		this.char_no = char_no;
    }

	public PacketType packetType { get { return PacketType.PACKET_TYPE_GUILD_CHENGE_MASTER_ASK; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The body is this single int.
		request.WriteInt( char_no );
	}
}//GuildChangeMasterAskRequest

/// <summary>
/// ギルドマスター譲渡の了承
/// </summary>
public class GuildChangeMasterAnsRequest : RequestPacket
{

	/// <summary>
	/// The answer is sent as a raw int. This class puts no limit on its value, so the valid codes
	/// are whatever the receiver accepts.
	/// </summary>
	private int ans;

	public GuildChangeMasterAnsRequest( int ans )
    {
		this.ans = ans;
    }

	public PacketType packetType { get { return PacketType.PACKET_TYPE_GUILD_CHENGE_MASTER_ANS; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( ans );
	}
}//GuildChangeMasterAnsRequest

/// <summary>
/// ギルドサブリーダー設定
/// </summary>
public class GuildSetSubLeaderRequest : RequestPacket
{
	private int char_no;
	/// <summary>
	/// The flag is kept as an int, not a bool, and is written as a full int after the character
	/// number.
	/// </summary>
	private int flg;

	public GuildSetSubLeaderRequest(int char_no,int flg)
    {
		this.char_no = char_no;
		this.flg = flg;
	}

	public PacketType packetType{ get { return PacketType.PACKET_TYPE_GUILD_SET_SUB_LEADER; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// Character number first, then the flag.
		request.WriteInt( char_no );
		request.WriteInt( flg );
	}
}//GuildSetSubLeaderRequest





/// <summary>
/// 軍団情報取得リクエストパケット
/// </summary>
public class WvWGetforceInfoRequest : RequestPacket
{

	private int force_no;//自軍の情報が欲しい場合は-1

    /// <summary>
    /// Uses the -1 sentinel, so no force number goes into the body.
    /// </summary>
    public WvWGetforceInfoRequest()
    {
		this.force_no = -1;
    }

	public WvWGetforceInfoRequest(int force_no)
	{
		this.force_no = force_no;
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_WVW_GET_FORCE_INFO; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// With the -1 sentinel nothing is written and the body is empty. Any other value is sent
		// as one int. For example, new WvWGetforceInfoRequest(3) sends 3, while new
		// WvWGetforceInfoRequest(-1) produces the same empty body as the parameterless
		// constructor.
		if (this.force_no != -1)
		{
			request.WriteInt(this.force_no);
		}
	}
};//WvWGetforceInfoRequest

/// <summary>
/// エリア情報取得リクエストパケット
/// </summary>
public class WvWGetAreaInfoRequest : RequestPacket
{

    /// <summary>
    /// 現在いる戦域の情報を取得する
    /// </summary>
    public WvWGetAreaInfoRequest()
    {
	}

	/// <summary>
	/// Argument-free, so the body is empty.
	/// </summary>
	public PacketType packetType{ get { return PacketType.PACKET_TYPE_WVW_GET_AREA_INFO; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
};//WvWGetAreaInfoRequest


/// <summary>
/// フィールド情報リクエストパケット
/// </summary>
public class WvWGetFieldInfoRequest : RequestPacket
{

	public WvWGetFieldInfoRequest()
	{
	}

	/// <summary>
	/// Argument-free, so the body is empty.
	/// </summary>
	public PacketType packetType{ get { return PacketType.PACKET_TYPE_WVW_GET_FIELD_INFO; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
};//WvWGetFieldInfoRequest


/// <summary>
/// 回復リクエスト
/// </summary>
public class WvWObjectHealRequest : RequestPacket
{

	/// <summary>
	/// Id of the controlled object to heal. It comes first on the wire.
	/// </summary>
	private int wvw_ctrl_object_id;
	/// <summary>
	/// An int, not a flag, so any crystal amount the caller passes is sent unchanged after the
	/// object id.
	/// </summary>
	private int use_crystal;

	public WvWObjectHealRequest( int wvw_ctrl_object_id, int use_crystal )
	{
		this.wvw_ctrl_object_id = wvw_ctrl_object_id;
		this.use_crystal = use_crystal;
	}

	public PacketType packetType{ get { return PacketType.PACKET_TYPE_WVW_OBJECT_HEAL; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( this.wvw_ctrl_object_id );
		request.WriteInt( this.use_crystal );
	}

}//WvWObjectHealRequest

/// <summary>
/// 強化リクエストパケット
/// </summary>
public class WvWObjectAddStatusRequest : RequestPacket
{

	/// <summary>
	/// Id of the controlled object being reinforced.
	/// </summary>
	private int wvw_ctrl_object_id;
	/// <summary>
	/// Amount of max-HP increase requested, sent as an int.
	/// </summary>
	private int add_mhp;
	/// <summary>
	/// Written last as a bool after the two ints.
	/// </summary>
	private bool add_def_mdef;

	public WvWObjectAddStatusRequest( int wvw_ctrl_object_id, int add_mhp, bool add_def_mdef )
    {
		this.wvw_ctrl_object_id = wvw_ctrl_object_id;
		this.add_mhp = add_mhp;
		this.add_def_mdef = add_def_mdef;
    }

	public PacketType packetType{ get { return PacketType.PACKET_TYPE_WVW_OBJECT_ADD_STATUS; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// Object id, HP amount, then the defense flag. The bool is the final field.
		request.WriteInt( this.wvw_ctrl_object_id );
		request.WriteInt( this.add_mhp );
		request.WriteBool( this.add_def_mdef );
	}

}//WvWObjectAddStatusRequest

/// <summary>
/// 攻防戦拠点通過パケット
/// </summary>
public class WvWPassFieldRequest : RequestPacket
{
	public WvWPassFieldRequest()
    {
	}

	/// <summary>
	/// No fields, so the body is empty.
	/// </summary>
	public PacketType packetType{ get { return PacketType.PACKET_TYPE_WVW_PASS_FIELD; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
};//WvWPassFieldRequest

/// <summary>
/// 攻防戦拠点間移動リクエストパケット
/// </summary>
public class WvWTransportFieldRequest : RequestPacket
{

	/// <summary>
	/// Field number to move to. It is the whole body.
	/// </summary>
	private int transport_field_no;

    public WvWTransportFieldRequest(int transport_field_no)
    {
		this.transport_field_no = transport_field_no;
    }

	public PacketType packetType { get { return PacketType.PACKET_TYPE_WVW_TRANSPORT_FIELD; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// Single int body.
		request.WriteInt( this.transport_field_no );
	}
}//WvWTransportFieldRequest

/// <summary>
/// チャージリクエスト
/// </summary>
public class WvWChargeRequest : RequestPacket
{

	/// <summary>
	/// Id of the controlled object to charge. It is the only field sent.
	/// </summary>
	private int wvw_ctrl_object_id;

	public WvWChargeRequest( int wvw_ctrl_object_id )
	{
		this.wvw_ctrl_object_id = wvw_ctrl_object_id;
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_WVW_CHARGE; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( this.wvw_ctrl_object_id );
	}

}

/// <summary>
/// ギガンティスリクエスト
/// </summary>
public class WvWSpecialSummonRequest : RequestPacket
{

	/// <summary>
	/// Object id, crystal amount and summon level are written as three ints in declaration order.
	/// </summary>
	private int wvw_ctrl_object_id;
	private int add_crystal;
	private int summon_lv;

	public WvWSpecialSummonRequest( int wvw_ctrl_object_id, int add_crystal, int summon_lv )
	{
		this.wvw_ctrl_object_id = wvw_ctrl_object_id;
		this.add_crystal = add_crystal;
		this.summon_lv = summon_lv;
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_WVW_SPECIAL_SUMMON; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The order of object id, crystal, then level must match the receiver's parse order.
		request.WriteInt( this.wvw_ctrl_object_id );
		request.WriteInt( this.add_crystal );
		request.WriteInt( this.summon_lv );
	}

}//WvWSpecialSummonRequest

/// <summary>
/// 攻防戦拠点核メニュー情報取得リクエストパケット
/// </summary>
public class WvWObjectMenuInfoGetRequest : RequestPacket
{

	public WvWObjectMenuInfoGetRequest()
	{
	}

	/// <summary>
	/// Empty body. The menu info is requested by packet type alone.
	/// </summary>
	public PacketType packetType { get { return PacketType.PACKET_TYPE_WVW_OBJECT_MENU_INFO_GET; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}//WvWObjectMenuInfoGetRequest

/// <summary>
/// 拠点から脱出するリクエストパケット
/// </summary>
public class WvWReturnLobbyRequest : RequestPacket
{

    public WvWReturnLobbyRequest()
    {
    }

	/// <summary>
	/// Empty body.
	/// </summary>
	public PacketType packetType { get { return PacketType.PACKET_TYPE_WVW_RETURN_LOBBY; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}//WvWReturnLobbyRequest




/// <summary>
/// 強化リクエストパケット
/// </summary>
public class WvWObjectAddStatus2Request : RequestPacket
{

	/// <summary>
	/// Unlike the first add-status request, this one sends a crystal amount and a level step
	/// instead of a max-HP amount. The defense flag is still written last.
	/// </summary>
	private int wvw_ctrl_object_id;
	private int add_crystal;
	private int add_lv;
	private bool add_def_mdef;

	public WvWObjectAddStatus2Request(int wvw_ctrl_object_id, int add_crystal, int add_lv, bool add_def_mdef)
    {
		this.wvw_ctrl_object_id = wvw_ctrl_object_id;
		this.add_crystal = add_crystal;
		this.add_lv = add_lv;
		this.add_def_mdef = add_def_mdef;
    }

	public PacketType packetType { get { return PacketType.PACKET_TYPE_WVW_OBJECT_ADD_STATUS2; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// Three ints followed by one bool.
		request.WriteInt( this.wvw_ctrl_object_id );
		request.WriteInt( this.add_crystal );
		request.WriteInt( this.add_lv );
		request.WriteBool( this.add_def_mdef );
	}
}//WvWObjectAddStatus2Request


/// <summary>
/// アチーブメントの一括受取
/// </summary>
public class AchieveGainAllRequest : RequestPacket
{
	/// <summary>
	/// Chosen destination for all gained rewards, sent as a single bool.
	/// </summary>
	private bool to_garage;

    public AchieveGainAllRequest(bool to_garage)
    {
		this.to_garage = to_garage;
    }

	public PacketType packetType{ get { return PacketType.PACKET_TYPE_ACHIEVE_GAIN_ALL; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteBool(this.to_garage);
	}

}//AchieveGainAllRequest

/// <summary>
/// ペット売却
/// </summary>
public class PetSellRequest : RequestPacket
{

	/// <summary>
	/// Every uid in the array is sent. The array must be non-null. Its length is cast to byte, so
	/// it is expected to hold at most 255 uids.
	/// </summary>
	private long[] pet_uidS;

	public PetSellRequest( long[] pet_uidS )
	{
		this.pet_uidS = pet_uidS;
	}

	public PacketType packetType{ get { return PacketType.PACKET_TYPE_PET_SELL; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The count byte comes first, then one long-long per pet. For example, two uids produce
		// the count 2 followed by the two uids.
		request.WriteByte( (byte)this.pet_uidS.Length );
		for( int i = 0; i < this.pet_uidS.Length; i++ )
		{
			request.WriteLongLong( this.pet_uidS[i] );
		}//for
	}//WriteRequestBody

}//PetSellRequest

/// <summary>
/// ペットの状態を変更
/// </summary>
public class PetChangeStateRequest : RequestPacket
{
	private long pet_uid;
	/// <summary>
	/// Both optional settings may be null. WriteRequestBody writes -1 in place of a null instead of
	/// a real value.
	/// </summary>
	private bool? lock_flg;
	private int? taking_mode;

	public PetChangeStateRequest( long pet_uid, bool? lock_flg, int? taking_mode )
    {
		this.pet_uid = pet_uid;
		this.lock_flg = lock_flg;
		this.taking_mode = taking_mode;
    }

	public PacketType packetType{ get { return PacketType.PACKET_TYPE_PET_CHANGE_STATE; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteLongLong( this.pet_uid );
		// lock_flg maps null to -1, true to 1 and false to 0. taking_mode maps null to -1 and is
		// otherwise cast to byte. For example, (uid, null, 2) writes the uid, then -1, then 2.
		request.WriteByte( this.lock_flg == null ? -1 : (this.lock_flg.Value ? 1 : 0) );
		request.WriteByte( this.taking_mode == null ? -1 : (byte)this.taking_mode.Value );
	}

}//PetChangeStateRequest

/// <summary>
/// ペットリスト
/// </summary>
public class PetListingRequest : RequestPacket
{

	public PetListingRequest()
	{
	}

	/// <summary>
	/// Empty body. The listing is requested by packet type alone.
	/// </summary>
	public PacketType packetType { get { return PacketType.PACKET_TYPE_PET_LISTING; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}//PetListingRequest

/// <summary>
/// ペットの引き出し・収納を一括で行う
/// </summary>
public class PetDrawAllFromShopRequest : RequestPacket
{
	public PetDrawAllFromShopRequest()
	{
	}

	/// <summary>
	/// Empty body.
	/// </summary>
	public PacketType packetType { get { return PacketType.PACKET_TYPE_PET_DRAW_FROM_SHOP; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}//PetDrawAllFromShopRequest

/// <summary>
/// ペット効果リスト
/// </summary>
public class PetGetStatusEffectRequest : RequestPacket
{

	private long pet_uid;
	private int pet_no;
	private int pet_lv;

	/// <summary>
	/// Uid, species number and level are stored and written as given.
	/// </summary>
	public PetGetStatusEffectRequest( long pet_uid, int pet_no, int pet_lv )
	{
		this.pet_uid = pet_uid;
		this.pet_no = pet_no;
		this.pet_lv = pet_lv;
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_PET_GET_EFFECT; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteLongLong( this.pet_uid );
		request.WriteInt( this.pet_no );
		// pet_lv is passed to WriteShort, so the level takes a short-sized slot after the int pet
		// number.
		request.WriteShort( this.pet_lv );
	}

}//PetGetStatusEffectRequest

/// <summary>
/// ペットにアイテムをエサとしてあげる
/// </summary>
public class PetFeedRequest : RequestPacket
{
	private long pet_uid;
	/// <summary>
	/// Items used as feed. The array must be non-null, and each entry contributes its uid and
	/// amount.
	/// </summary>
	private MinimumItemInfo[] cost_itemS;

	public PetFeedRequest( long pet_uid, MinimumItemInfo[] cost_itemS )
	{
		this.pet_uid = pet_uid;
		this.cost_itemS = cost_itemS;
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_PET_FEED_ITEM_UNIQUE; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteLongLong( this.pet_uid );
		// Unlike the pet-sell count, this count goes through WriteShort. Each entry then writes
		// its uid followed by its amount. For example, one item with amount 5 writes count 1, its
		// uid, then 5.
		request.WriteShort( this.cost_itemS.Length );
		foreach( MinimumItemInfo cost_item in this.cost_itemS )
		{
			request.WriteLongLong( cost_item.item_uid );
			request.WriteShort( cost_item.item_amount );
		}
	}

}//PetFeedRequest

/// <summary>
/// ペットに合体してあげる
/// </summary>
public class PetMixRequest : RequestPacket
{
	private long pet_uid;
	private long[] cost_pet_uidS;
	/// <summary>
	/// Sent last as a bool after the list of consumed pets.
	/// </summary>
	private bool calc_only;

	public PetMixRequest( long pet_uid, long[] cost_pet_uidS, bool calc_only )
    {
		this.pet_uid = pet_uid;
		this.cost_pet_uidS = cost_pet_uidS;
		this.calc_only = calc_only;
    }

	public PacketType packetType { get { return PacketType.PACKET_TYPE_PET_MIX; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteLongLong( this.pet_uid );
		// The order is target uid, count, each consumed pet uid, then calc_only. The flag follows
		// the variable-length list, so the receiver has to read the whole list before reaching it.
		request.WriteByte( this.cost_pet_uidS.Length );
		foreach (long cost_pet in this.cost_pet_uidS)
		{
			request.WriteLongLong(cost_pet);
		}
		request.WriteBool( this.calc_only );
	}

}//PetMixRequest

/// <summary>
/// ペットを進化させる
/// </summary>
public class PetEvolveRequest : RequestPacket
{

	private long pet_uid;

	public PetEvolveRequest( long pet_uid )
	{
		this.pet_uid = pet_uid;
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_PET_EVOLVE; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The pet uid is the whole body.
		request.WriteLongLong( this.pet_uid );
	}

}//PetEvolveRequest

/// <summary>
/// ペット進化図鑑設定リスト
/// </summary>
public class PetCollectionListingRequest : RequestPacket
{
	public PetCollectionListingRequest()
	{
	}

	/// <summary>
	/// Empty body.
	/// </summary>
	public PacketType packetType { get { return PacketType.PACKET_TYPE_PET_COLLECTION_LISTING; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}//PetCollectionListingRequest

/// <summary>
/// 地方貢納限定Rレア相当ペット受け取り
/// </summary>

public class PetDrawSpecialEventRequest : RequestPacket
{
	private int pet_no; //預かっているID

	public PetDrawSpecialEventRequest( int pet_no )
	{
		this.pet_no = pet_no;
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_PET_DRAW_SPQCIAL_EVENT; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The pet number is the only field.
		request.WriteInt( this.pet_no );
	}
}

/// <summary>
/// ワールドコピー
/// </summary>
public class WorldOverCopyRequest : RequestPacket
{
	/// <summary>
	/// Only the item_uid of each entry is written. Any amount held in the MinimumItemInfo is not
	/// sent.
	/// </summary>
	private MinimumItemInfo[] take_itemS;

	private int send_money; //コピーする時に送る金額

	/// <summary>
	/// send_money defaults to 0, so callers that leave it out still send the int field.
	/// </summary>
	public WorldOverCopyRequest( MinimumItemInfo[] take_itemS, int send_money = 0 )
	{
		this.take_itemS = take_itemS;
		this.send_money = send_money;
	}

	public PacketType packetType{ get { return PacketType.PACKET_TYPE_WORLDOVER_COPY; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// Count byte, then the uids, then the money amount last. An empty array still writes count
		// 0 followed by the money.
		request.WriteByte( this.take_itemS.Length );
		foreach( MinimumItemInfo item_info in this.take_itemS )
		{
			request.WriteLongLong( item_info.item_uid );
		}

		request.WriteInt( this.send_money );
	}

}//WorldOverCopyRequest

/// <summary>
/// ワールドオーバー情報取得
/// </summary>
public class WorldOverInfoGetRequest : RequestPacket
{
	public WorldOverInfoGetRequest()
    {
    }

	public PacketType packetType{ get { return PacketType.PACKET_TYPE_WORLDOVER_INFO_GET; } }

	/// <summary>
	/// Empty body.
	/// </summary>
	public void WriteRequestBody( BinaryOutputStream request )
	{
	}

}//WorldOverInfoGetRequest

/// <summary>
/// ワールドオーバー情報設定
/// </summary>
public class WorldOverInfoSetRequest : RequestPacket
{
	/// <summary>
	/// Both values are optional when the request is built, but the body always carries two ints.
	/// </summary>
	private int? team_no;
	private int? field_no;

	public WorldOverInfoSetRequest( int? team_no, int? field_no )
	{
		this.team_no = team_no;
		this.field_no = field_no;
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_WORLDOVER_INFO_SET; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// A null team or field number is sent as 0, so the receiver cannot tell null from an
		// explicit 0. For example, (null, 7) writes 0 then 7.
		request.WriteInt( this.team_no ?? 0 );
		request.WriteInt( this.field_no ?? 0 );
	}

}//WorldOverInfoSetRequest

/// <summary>
/// ワールドオーバーコピー２
/// </summary>
public class WorldOverCopy2Request : RequestPacket
{
	public WorldOverCopy2Request()
	{
	}

	public PacketType packetType{ get { return PacketType.PACKET_TYPE_WORLDOVER_COPY2; } }

	/// <summary>
	/// Empty body.
	/// </summary>
	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}//WorldOverCopy2Request

/// <summary>
/// モブ図鑑リスト
/// </summary>
public class MobBookListGetRequest : RequestPacket
{
	private int offset;
	private bool asc;
	private int limit;

	/// <summary>
	/// The ascending argument is stored as asc and sent between the offset and the limit.
	/// </summary>
	public MobBookListGetRequest( int offset, bool ascending, int limit )
	{
		this.offset = offset;
		this.asc = ascending;
		this.limit = limit;
	}

	public PacketType packetType{ get { return PacketType.PACKET_TYPE_MOBBOOKLIST_GET; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// Offset int, sort flag as a bool, then limit int. This is the order the list is requested
		// in.
		request.WriteInt( this.offset );
		request.WriteBool( this.asc );
		request.WriteInt( this.limit );
	}

}//MobBookListGetRequest

/// <summary>
/// マッピング情報
/// </summary>
public class GetProcessMappingRequest : RequestPacket
{
	public GetProcessMappingRequest()
    {
    }

	public PacketType packetType{ get { return PacketType.PACKET_TYPE_GET_MAPPING; } }

	/// <summary>
	/// Empty body.
	/// </summary>
	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}//GetProcessMappingRequest

/// <summary>
/// アロサル強化
/// </summary>
public class BuildArosalRequest : RequestPacket
{
	private long tgt_item_uid;
	private long cost_item_uid;

	/// <summary>
	/// Three separate lists, each written as a count byte followed by uid and amount pairs. All
	/// three arrays must be non-null, since Length is read on each.
	/// </summary>
	private AmountStackInfo[] oab_itemS;
	private AmountStackInfo[] stone_itemS;
	private AmountStackInfo[] spc_itemS;

	public BuildArosalRequest( long tgt_item_uid, long cost_item_uid, AmountStackInfo[] oab_itemS, AmountStackInfo[] stone_itemS, AmountStackInfo[] spc_itemS )
	{
		this.tgt_item_uid = tgt_item_uid;
		this.cost_item_uid = cost_item_uid;
		this.oab_itemS = oab_itemS;
		this.stone_itemS = stone_itemS;
		this.spc_itemS = spc_itemS;
	}

	public PacketType packetType{ get { return PacketType.PACKET_TYPE_AROSAL; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The two single uids go first, then the lists in the fixed order oab, stone, spc. For
		// example, an empty stone list still writes a 0 count, so the spc count that follows stays
		// where the receiver expects it.
		request.WriteLongLong( this.tgt_item_uid );
		request.WriteLongLong( this.cost_item_uid );

		// Each count is written with WriteByte. Each entry writes a long-long uid then a short
		// amount.
		request.WriteByte( this.oab_itemS.Length );
		for( int i = 0; i < this.oab_itemS.Length; ++i )
		{
			request.WriteLongLong( this.oab_itemS[i].item_uid );
			request.WriteShort( this.oab_itemS[i].item_amount );
		}

		request.WriteByte( this.stone_itemS.Length );
		for( int i = 0; i < this.stone_itemS.Length; ++i )
		{
			request.WriteLongLong( this.stone_itemS[i].item_uid );
			request.WriteShort( this.stone_itemS[i].item_amount );
		}

		request.WriteByte( this.spc_itemS.Length );
		for( int i = 0; i < this.spc_itemS.Length; ++i )
		{
			request.WriteLongLong( this.spc_itemS[i].item_uid );
			request.WriteShort( this.spc_itemS[i].item_amount );
		}
	}

}//BuildArosalRequest

/// <summary>
/// アイテムのステータスアップ情報
/// </summary>
public class GetItemStatusRequest : RequestPacket
{
    /// <summary>
    /// Public and read when the body is written, so changing it after construction changes the uid
    /// that is sent.
    /// </summary>
    public long item_uid;

	public GetItemStatusRequest( long item_uid )
    {
		this.item_uid = item_uid;
    }

	public PacketType packetType{ get { return PacketType.PACKET_TYPE_ITEM_STATUSUP_INFO; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteLongLong( this.item_uid );
	}

}//GetItemStatusRequest

/// <summary>
/// アイテムのステータスアップ情報（リスト）
/// </summary>
public class GetItemStatusListRequest : RequestPacket
{
	public GetItemStatusListRequest()
    {
    }

	/// <summary>
	/// Empty body.
	/// </summary>
	public PacketType packetType{ get { return PacketType.PACKET_TYPE_ITEM_STATUSUP_INFO_LIST; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}//GetItemStatusListRequest

/// <summary>
/// ガチャラインナップ情報リクエスト
/// </summary>
public class GameGachaListRequest : RequestPacket
{
	private int gacha_no; //ガチャid

	public GameGachaListRequest( int gacha_no )
	{
		this.gacha_no = gacha_no;
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_GACHA_LIST_LINEUP; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// Gacha number as the only field.
		request.WriteInt( this.gacha_no );
	}
}

/// <summary>
/// ガチャプレイ情報リクエスト
/// </summary>
public class GameGachaDoRequest : RequestPacket
{
	private int gacha_no; //ガチャid
	/// <summary>
	/// Sent as a bool after the gacha number.
	/// </summary>
	private bool do_set;

	public GameGachaDoRequest( int gacha_no, bool do_set )
	{
		this.gacha_no = gacha_no;
		this.do_set = do_set;
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_GACHA_DO; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( this.gacha_no );
		request.WriteBool( this.do_set );
	}
}

/// <summary>
/// 天晶石情報(種別指定)
/// </summary>
public class ItemTypeEnhancesRequest : RequestPacket
{
	private long targetItemUniqueID; //対象装備のユニークID
	private int enhanceTypeID;       //強化系統

	public ItemTypeEnhancesRequest( long targetItemUniqueID, int enhanceTypeID )
	{
		this.targetItemUniqueID = targetItemUniqueID;
		this.enhanceTypeID = enhanceTypeID;
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_ITEM_TYPE_ENHANCES; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// Target uid as a long-long, then the enhance type as an int.
		request.WriteLongLong( this.targetItemUniqueID );
		request.WriteInt( this.enhanceTypeID );
	}
}
/// <summary>
/// イベントキャンペーン用キャラデータリセット
/// </summary>
public class EventCharacterResetRequest : RequestPacket
{
	public EventCharacterResetRequest()
    {
	}

	/// <summary>
	/// Empty body. The reset is requested by packet type alone.
	/// </summary>
	public PacketType packetType{ get { return PacketType.PACKET_TYPE_EVENT_CHARACTER_RESET; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}//EventCharacterResetRequest

/// <summary>
/// Xigncode3　認証クッキーの送信
/// </summary>
public class AuthenticationCookieRequest : RequestPacket
{
	/// <summary>
	/// Kept as given. Its encoded length is worked out once in the constructor.
	/// </summary>
	private string  cookie;
	/// <summary>
	/// Cached UTF-8 byte length of cookie, taken in the constructor, so it matches the cookie as it
	/// was then.
	/// </summary>
	private int		stringLength;

	public AuthenticationCookieRequest(string cookie)
    {
		this.cookie = cookie;
		//UTF-8文字列のバイト数を計算しておく
		System.Text.Encoding enc = System.Text.Encoding.GetEncoding(65001);
		// Byte count rather than character count. "abc" gives 3, and "aé" also gives 3 because é
		// takes two bytes in UTF-8. A null cookie makes GetByteCount throw ArgumentNullException.
		this.stringLength = enc.GetByteCount( this.cookie);

	}

	public PacketType packetType{ get { return PacketType.PACKET_TYPE_XIGNCODE_AUTHENTICATION_START; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The layout is the UTF-8 byte length as an int, then the string itself.
		request.WriteInt(this.stringLength);
		request.WriteStdString(this.cookie, false);
	}
}//AuthenticationCookieRequest

/// <summary>
/// Xigncode3　認証シード値のリクエスト
/// </summary>
public class AuthenticationSeedRequest : RequestPacket
{

	public AuthenticationSeedRequest()
    {
	}

	/// <summary>
	/// Empty body. Only the packet type is sent.
	/// </summary>
	public PacketType packetType{ get { return PacketType.PACKET_TYPE_XIGNCODE_AUTHENTICATION_SEED; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}//AuthenticationSeedRequest

/// <summary>
/// 救援設定リクエスト
/// </summary>
public class ReliefSetingsRequestPacket : RequestPacket
{

	/// <summary>
	/// Room uid and relief flag are written in this order, long-long then bool.
	/// </summary>
	private long room_uid;
	private bool relief;

	public ReliefSetingsRequestPacket(long room_uid, bool relief)
    {
		this.room_uid = room_uid;
		this.relief = relief;
    }

	public PacketType packetType{ get { return PacketType.PACKET_TYPE_RELIEF_SETTING; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// Room uid first, then the flag.
		request.WriteLongLong(this.room_uid);
		request.WriteBool(this.relief);

	}
}//ReliefSetingsRequestPacket

/// <summary>
/// 救援一覧リクエスト
/// </summary>
public class ReliefListRequestPacket : RequestPacket
{
    public ReliefListRequestPacket()
    {
    }

	/// <summary>
	/// Empty body.
	/// </summary>
	public PacketType packetType{ get { return PacketType.PACKET_TYPE_RELIFE_LIST; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}//ReliefListRequestPacket

/// <summary>
/// 救援マップ移動リクエスト
/// </summary>
public class ReliefMoveMapRequestPacket : RequestPacket
{
    /// <summary>
    /// Three field and port numbers plus the room uid, all stored as given.
    /// </summary>
    private int crossFieldNo;
    private int baseFieldNo;
    private int portNo;
    private long room_uid;
    public ReliefMoveMapRequestPacket( int _crossFieldNo, int _baseFieldNo, int _portNo,long _room_uid)
    {
        this.crossFieldNo  = _crossFieldNo;
        this.baseFieldNo   = _baseFieldNo;
        this.portNo        = _portNo;
        this.room_uid = _room_uid;
    }

	public PacketType packetType{ get { return PacketType.PACKET_TYPE_REFIEF_MOVE_MAP; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
        // Three ints in the order cross field, base field, port, then the room uid as a long-long
        // last.
        request.WriteInt( this.crossFieldNo );
        request.WriteInt( this.baseFieldNo );
        request.WriteInt( this.portNo );
        request.WriteLongLong( this.room_uid);
    }
}//ReliefMoveMapRequestPacket


/// <summary>
/// 更新お知らせリクエスト
/// </summary>
public class InspectionNotifyRequestPacket : RequestPacket
{
	public InspectionNotifyRequestPacket()
    {
	}

	/// <summary>
	/// Empty body.
	/// </summary>
	public PacketType packetType{ get { return PacketType.PACKET_TYPE_INSPECTION_NOTIFY; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
	}

}//InspectionNotifyRequestPacket


/// <summary>
/// Takes no arguments, and its WriteRequestBody writes nothing.
/// </summary>
public class ExtraLoginBonusRequestPacket : RequestPacket
{
	public ExtraLoginBonusRequestPacket()
    {
    }
	public PacketType packetType{ get { return PacketType.PACKET_TYPE_EXTRA_LOGIN_BONUS_GET; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}


#region フレンド関連

/// <summary>
/// フレンド情報リクエスト
/// </summary>
public class FriendInfoRequestPacket : RequestPacket
{

	private bool request_login;//純粋に今のログインしているかを問い合わせる場合のみ trueを入れる
	public FriendInfoRequestPacket(bool request_login)
	{
		this.request_login = request_login;

	}
	public PacketType packetType { get { return PacketType.PACKET_TYPE_FRIENDINFO; } }

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// The flag is the whole body.
		request.WriteBool(this.request_login);
	}
};//FriendInfoRequestPacket

/// <summary>
/// フレンドリストリクエスト
/// </summary>
public class FriendListRequestPacket : RequestPacket
{
	/// <summary>
	/// Search text. It is sent as the only field.
	/// </summary>
	private string outSearchName;
	public FriendListRequestPacket( string in_SearchName)
	{
		this.outSearchName = in_SearchName;
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_FRIENDLIST; } }

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// The string is written with WriteStdString and false as its second argument, the same
		// call shape used for the mail title and the auth cookie.
		request.WriteStdString(this.outSearchName,false);

	}
};//FriendListRequestPacket

/// <summary>
/// フレンド一斉送信メール送信
/// </summary>
public class FriendMailMultiPostRequestPacket : RequestPacket
{
	/// <summary>
	/// Recipient character numbers. The count is cast to byte, so at most 255 recipients fit.
	/// </summary>
	private int[] send_to_character;
	private string title;
	private string message;

	public FriendMailMultiPostRequestPacket(int[] send_list, string inTitle, string inMessage)
	{
		this.send_to_character = send_list;
		this.title = inTitle;
		this.message = inMessage;
	}

	public PacketType packetType { get { return PacketType.PACKET_TYPE_FRIEND_MAIL_MULTI_POST; } }

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// Count byte first, then each recipient as an int. For example, three recipients write 3
		// followed by three ints.
		request.WriteByte((byte)this.send_to_character.Length);
		for( int i=0;i< this.send_to_character.Length;i++ )
		{
			request.WriteInt(this.send_to_character[i]);
		}

		// Title and message follow the recipient list and pass different second arguments to
		// WriteStdString, false for the title and true for the message.
		request.WriteStdString(this.title, false);
		request.WriteStdString(this.message, true);
	}
};//FriendMailMultiPostRequestPacket


#endregion
