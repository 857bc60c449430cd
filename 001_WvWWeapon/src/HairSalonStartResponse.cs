/// <summary>
/// The reply to HairSalonStartRequest; CommonApi.HairSalonStart hands its lineup to the caller.
/// </summary>
public class HairSalonStartResponse
{
	public class Lineup
	{
	}
}
