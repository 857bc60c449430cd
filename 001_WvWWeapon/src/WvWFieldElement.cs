using System.Diagnostics;

//! 防衛戦：フィールドデータ
[DebuggerDisplay("Id = {field_no}, Name = {field_name}")]
public class WvWFieldElement
{
    public int field_no;            // 管理ID
    public string field_name;       // フィールド名
    /// <summary>
    /// Stored from a byte; any nonzero value is true.
    /// </summary>
    public bool core_with_occupy;	// 核にアップグレード：ON = 占領まで/OFF = 奪取まで
    public int lobby_enter_team;    // ロビー侵入陣営
}
