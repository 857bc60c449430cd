/*
 * A bar item that shows its selection by toggling an effect sprite's game object, shows its
 * metadata as label text, and resizes its collider and sprites together.
 */
using UnityEngine;

public class StandardBar : BarBase
{
    [SerializeField]
    protected UISprite m_SelectedEffect;
    [SerializeField]
    protected UISprite m_Icon;
    [SerializeField]
    protected UISprite m_Background;
    [SerializeField]
    protected UILabel m_Label;

    /// <summary>
    /// Selection state lives only in the effect's activeSelf, so a read returns whatever was last
    /// set, including changes made directly on that object.
    /// </summary>
    public override bool IsSelected
    {
        get
        {
            return m_SelectedEffect.gameObject.activeSelf;
        }

        set
        {
            m_SelectedEffect.gameObject.SetActive( value );
        }
    }

    public override System.Object MetaData
    {
        get
        {
            return base.MetaData;
        }

        set
        {
            // Null metadata is stored but leaves the previous label text in place; any other value
            // is shown through its ToString.
            base.MetaData = value;
            if( value != null )
            {
                m_Label.text = value.ToString();
            }
        }
    }

    /// <summary>
    /// The collider keeps its current depth, and the sprites keep their z scale, while width and
    /// height change.
    /// </summary>
    public override void SetSize( float width, float hight )
    {
        // Each part is checked separately, so a bar missing its collider or either sprite still
        // resizes the rest. Sprites are sized through their localScale x and y.
        var collider = GetComponent<BoxCollider>();
        if( collider != null )
        {
            collider.size = new Vector3( width, hight, collider.size.z );
        }
        if( m_Background != null )
        {
            m_Background.transform.localScale = new Vector3( width, hight, m_Background.transform.localScale.z );
        }
        if( m_SelectedEffect != null )
        {
            m_SelectedEffect.transform.localScale = new Vector3( width, hight, m_SelectedEffect.transform.localScale.z );
        }
    }
}
