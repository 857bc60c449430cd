/// <summary>
/// PvP notification kinds numbered 1 to 6, from Start to CountDownStart.
/// </summary>
public enum PvpNotifyType
{
    PvpNotifyType_Start = 1,
    PvpNotifyType_Finish = 2,
    PvpNotifyType_Stop = 3,
    PvpNotifyType_LeaderKilled = 4,
    PvpNotifyType_StateChange = 5,
    PvpNotifyType_CountDownStart = 6
}
