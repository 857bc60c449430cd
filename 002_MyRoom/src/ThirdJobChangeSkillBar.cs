/*
 * Displays one skill tree node as a scrolling list row: assigning SkillNode fills the icon, frame
 * and name label, and Select and NonSelect switch the back sprite between the base class's two
 * color and sprite pairs.
 */
using UnityEngine;

public class ThirdJobChangeSkillBar : ScrollBarBase
{
    [SerializeField]
    UISprite        m_Icon;
    [SerializeField]
    UISprite        m_Frame;
    [SerializeField]
    UISprite        m_BackSprite;

    SkillTreeNodeElement    m_SkillNode;
    public SkillTreeNodeElement SkillNode
    {
        get { return m_SkillNode; }
        set
        {
            // The value must not be null, because its skillItem is read right after it is stored.
            m_SkillNode = value;
            AtlasResources.inst.SetSkillSpriteAtlas( m_Icon, value.skillItem.icon_texture_name );
            // This runs after the icon's atlas call, so the frame uses whatever atlas the icon
            // ends up with.
            m_Frame.atlas = m_Icon.atlas;
            m_Frame.spriteName = "fram_common";
            NameLabel.text = value.skillItem.japanese_name;
        }
    }


    public UISprite Icon
    {
        get { return m_Icon; }
        set { m_Icon = value; }
    }

    void Start()
    {
        GetPanelRange();
    }

    public void Select()
    {
        m_BackSprite.color = SELECT_COLOR;
        m_BackSprite.spriteName = SELECT_SPRITE;
    }

    public void NonSelect()
    {
        m_BackSprite.color = NON_SELECT_COLOR;
        m_BackSprite.spriteName = NON_SELECT_SPRITE;
    }
}
