/// <summary>
/// Numeric codes for warfield packets: two PacketWarFieldPlayerKbn values, status codes stepped by
/// 16 from 0 to 48, and a winner result where 0 means none.
/// </summary>
internal enum PacketWarFieldPlayerKbn
{
    WARFIELD_PLAYER_KBN_PLAYER = 2,
    WARFIELD_PLAYER_KBN_WOB = 3
}
internal enum PacketWarfieldStatus
{
    WARFIELD_STATUS_INVALID = 0,
    WARFIELD_STATUS_SETUP = 16,
    WARFIELD_STATUS_FIGHT = 32,
    WARFIELD_STATUS_PREPARATION = 48
}
internal enum PacketWinnerResult
{
    WINNER_NONE = 0,
    WINNER_TEAM_A = 1,
    WINNER_TEAM_B = 2
}
