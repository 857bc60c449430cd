/*
 * One row in the job list: setting element shows the job's name and picks a frame sprite named
 * after its id, and isSelect toggles the highlight sprite. A click passes the element to onClick,
 * which JobSelectPanel wires to its own selection event.
 */
using UnityEngine;

public class JobSelectBar : ScrollBarBase
{
    [SerializeField]
    private UISprite _frameSprite;

    [SerializeField]
    private UISprite _selectSprite;

    private UISprite frameSprite { get { return _frameSprite; } }
    private UISprite selectSprite { get { return _selectSprite; } }

    private JobSelectPanel.JobSelectEvent _onClick = new JobSelectPanel.JobSelectEvent();
    public JobSelectPanel.JobSelectEvent onClick { get { return _onClick; } }

    private JobElement _element;
    public JobElement element
    {
        get
        {
            return _element;
        }
        set
        {
            _element = value;

            m_NameLabel.text = _element.name;
            if (_element != null)
            {
                // For an id of 3 the sprite name becomes "barFrame3".
                frameSprite.spriteName = "barFrame" + _element.id;
            }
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
            // Only the highlight sprite's enabled flag changes; the frame is left as is.
            if (!value)
            {
                selectSprite.enabled = false;
                return;
            }
            selectSprite.enabled = true;
        }
    }

    private void OnClick()
    {
        this.onClick.Invoke(this.element);
    }

    private void OnDestroy()
    {
        frameSprite.atlas = null;
    }
}
