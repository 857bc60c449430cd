// Stands in for Photon Voice classic (PUN integration): PhotonVoiceNetwork, the voice client that
// follows PUN's room. No voice server exists here; it only keeps whether it was asked to connect.
public static class PhotonVoiceNetwork
{
	static bool s_Connected;

	public static bool Connect()
	{
		if (s_Connected) return false;
		s_Connected = true;
		return true;
	}

	public static void Disconnect()
	{
		s_Connected = false;
	}
}
