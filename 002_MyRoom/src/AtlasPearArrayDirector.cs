using UnityEngine;

/// <summary>
/// Atlasの配列を作成するDirectorクラス
/// </summary>
public class AtlasPearArrayDirector
{

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public AtlasPearArrayDirector()
    {
        //公開用
    }


    /// <summary>
    /// Atlasの配列を作成する
    /// </summary>
    /// <returns>Atlasの配列</returns>
    public AtlasPearArray Create(IAtlasPearArrayBuilder builder)
    {
        // The order is fixed: the array must exist before atlases are set into it, and the result
        // is read only after both steps.
        builder.CreateAtlasPearArray();
        builder.SetAtlas();
        return builder.GetAtlasPearArray();
    }
}
