/*
 * Parses a guild inbox reply. After the result code, and only on GAMEAPIRESULT_OK, it reads a
 * short count and that many records into MailInfo objects tagged GuildReceive. On other results
 * MailInfos stays null.
 */
using System.Collections.Generic;

public class GuildMailResponsePacket : ResponsePacket
{
	private List<MailInfo> mailInfos;

	private ServerApiResult result;

	public GuildMailResponsePacket()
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
				// receive_check and open_check are read only to keep the stream aligned; the
				// MailInfo below gets 0 for both and for the twelfth argument.
				int receive_check = response.ReadInt();
				int open_check = (int)response.ReadShort();
				string text_title = response.ReadStdString(false);
				bool isSend = response.ReadBool();
				// The timestamp, read last inside the argument list, is Unix milliseconds
				// converted by CommonUtilBase.
				MailInfo mailInfo = new MailInfo(MailGroup.GuildReceive, mail_info_no, text_title, text_mail, category_no, json_param, is_receive, 0, 0, isSend, CommonUtilBase.UnixTimeStampToDateTime_msec(response.ReadLongLong()), 0, false, false, false, false);
				this.mailInfos.Add(mailInfo);
			}
		}
		return true;
	}
}
