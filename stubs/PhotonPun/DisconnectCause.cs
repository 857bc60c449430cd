// Stands in for Photon PUN classic: DisconnectCause, why a connection ended.
public enum DisconnectCause
{
	DisconnectByClientTimeout,
	DisconnectByServerTimeout,
	ExceptionOnConnect,
}
