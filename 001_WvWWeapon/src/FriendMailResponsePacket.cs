/*
 * Parses a friend inbox reply. It reads a result code and, only when that code is
 * GAMEAPIRESULT_OK, a short count followed by that many fixed-order mail records, each built into
 * a MailInfo tagged FriendReceive. On any other result MailInfos stays null, so callers must check
 * Result before touching the list.
 */
using System.Collections.Generic;

public class FriendMailResponsePacket : ResponsePacket
{
	private List<MailInfo> mailInfos;

	private ServerApiResult result;

	public FriendMailResponsePacket()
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
			// The count is a signed short, so a negative value runs the loop zero times and leaves
			// an empty list.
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
				bool isSend = response.ReadBool();
				// The timestamp is the last field of each record; it is read inside the argument
				// list, after every field above, and converted from Unix milliseconds.
				// receive_check fills two argument positions.
				MailInfo mailInfo = new MailInfo(MailGroup.FriendReceive, mail_info_no, text_title, text_mail, category_no, json_param, is_receive, receive_check, open_check, isSend, CommonUtilBase.UnixTimeStampToDateTime_msec(response.ReadLongLong()), receive_check, false, false, false, false);
				this.mailInfos.Add(mailInfo);
			}
		}
		return true;
	}
}
