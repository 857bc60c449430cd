/*
 * Holds the crystal case cost item data for one UI bar.
 */
using UnityEngine;

public class CrystalCaseCostItemInfoBar : MonoBehaviour
{
    public CrystalCaseManager.CostItemInfo CostItemInfo
    {
        get;
        set;
    }
}
