/*
 * Tracks a bar's selection flag and recolors the serialized back sprite through
 * CommonApiBase.ChangeBarColor each time the flag is assigned.
 */
using UnityEngine;

/// <summary>
/// ハイライトバー
/// </summary>
public abstract class HighlightBarBase : BarBase
{
    [SerializeField]
    UISprite m_back_sprite;
    bool m_is_selected;

    /// <summary>
    /// 選択するかどうか
    /// </summary>
    public override bool IsSelected
    {
        get
        {
            return m_is_selected;
        }

        set
        {
            CommonApiBase.ChangeBarColor( m_back_sprite, value );
            m_is_selected = value;
        }
    }
}
