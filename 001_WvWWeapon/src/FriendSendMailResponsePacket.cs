/*
 * Parses a reply listing friend mail the player has sent. The result code comes first; only on
 * GAMEAPIRESULT_OK are a short count and that many records read into MailInfo objects tagged
 * FriendSend, otherwise MailInfos stays null. The record layout matches the friend inbox except
 * for one extra boolean.
 */
using System.Collections.Generic;

public class FriendSendMailResponsePacket : ResponsePacket
{
	private List<MailInfo> mailInfos;

	private ServerApiResult result;

	public FriendSendMailResponsePacket()
	{
	}

	public ServerApiResult Result
	{
		get
		{
			return this.result;
		}
	}

	public List<MailInfo> MailInfos
	{
		get
		{
			return this.mailInfos;
		}
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		if (this.result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			this.mailInfos = new List<MailInfo>();
			short num = response.ReadShort();
			for (int i = 0; i < (int)num; i++)
			{
				int mail_info_no = response.ReadInt();
				int category_no = response.ReadInt();
				string text_mail = response.ReadStdString(false);
				string json_param = response.ReadStdString(true);
				bool is_receive = response.ReadBool();
				int receive_check = response.ReadInt();
				int open_check = (int)response.ReadShort();
				string text_title = response.ReadStdString(false);
				// Sent records carry this boolean before isSend, one more than inbox records; both
				// must be read in this order or every later field shifts by one byte.
				bool isSentDice = response.ReadBool();
				bool isSend = response.ReadBool();
				// Unlike the inbox parser, the first boolean goes to the tenth argument and isSend
				// to the thirteenth; the millisecond timestamp is still the final field read.
				MailInfo mailInfo = new MailInfo(MailGroup.FriendSend, mail_info_no, text_title, text_mail, category_no, json_param, is_receive, receive_check, open_check, isSentDice, CommonUtilBase.UnixTimeStampToDateTime_msec(response.ReadLongLong()), receive_check, isSend, false, false, false);
				this.mailInfos.Add(mailInfo);
			}
		}
		return true;
	}
}
