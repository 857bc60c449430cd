/// <summary> 受信したパケットの通知先 </summary>
public delegate void PacketRecieveHandler(PacketType packetType, ResponsePacket packet);
