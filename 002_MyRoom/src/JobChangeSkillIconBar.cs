/*
 * Shows one skill icon: assigning an element loads its icon into the icon sprite's atlas, and
 * isSelect tints the frame. A click forwards the element through onClick, which
 * JobSkillSelectPanel subscribes to when it creates the icon.
 */
using UnityEngine;

public class JobChangeSkillIconBar : MonoBehaviour
{
    [SerializeField]
    private UISprite _iconSprite;

    [SerializeField]
    private UISprite _frameSprite;

    private UISprite iconSprite { get { return _iconSprite; } }
    private UISprite frameSprite { get { return _frameSprite; } }

    private JobSkillSelectPanel.SkillClickEvent _onClick = new JobSkillSelectPanel.SkillClickEvent();
    public JobSkillSelectPanel.SkillClickEvent onClick { get { return _onClick; } }

    private SkillTreeNodeElement _element;
    public SkillTreeNodeElement element
    {
        get
        {
            return _element;
        }
        set
        {
            _element = value;

            AtlasResources.inst.SetSkillSpriteAtlas(iconSprite, value.skillItem.icon_texture_name);
            // The frame sprite name is looked up in whatever atlas the icon was just placed in, so
            // this must run after SetSkillSpriteAtlas.
            frameSprite.atlas = iconSprite.atlas;
            frameSprite.spriteName = "window_kiso_under_1";
        }
    }

    private bool _isSelect;
    public bool isSelect
    {
        get
        {
            return _isSelect;
        }
        set
        {
            _isSelect = value;
            // Yellow marks the selected icon and white marks every other one.
            frameSprite.color = value ? Color.yellow : Color.white;
        }
    }

    private void OnClick()
    {
        this.onClick.Invoke(this.element);
    }
}
