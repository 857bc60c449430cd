// Stands in for Photon Voice classic (PUN integration): PhotonVoiceRecorder, the microphone
// stream of a PhotonView; Transmit starts as PhotonVoiceSettings.AutoTransmit says. No microphone
// is read here.
public class PhotonVoiceRecorder : UnityEngine.MonoBehaviour
{
	public bool Transmit { get; set; } = PhotonVoiceSettings.Instance.AutoTransmit;
}
