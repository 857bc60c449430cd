/*
 * Contract for outgoing packets: expose a packetType and write the body into a BinaryOutputStream.
 */
using System.Net.Sockets;
public interface RequestPacket
{
    PacketType packetType { get; }
    void WriteRequestBody(BinaryOutputStream request);
}
