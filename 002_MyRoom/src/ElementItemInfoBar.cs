using UnityEngine;

/// <summary>
/// エレメント用情報Bar制御
/// </summary>
public class ElementItemInfoBar : MonoBehaviour
{
    #region BarType

    /// <summary>
    /// ElementItemInfoBarの表示内容
    /// </summary>
    public enum BarType
    {
        // ElementItem / EquipCount / EnableMark / Cost
        ElementItem = 0,
        // Expand
        Expand,
    }

    #endregion

    /// <summary>表示情報</summary>
    public ElementCaseManager.ElementItemInfo ElementItemInfo { get; set; }

    /// <summary>バーのタイプ説明(別で見たいなら作ってもいい)</summary>
    public BarType Type { get; set; }

    #region Unity Callback

    /// <summary>
    /// Unity Callback
    /// </summary>
    private void Awake()
    {
        // Every info bar starts as an element item row; callers set Expand afterwards.
        Type = BarType.ElementItem;
    }

    #endregion
}
