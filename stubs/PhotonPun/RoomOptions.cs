// Stands in for Photon PUN classic: RoomOptions, the settings of a room to create.
public class RoomOptions
{
	public bool IsVisible = true;
	public byte MaxPlayers;
}
