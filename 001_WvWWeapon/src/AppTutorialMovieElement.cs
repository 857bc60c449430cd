/// <summary>
/// One row of AppTutorialMovieData.
/// </summary>
public class AppTutorialMovieElement
{
	public int id;
	public string expression;
	public bool notClear;
	public string path;
	public string expressionType;
	public int neglectLevel;
}
