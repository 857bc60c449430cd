/*
 * Sends a tutorial special command with an argument string. command is written with the false flag
 * and args with the true flag, and neither is replaced when null.
 */
using UnityEngine;
using System;

public class TutorialSpecialRequest : RequestPacket
{
    //申請時
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_TUTORIAL_SPECIAL;
        }
    }

    private String command;		//コマンド
    private String args;		//引数
    
    //ロードを申請できる形式
    public TutorialSpecialRequest(String command, String args)
    {
        this.command = command;
        this.args = args;
    }

    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteStdString(this.command,false);
        request.WriteStdString(this.args, true);
    }
}
