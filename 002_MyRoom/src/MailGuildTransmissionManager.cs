/// <summary>
/// Sends one mail to the whole guild, keeping a connect dialog open until the result arrives and is
/// passed to dst.
/// </summary>
public class MailGuildTransmissionManager : IMailMultiTransmissionManager
{
	public void Transmission(System.Action<ServerApiResult> dst, string subject, string message)
	{
CommonUtilBase.CreateConnectDialog();
		CommonApi.GuildAllMail(
			(result)=>{
				CommonUtilBase.DeleteConnectDialog();
				dst(result);
			},
			subject,
			message
		);

	}
	
}
