/// <summary>
/// バーを押した時の処理.
/// </summary>
public interface IBarCommand
{
	void Execute(BarBase bar);
}
