/*
 * A description panel that also exposes a count label, set in the inspector or replaced through
 * CountLabel.
 */
using UnityEngine;

public class MatDispPanel : ItemDescPanel {

	[SerializeField]
	private UILabel m_CountLabel;

    public UILabel CountLabel
    {
        get
        {
            return m_CountLabel;
        }
        set
        {
            m_CountLabel = value;
        }
    }

	protected override void Awake()
	{
		base.Awake ();
	}
}
