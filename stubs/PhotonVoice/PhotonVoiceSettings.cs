// Stands in for Photon Voice classic (PUN integration): PhotonVoiceSettings, the shared settings
// that new recorders and the voice connection follow.
public class PhotonVoiceSettings
{
	static PhotonVoiceSettings s_Instance;

	public static PhotonVoiceSettings Instance
	{
		get { return s_Instance ?? (s_Instance = new PhotonVoiceSettings()); }
	}

	public bool AutoConnect = true;
	public bool AutoDisconnect = false;
	public bool VoiceDetection = false;
	public bool AutoTransmit = true;
}
