/*
 * Sends an emotion with a loop flag and an optional random value that defaults to 0. The body is a
 * zero byte, the loop flag, random_value, then emotion_no.
 */
using UnityEngine;

public class EmotionRequest : RequestPacket
{
	public PacketType	packetType{
		get
		{
			return PacketType.PACKET_TYPE_EMOTION_KBN;
		}
	}

    public int emotion_no;
    public bool is_loop;
    public int random_value;

	public int emotoin_no_int;
		
	//印存在しない場合はint(0)
	public EmotionRequest(int emotion_no, bool is_loop, int random_value=0)
	{
        this.emotion_no = 0;
        this.is_loop = is_loop;
        this.random_value = random_value;
				this.emotion_no = emotion_no;
	}
		//送信処理
		public void WriteRequestBody (BinaryOutputStream request)
		{
	    request.WriteByte(0);
	    request.WriteBool(this.is_loop);
		request.WriteInt(this.random_value);
		request.WriteInt(this.emotion_no);
		}
	}
