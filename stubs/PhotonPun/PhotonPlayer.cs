// Stands in for Photon PUN classic: PhotonPlayer, a client in the room (actor number and nickname).
public class PhotonPlayer
{
	public int ID = -1;
	public string NickName = string.Empty;
}
