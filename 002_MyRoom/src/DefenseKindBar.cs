/*
 * A list bar for one defense element. Setting element shows its name, and Select and NonSelect
 * swap the background sprite and tint. A click raises onClick with the current element, using
 * DefenseCreateWindow's bar event type.
 */
using UnityEngine;

public class DefenseKindBar : MonoBehaviour
{
    [SerializeField] UILabel _nameLabel;
    private UILabel nameLabel { get { return _nameLabel; } }

    [SerializeField] UISprite _backSprite;
    private UISprite backSprite { get { return _backSprite; } }

    private readonly string NON_SELECT_SPRITE = "IN_button_06";
    private readonly Color NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
    private readonly string SELECT_SPRITE = "SD_button_com";
    private readonly Color SELECT_COLOR = new Color32(84, 255, 0, 80);

    private DefenseCreateWindow.BarClickEvent _onClick = new DefenseCreateWindow.BarClickEvent();
    public DefenseCreateWindow.BarClickEvent onClick { get { return _onClick; } }

    DefenseElement _element;
    public DefenseElement element { set { _element = value; nameLabel.text = _element.name; } get { return _element; } }

    public void Select()
    {
        backSprite.color = SELECT_COLOR;
        backSprite.spriteName = SELECT_SPRITE;
    }

    public void NonSelect()
    {
        backSprite.color = NON_SELECT_COLOR;
        backSprite.spriteName = NON_SELECT_SPRITE;
    }

    /// <summary>
    /// Passes the element that was last assigned, or null if none has been.
    /// </summary>
    private void OnClick()
    {
        onClick.Invoke(element);
    }
}
