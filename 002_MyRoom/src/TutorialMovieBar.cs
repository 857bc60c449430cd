using UnityEngine;

/// <summary>
/// Tutorial movie category bar.
/// </summary>
public class TutorialMovieBar : MonoBehaviour {

	[SerializeField]
	private UILabel Label;
	[SerializeField]
	private UISlicedSprite Background;

	/// <summary>
	/// Category number set by the caller; the bar itself never reads it.
	/// </summary>
	private int category_no;

	/// <summary>
	/// CategoryNo
	/// </summary>
	public int CategoryNo{
		set{ this.category_no = value; }
		get{ return this.category_no; }
	}

	/// <summary>
	/// CategoryName
	/// </summary>
	public string CategoryName{
		// The name is stored only in the label, so reading it returns the label text.
		set{ this.Label.text = value;}
		get{ return this.Label.text; }
	}

	/// <summary>
	/// UILableColor
	/// </summary>
	/// <value>The color.</value>
	public Color UILableColor {
		set{this.Label.color = value;}
		get{return Label.color;}
	}

	/// <summary>
	/// BackGround
	/// </summary>
	public UISlicedSprite BackGround {
		set{this.Background = value;}
		get{return Background;}
	}

	/// <summary>
	/// ColliderEnable
	/// </summary>
	public bool ColliderEnable {
		// Needs a Collider on this object; the property is write-only.
		set{gameObject.GetComponent<Collider>().enabled = value;}
	}
}
