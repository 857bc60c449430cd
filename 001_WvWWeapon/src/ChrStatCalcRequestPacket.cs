/*
 * Asks for a status calculation from five stat values and a mode flag, each stat sent as a 16-bit
 * short.
 */
using UnityEngine;
using System;

public class ChrStatCalcRequestPacket : RequestPacket
{
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_STATUS_CALC_KBN;
        }
    }

    private Int16 outDEX;			//DEX
    private Int16 outSTR;			//STR
    private Int16 outINT;			//INT
    private Int16 outMEN;			//MEN
    private Int16 outVIT;			//VIT
    private Boolean wvw_mode;       //アルティマニアのステータス計算を掛けるかどうかのフラグ

    /// <summary>
    /// Callers must pass the stats in DEX, STR, INT, MEN, VIT order, the same order they are
    /// written; all five are Int16, so a swap still compiles.
    /// </summary>
    public ChrStatCalcRequestPacket(Int16 in_DEX, Int16 in_STR, Int16 in_INT, Int16 in_MEN, Int16 in_VIT,Boolean wvw_mode)
    {
        outDEX = in_DEX;
        outSTR = in_STR;
        outINT = in_INT;
        outMEN = in_MEN;
        outVIT = in_VIT;
        this.wvw_mode=wvw_mode;
    }

    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteShort(this.outDEX);
        request.WriteShort(this.outSTR);
        request.WriteShort(this.outINT);
        request.WriteShort(this.outMEN);
        request.WriteShort(this.outVIT);
        request.WriteBool(this.wvw_mode);
    }
}
