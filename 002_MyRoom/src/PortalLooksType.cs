/// <summary>
/// How a portal looks.
/// </summary>
public enum PortalLooksType
{
	Field,
	Entrance,
}
