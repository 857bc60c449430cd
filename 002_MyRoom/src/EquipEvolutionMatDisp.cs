/*
 * Item description panel that also exposes a count label, which can be read or replaced from
 * outside.
 */
using UnityEngine;

public class EquipEvolutionMatDisp : ItemDescPanel
{

    [SerializeField]
    private UILabel m_CountLabel;
    public UILabel CountLabel { get { return m_CountLabel; } set { m_CountLabel = value; } }

    protected override void Awake()
    {
        base.Awake();
    }
}
