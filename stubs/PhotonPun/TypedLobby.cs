// Stands in for Photon PUN classic: TypedLobby, the lobby a room is listed in.
public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
}
