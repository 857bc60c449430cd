// Stands in for Photon Voice classic (PUN integration): PhotonVoiceSpeaker, which plays a remote
// player's voice through the AudioSource it requires.
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PhotonVoiceSpeaker : UnityEngine.MonoBehaviour
{
}
