/*
 * Holds the current MaterialInfo and a coroutine that refreshes it.
 */
namespace GuildRoom
{
	public interface IMaterialIteamManager
	{
		MaterialInfo material_info { get; }
		UnityEngine.Coroutine UpdateMaterialInfo(System.Action dst);
	}
}
