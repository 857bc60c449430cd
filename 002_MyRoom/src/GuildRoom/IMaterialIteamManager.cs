namespace GuildRoom
{
	public interface IMaterialIteamManager
	{
		MaterialInfo material_info { get; }
	}
}
