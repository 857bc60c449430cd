/// <summary>
/// The grid that lays out the guild bulletin board's message bars.
/// </summary>
public class GuildBulletinBoardGrid : UIGrid
{
}
