/*
 * Requests a job change, sending only the 32-bit job number given to the constructor as its body.
 */
using System;

//ジョブ切り替え申請パケット
public class JobChangeRequest : RequestPacket
{
	public	PacketType		packetType{
		get
		{
			return PacketType.PACKET_TYPE_JOB_CHANGE_KBN;
		}
	}
	
	private Int32				job_no;			//ジョブ番号
	
	public	JobChangeRequest(Int32 job_no)
	{
		this.job_no		= job_no;
	}
	
	public	void	WriteRequestBody (BinaryOutputStream request)
	{
		request.WriteInt(job_no);
	}
}
