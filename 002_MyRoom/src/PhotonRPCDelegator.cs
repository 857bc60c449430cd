/*
 * Photon RPC targets that pass block and unblock requests for a user number to the
 * VoiceChatManager singleton.
 */
using UnityEngine;

public class PhotonRPCDelegator : Photon.MonoBehaviour
{
    [PunRPC]
    public void AddBlockUser(int userNo)
    {
        VoiceChatManager.Instance.AddBlockUser(userNo);
    }

    [PunRPC]
    public void RemoveBlockUser(int userNo)
    {
        VoiceChatManager.Instance.RemoveBlockUser(userNo);
    }
}
