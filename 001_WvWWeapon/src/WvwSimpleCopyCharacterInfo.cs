/// <summary>
/// A character copied over from another world.
/// </summary>
public struct WvwSimpleCopyCharacterInfo
{
}
