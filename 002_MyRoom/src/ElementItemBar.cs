/*
 * Item bar for element entries. On Awake it defaults to the ElementItem layout, and DisableSelect
 * can grey it out with a cyan message in the centre label that explains why it cannot be chosen.
 */
using UnityEngine;

/// <summary>
/// エレメント用Bar制御クラス
/// </summary>
public class ElementItemBar : ItemBarBase
{
    #region BarType

    /// <summary>
    /// ElementItemBarの表示内容(上から順)
    /// </summary>
    public enum BarType
    {
        // ElementItem / EquipCount / EnableMark / Cost
        ElementItem = 0,
        // Expand
        Expand,
    }

    #endregion

    /// <summary>個数</summary>
    public ElementCaseManager.CostItemInfo CostItemInfo { get; set; }

    /// <summary>バーのタイプ説明(別で見たいなら作ってもいい)</summary>
    public BarType Type { get; set; }

    #region Unity Callback

    /// <summary>
    /// Unity Callback
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        Type = BarType.ElementItem;
    }

    #endregion


    #region Public Method

    /// <summary>
    /// 選択不能にする
    /// </summary>
    public void DisableSelect(string reason)
    {
        // The bar is darkened first, then the centre label is turned on to show the reason text.
        ChangeDark();
        centerLabel.enabled = true;
        centerLabel.text = reason;
        centerLabel.color = Color.cyan;
    }

    #endregion

    #region Serialize Field

    [SerializeField]
    private UILabel centerLabel;

    #endregion
}
