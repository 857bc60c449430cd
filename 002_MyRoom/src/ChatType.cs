/// <summary>
/// Values have gaps (6, 12 to 15, 17 to 31); never assume contiguous indices.
/// </summary>
public enum ChatType
{
    SYSTEM = 0, // 0:システム
    SAY = 1, // 1:周辺
    SHOUT = 2, // 2:全体
    PARTY = 3, // 3:パーティ
    WHIS = 4, // 4:個人
    GAME_MASTER = 5, // 5:ゲームマスター
    GUILD = 7, // 7:ギルド
    ALLIANCE = 8, // 8:アライアンス
    WVWTEAMAll = 9, //9:陣営（チーム全体）
    WVWFIXED = 10, //10:陣地
    WVWFIXED_AREA = 11, //11:陣地（陣地周辺のみ聞こえる）
    ANNOUNCE = 16, // アナウンス
    LINE = 32, // LINE
    TWITTER = 33, // TWITTER
    ALL = 34, // 全チャンネル
}
