/*
 * Shows one skill as an icon inside a frame. Setting element loads both sprites, isSelect tints
 * the frame yellow while selected and white otherwise, and a click invokes onClick with the
 * current element.
 */
using UnityEngine;

public class PresetChangeSkillIconBar : MonoBehaviour
{
    [SerializeField]
    private UISprite _iconSprite;

    [SerializeField]
    private UISprite _frameSprite;

    private UISprite iconSprite => _iconSprite;
    private UISprite frameSprite => _frameSprite;

    private PresetSkillSelectPanel.SkillClickEvent _onClick = new PresetSkillSelectPanel.SkillClickEvent();

    public PresetSkillSelectPanel.SkillClickEvent onClick => _onClick;

    private SkillItemElement _element = null;

    public SkillItemElement element
    {
        get => _element;
        set
        {
            _element = value;

            // スキルアイコン読み込み.
            AtlasResources.inst.SetSkillSpriteAtlas(iconSprite, value.icon_texture_name);
            // The frame takes the icon's atlas, so this must follow the icon load; the frame
            // sprite name below is then looked up in that atlas.
            frameSprite.atlas = iconSprite.atlas;

            // フレーム・バックグラウンド読み込み.
            frameSprite.spriteName = "Common_PanelBack";
        }
    }

    private bool _isSelect = false;

    /// <summary>
    /// Passes element, which stays null until the setter has run.
    /// </summary>
    private void OnClick()
    {
        // クリックイベント発火.
        onClick.Invoke(element);
    }

    public bool isSelect
    {
        get => _isSelect;
        set
        {
            // プロパティ反映.
            _isSelect   = value;
            frameSprite.color = (value) ? (Color.yellow) : (Color.white);
        }
    }
}
