// Stands in for Photon PUN classic: NetworkingPeer, which keeps the PhotonViews by view id.
using System.Collections.Generic;

public class NetworkingPeer
{
	readonly Dictionary<int, PhotonView> m_Views = new Dictionary<int, PhotonView>();

	public void RegisterPhotonView(PhotonView view)
	{
		m_Views[view.viewID] = view;
	}

	public void LocalCleanPhotonView(PhotonView view)
	{
		PhotonView known;
		if (m_Views.TryGetValue(view.viewID, out known) && known == view) m_Views.Remove(view.viewID);
	}

	internal void Unregister(int viewID)
	{
		m_Views.Remove(viewID);
	}
}
