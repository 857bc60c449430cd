/// <summary>
/// Reports whether each chat type can be used: guild and alliance need a non-empty guild name,
/// party needs members, and the line type depends on an app check cached by Init, with other types
/// allowed.
/// </summary>
public class RemarkTypeDisableChecker
{
	private bool m_is_line_disable;

	/// <summary>
	/// A missing party manager counts as enabled, unlike guild, which is disabled without a player.
	/// </summary>
	public bool is_party_disable => PartyManager.inst != null && !(PartyManager.inst.memberInfoS.Length > 0);

	public bool is_line_disable => m_is_line_disable;

	public bool is_guild_disable
	{
		get
		{
			if (PlayerController.inst != null)
			{
				return PlayerController.inst.guildName == string.Empty;
			}
			return true;
		}
	}

	public bool is_alliance_disable => is_guild_disable;

	public void Init()
	{
		if (TorrelixSetting.Instance.LinePackageNameOnPlatform != null)
		{
			// Until Init runs, or when no package name is set, the field stays false, so the line
			// type is enabled.
			m_is_line_disable = !PluginUtil.IsInstalledApps(TorrelixSetting.Instance.LinePackageNameOnPlatform);
		}
	}

	public bool Check(ChatType type)
	{
		if (type == ChatType.GUILD)
		{
			return !is_guild_disable;
		}
		if (type == ChatType.PARTY)
		{
			return !is_party_disable;
		}
		if (type == ChatType.ALLIANCE)
		{
			return !is_alliance_disable;
		}
		if (type == ChatType.LINE)
		{
			return !m_is_line_disable;
		}
		return true;
	}

	public RemarkTypeDisableChecker()
		: base()
	{
	}
}
