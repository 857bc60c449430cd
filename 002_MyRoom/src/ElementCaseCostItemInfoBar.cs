using UnityEngine;

/// <summary>
/// エレメントケース消費アイテムお知らせ情報
/// </summary>
public class ElementCaseCostItemInfoBar : MonoBehaviour
{
    /// <summary>
    /// 消費アイテム情報セット
    /// </summary>
    public ElementCaseManager.CostItemInfo CostItemInfo { get; set; }
}
