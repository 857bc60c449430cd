/// <summary>
/// Accepts items whose build_lv is at least a boundary, 2 unless a constructor or the write-only
/// property changes it; with the default, build_lv 2 passes and 1 fails.
/// </summary>
public class ItemFindRuleBuildLevel : ItemFindRule
{
	private int m_build_level_boundary = 2;

	public ItemFindRuleBuildLevel()
	{
	}

	public ItemFindRuleBuildLevel( int build_level_boundary )
	{
		m_build_level_boundary = build_level_boundary;
	}

	public bool IsOK( FullItemInfo item )
	{
		return item.build_lv >= m_build_level_boundary;
	}

	public int build_level_boundary
	{
		set{ m_build_level_boundary = value; }
	}
}
