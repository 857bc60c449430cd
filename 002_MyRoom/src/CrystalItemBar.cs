/*
 * Item bar carrying a cost item; DisableSelect darkens it and shows the given reason in a cyan
 * centre label.
 */
using UnityEngine;


public class CrystalItemBar : ItemBarBase
{
    [SerializeField]
    private UILabel centerLabel;

    public CrystalCaseManager.CostItemInfo CostItemInfo { get; set; }

    public void DisableSelect( string reason )
    {
        ChangeDark();

        centerLabel.enabled = true;
        centerLabel.text = reason;
        centerLabel.color = Color.cyan;
    }
}
