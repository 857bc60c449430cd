/// <summary>
/// Builds a weapon slot lock release request. It sends the weapon uid as a 64-bit value, then the
/// unlock item number as an int.
/// </summary>
public class WeaponSlotLockReleaseRequest : RequestPacket
{
    public long wepon_uid;
    public int slot_unlock_item_no;
    public WeaponSlotLockReleaseRequest(long w_uid, int _slot_unlock_item_no)
    {
        wepon_uid = w_uid;
        slot_unlock_item_no = _slot_unlock_item_no;
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_WEAPON_SLOT_LOCK_RELEASE;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteLongLong(wepon_uid);
        request.WriteInt(slot_unlock_item_no);
    }
}
