/*
 * Reads the server version as one string and exposes it read-only through ServerVersion.
 */
namespace ServerDebug
{
	/// <summary>
	/// GetServerInfoレスポンス
	/// </summary>
	public class ServerDebugResponsePacket : ResponsePacket
	{
		/// <summary>
		/// Stays null until ReadResponse runs.
		/// </summary>
		private string serverVersion;
		
		/// <summary>
		/// サーババージョン
		/// </summary>
		public string ServerVersion { get { return serverVersion; } }
		
		/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
		public override bool ReadResponse( BinaryInputStream response )
		{
			serverVersion = response.ReadStdString(false);
			
			return true;
		}
	}
}
