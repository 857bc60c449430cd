/// <summary>
/// Builds a weapon slot installing request. It sends the weapon uid, then the item to insert, the
/// item to remove and the slot item to remove, each as an int in that order.
/// </summary>
public class WeaponSlotInstallingRequest : RequestPacket
{
    public long wepon_uid;
    public int insitem_no;
    public int removeitem_no;
    public int remove_slotitem_no;
    public WeaponSlotInstallingRequest(long w_uid, int in_no, int re_no, int re_slot_no)
    {
        wepon_uid = w_uid;
        insitem_no = in_no;
        removeitem_no = re_no;
        remove_slotitem_no = re_slot_no;
    }
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_WEAPON_SLOT_INSTALLING;
        }
    }
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteLongLong(wepon_uid);
        request.WriteInt(insitem_no);
        request.WriteInt(removeitem_no);
        request.WriteInt(remove_slotitem_no);
    }
}
