/// <summary>
/// アイテム情報
/// </summary>
public class ItemInfo
{
	/// <summary>
	/// スロットの状態を表す列挙型
	/// </summary>
	public enum SlotStateType
	{
		/// <summary>無し</summary>
		NoneSlot,
		/// <summary>装着</summary>
		AttachedSlot,
		/// <summary>追加可能</summary>
		SpaceSlot,
		/// <summary>ロック中</summary>
		LockedSlot,
	}

	/// <summary>アイテムのユニークID</summary>
	public long		m_itemUniqueID;
	/// <summary>アイテム番号</summary>
	public int		m_itemNo;
	/// <summary>所持数</summary>
	public int		m_itemNum;
	/// <summary>アイテム名</summary>
	public string	m_itemName;
	/// <summary>画像ファイル名(実際に使う時はItemElementからとる)</summary>
	public string	m_itemTexture;
	/// <summary>アイテムの種別(ItemInfo.itemKindはゲーム内の使い方でDLログとは使い方が違うので気を付ける)</summary>
	public byte		m_itemKind;
	/// <summary>ロック中のアイテム</summary>
	public bool		m_isLock = true;
	/// <summary>出現キャラNo</summary>
	public int		m_released_character_no;
	//======強化ステータス減算値追加とタイプ追加========
	public int		m_uneven_reduce;
	public ElementType	m_elementType;
	/// <summary>
	/// Weapon details; when set, SlotCap and SlotItemNo read from this packet in preference to
	/// clothResPacket.
	/// </summary>
	public ItemInfoWeaponResponsePacket weoinResPacket;
	public ItemInfoClothingResponsePacket clothResPacket;
	private int _tradeState;
	//コンストラクタ
	public ItemInfo( long in_itemUniqueID, int in_itemNo, int in_itemNum )
	{
		m_itemUniqueID = in_itemUniqueID;
		m_itemNo = in_itemNo;
		m_itemNum = in_itemNum;
	}

	/// <summary>
	/// Unlike the three-argument constructor, which leaves m_isLock at its default of true, this
	/// one sets the lock state from the caller.
	/// </summary>
	public ItemInfo(long in_itemUniqueID, int in_itemNo, int in_itemNum, bool in_isLock ){
		m_itemUniqueID = in_itemUniqueID;
		m_itemNo = in_itemNo;
		m_itemNum = in_itemNum;
		m_isLock = in_isLock;
	}

	/// <summary>
	/// Plain pass-through to _tradeState with no validation, so any int is accepted.
	/// </summary>
	public int tradeState {
		get {
			return _tradeState;
		}
		set {
			_tradeState = value;
		}
	}

	/// <summary>容量数</summary>
	public int SlotCap {
		get {
			// The weapon packet wins if both packets are set; with neither, capacity is 0.
			if (weoinResPacket != null) {
				return weoinResPacket.slot_cap;
			} else if (clothResPacket != null) {
				return clothResPacket.slot_cap;
			} else {
				return 0;
			}
		}
	}
	/// <summary>装着ID</summary>
	public int[] SlotItemNo {
		get {
			if (weoinResPacket != null) {
				return weoinResPacket.slot_item_no;
			} else if (clothResPacket != null) {
				return clothResPacket.slot_item_no;
			} else {
				// Callers get null, not an empty array, when no packet is attached, so they must
				// check before indexing.
				return null;
			}
		}
	}

	/// <summary>
	/// アイテムエレメント情報からアイテム情報にセットする
	/// </summary>
	public void SetInfo( ItemElement ele )
	{
		m_itemName = ele.jpName;
		m_itemTexture = ele.iconPath;
		m_itemKind = (byte)ele.itemKind;
	}

	/// <summary>
	/// スロットのステートを返す
	/// </summary>
	public static SlotStateType GetSlotStateType( int slotNo, int slotCapacityNum, int slotUnLockNum, int slotAttachedItemNum )
	{
		// Order matters: beyond capacity wins over everything, and attached is tested before the
		// lock. Example with capacity 5, unlock 3 and attached 2: slots 0–1 are Attached, 2 is
		// Space, 3–4 are Locked, and 5 and above are None.
		if ( slotNo >= slotCapacityNum )
		{
			return SlotStateType.NoneSlot;
		}
		if ( slotNo < slotAttachedItemNum )
		{
			return SlotStateType.AttachedSlot;
		}
		if ( slotNo >= slotUnLockNum )
		{
			return SlotStateType.LockedSlot;
		}
		return SlotStateType.SpaceSlot;
	}
}
