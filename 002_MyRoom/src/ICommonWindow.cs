/// <summary>
/// Fills a shared window: texts and bar lists by index, named button commands, a bar command, an
/// update command and object visibility.
/// </summary>
public interface ICommonWindow
{
	void SetText(int index, string text);
	void AddButtonCommand(string button_name, ICommand command);
	void SetBars(int index, object[] meta_datas);
	void SetBarCommand(int index, IBarCommand bar_command);
	void SetUpdateCommand(ICommand update_command);
	void SetObjectActive(string object_name, bool flag);
}
