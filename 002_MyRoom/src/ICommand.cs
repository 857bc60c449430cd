/// <summary>
/// ボタン等で行うコマンド.
/// </summary>
public interface ICommand
{
	void Execute();
}
