/*
 * Parses a reply listing guild mail the player sent. Only on GAMEAPIRESULT_OK does it read a short
 * count and that many shorter records, five fields plus a timestamp, into MailInfo objects tagged
 * GuildSend. On other results MailInfos stays null.
 */
using System.Collections.Generic;

public class GuildSendMailResponsePacket : ResponsePacket
{
	private List<MailInfo> mailInfos;

	private ServerApiResult result;

	public GuildSendMailResponsePacket()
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
				// These records have no receive flag, check counters or trailing booleans, so the
				// title follows json_param directly.
				string text_title = response.ReadStdString(false);
				// Fields the wire does not carry are filled with false and 0, and the thirteenth
				// argument is fixed to true for every sent guild mail.
				MailInfo mailInfo = new MailInfo(MailGroup.GuildSend, mail_info_no, text_title, text_mail, category_no, json_param, false, 0, 0, false, CommonUtilBase.UnixTimeStampToDateTime_msec(response.ReadLongLong()), 0, true, false, false, false);
				this.mailInfos.Add(mailInfo);
			}
		}
		return true;
	}
}
