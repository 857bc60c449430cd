using System.Collections.Generic;

/// <summary>
/// 排他選択グループ
/// </summary>
public class ExclusionSelectGroup
{
    List<ISwitch> m_switch_objects = new List<ISwitch>();

    /// <summary>
    /// スイッチに追加する
    /// </summary>
    public void AddSwitch( ISwitch switch_object ) { m_switch_objects.Add( switch_object ); }
    /// <summary>
    /// 複数追加
    /// </summary>
    public void AddRange( ISwitch[] switch_objects ) { m_switch_objects.AddRange( switch_objects ); }
    /// <summary>
    /// スイッチから対象を取り除く
    /// </summary>
    public void Remove( ISwitch switch_object ) { m_switch_objects.Remove( switch_object ); }
    /// <summary>
    /// ON にする
    /// </summary>
    public void ChangeON( ISwitch switch_object )
    {
        // Turns every other switch off in the same pass, so at most one stays on; a switch that is
        // not in the group leaves all of them off.
        foreach ( var item in m_switch_objects )
        {
            item.is_on = ( item == switch_object );
        }
    }
    /// <summary>
    /// 全てのスイッチを OFF にする
    /// </summary>
    public void ChangeOFF()
    {
        foreach ( var item in m_switch_objects )
        {
            item.is_on = false;
        }
    }
}
