/*
 * Holds crystal item info and a bar kind; Awake sets the kind to CrystalItem, so Expand must be
 * set after Awake.
 */
using UnityEngine;


public class CrystalItemInfoBar : MonoBehaviour
{
    public CrystalCaseManager.CrystalItemInfo CrystalItemInfo { get; set; }

    public BarType Type { get; set; }

    private void Awake()
    {
        Type = BarType.CrystalItem;
    }

    public enum BarType
    {
        CrystalItem,
        Expand,
    }
}
