/*
 * Unity component holding an Inspector-assigned UILabel, readable and replaceable through the Text
 * property.
 */
using UnityEngine;

public class EQUpgradeWordBar : MonoBehaviour 
{
    [SerializeField] UILabel m_Label;

    public UILabel Text {
        get {return m_Label;}
        set {m_Label = value;}
    }
}
