/// <summary>
/// Builder steps for AtlasPearArray, run in order by AtlasPearArrayDirector.
/// </summary>
public interface IAtlasPearArrayBuilder
{
    void CreateAtlasPearArray();
    void SetAtlas();
    AtlasPearArray GetAtlasPearArray();
}
