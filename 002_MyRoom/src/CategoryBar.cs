/*
 * Represents one category tab holding a number, a label and a background. Clicking it forwards
 * itself by SendMessage to a configurable receiver and method name.
 */
using UnityEngine;

public class CategoryBar : MonoBehaviour 
{
	[SerializeField]
	private UILabel Label;
	[SerializeField]
	private UISlicedSprite Background;

	public GameObject eventReceiver;
	public string callWhenSelected;

   	private TweenColor tweenColor;

	private int category_no;

    public int CategoryNo
    {
        get
        {
            return category_no;
        }
        set
        {
            category_no = value;
        }
    }

	public string CategoryName
	{
		get
		{
			return Label.text;
		}
		set
		{
			Label.text = value;
		}
	}

	public Color UILableColor 
	{
		get
		{
			return Label.color;
		}
		set
		{
			Label.color = value;
		}
	}

    public UISlicedSprite BackGround
    {
        get
        {
            return Background;
        }
        set
        {
            Background = value;
        }
    }


    public bool ColliderEnable
    {
        set
        {
            // Requires a Collider on the same GameObject.
            this.gameObject.GetComponent<Collider>().enabled = value; 
        }
    }

    void OnClick()
    {
        if (eventReceiver != null)
        {
            // DontRequireReceiver means a missing method on the receiver causes no error.
            if (callWhenSelected != string.Empty)
            {
                eventReceiver.SendMessage(callWhenSelected, this, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
