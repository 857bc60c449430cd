using UnityEngine;

/// <summary>
/// Implemented to set up a lineup bar from one item element.
/// </summary>
public interface CopperCoinGashaLineupBarInitializer {
    /// <summary>
    /// 初期化を行います。
    /// </summary>
    /// <param name="bar">バー</param>
    /// <param name="ele">アイテム情報</param>
    void InitializeBar(CopperCoinGashaLineupBar bar, ItemElement ele);
}
