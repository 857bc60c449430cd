/*
 * Collects recipient player ids and sends one mail to all of them in a single FriendMailMultiPost
 * request. The connect dialog shown beforehand is removed in the response handler before the
 * result is passed on.
 */
using System.Collections.Generic;

/// <summary>
/// メール多重転送マネージャー
/// </summary>
public class MailMultiTransmissionManager : IMailMultiTransmissionManager
{
	public class AddressInfo
	{
		public int	id;			///< プレイヤーのID
	}

	private List<AddressInfo>	m_address_infos = new List<AddressInfo>();

//メール送信
	public void Transmission( System.Action<ServerApiResult> dst, string subject, string message )
	{
		CommonUtilBase.CreateConnectDialog();

		CommonApi.FriendMailMultiPost( (result) => {
			CommonUtilBase.DeleteConnectDialog();
			dst(result);
		}, m_address_infos.ConvertAll((item)=>item.id).ToArray(), subject, message );
	}


	/// <summary>
	/// 宛名追加
	/// </summary>
	/// <param name="id">player id</param>
	public void AddAddress( int id )
	{
		m_address_infos.Add( new AddressInfo(){ id=id } );
	}
}
