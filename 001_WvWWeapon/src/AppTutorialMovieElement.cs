/// <summary>
/// One row of AppTutorialMovieData.
/// </summary>
public class AppTutorialMovieElement
{
	public int id;
	public int phenomenon;
	public int[] expressionType;
	public string[] expression;
	public int notClear;
	public string path;
	public int neglectLevel;
}
