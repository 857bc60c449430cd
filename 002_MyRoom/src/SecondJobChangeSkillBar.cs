/*
 * A scroll-list row for one skill tree node, where assigning SkillNode fills the icon, frame and
 * name label, and Select/NonSelect restyle the back sprite.
 */
using UnityEngine;

public class SecondJobChangeSkillBar : ScrollBarBase 
{
	private const string FRAME_SPRITE_NAME = "skill_frame_placeholder";

	[SerializeField]
	private UISprite m_Icon;
	[SerializeField]
	private UISprite m_Frame;
	[SerializeField]
	private UISprite m_BackSprite;

	private SkillTreeNodeElement m_SkillNode;
	public  SkillTreeNodeElement SkillNode
	{
		get{
			return m_SkillNode;
		}
		set{
			m_SkillNode = value;
			// The value and its skillItem must be non-null, since both are read here.
			AtlasResources.inst.SetSkillSpriteAtlas(m_Icon, value.skillItem.icon_texture_name);
			// This must follow the icon atlas assignment, because the frame reuses whatever atlas
			// the icon was just given.
			m_Frame.atlas = m_Icon.atlas;
			m_Frame.spriteName = FRAME_SPRITE_NAME;
			NameLabel.text = value.skillItem.japanese_name;
		}
	}
	public UISprite Icon 
	{
		get 
		{
			return m_Icon;
		}
		set 
		{
			m_Icon = value;
		}
	}
	void Start () 
	{
		GetPanelRange();
	}

	void Update () 
	{
	}
	public  void Select()
	{
		m_BackSprite.color = SELECT_COLOR;
		m_BackSprite.spriteName = SELECT_SPRITE;
	}
	public  void NonSelect()
	{
		m_BackSprite.color = NON_SELECT_COLOR;
		m_BackSprite.spriteName = NON_SELECT_SPRITE;
	}
}
