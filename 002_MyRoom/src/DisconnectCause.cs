/// <summary>
/// Disconnect reasons with explicit integer codes, listed out of numeric order in two bands, 1022
/// to 1043 and 32753 to 32767; casting any other integer gives an unnamed value.
/// </summary>
public enum DisconnectCause
{
    DisconnectByServerUserLimit = 1042, // 1042
    ExceptionOnConnect = 1023, // 1023
    DisconnectByServerTimeout = 1041, // 1041
    DisconnectByServerLogic = 1043, // 1043
    Exception = 1026, // 1026
    InvalidAuthentication = 32767, // 32767
    MaxCcuReached = 32757, // 32757
    InvalidRegion = 32756, // 32756
    SecurityExceptionOnConnect = 1022, // 1022
    DisconnectByClientTimeout = 1040, // 1040
    InternalReceiveException = 1039, // 1039
    AuthenticationTicketExpired = 32753, // 32753
}
