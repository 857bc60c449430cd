/// <summary>
/// Builds a common window by running the builder's steps in a fixed order, then returns the
/// builder's window.
/// </summary>
public class CommonWindowDirector
{
	public ICommonWindow Create(ICommonWindowBuilder builder)
	{
		builder.CreateInstance();
		builder.SetTexts();
		builder.SetButtonCommands();
		builder.SetBar();
		builder.SetUpdateCommand();
		return builder.window;
	}
}
