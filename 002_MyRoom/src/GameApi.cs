/// <summary>
/// Adds nothing to CommonApi; its static request methods are reachable through this name.
/// </summary>
public class GameApi : CommonApi
{
}
