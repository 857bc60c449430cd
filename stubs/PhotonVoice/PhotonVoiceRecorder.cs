// Stands in for Photon Voice classic (PUN integration): PhotonVoiceRecorder, the microphone
// stream of a PhotonView, with the PhotonVoiceSpeaker it requires; Transmit starts as
// PhotonVoiceSettings.AutoTransmit says. No microphone is read here.
[UnityEngine.RequireComponent(typeof(PhotonVoiceSpeaker))]
public class PhotonVoiceRecorder : UnityEngine.MonoBehaviour
{
	public bool Transmit { get; set; } = PhotonVoiceSettings.Instance.AutoTransmit;
}
