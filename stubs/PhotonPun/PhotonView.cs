// Stands in for Photon PUN classic: PhotonView, the networked identity of an object. Its owner is
// the player whose actor number the view id carries; an RPC to this client runs the [PunRPC]
// methods of the object's scripts at once, an RPC to another client has no one to reach here.
using System;
using System.Reflection;
using UnityEngine;

public class PhotonView : UnityEngine.MonoBehaviour
{
	public int viewID;

	public PhotonPlayer owner { get { return PhotonNetwork.Find(viewID / PhotonNetwork.MAX_VIEW_IDS); } }

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		if (targetPlayer == null || targetPlayer != PhotonNetwork.player) return;
		foreach (var script in GetComponents<UnityEngine.MonoBehaviour>())
		{
			for (var t = script.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
			{
				var m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
					x => x.Name == methodName && x.GetCustomAttribute<PunRPC>() != null && x.GetParameters().Length == parameters.Length);
				if (m == null) continue;
				m.Invoke(script, parameters);
				break;
			}
		}
	}
}
