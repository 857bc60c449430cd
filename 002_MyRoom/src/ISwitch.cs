/// <summary>
/// An on/off flag that can be both read and set.
/// </summary>
public interface ISwitch
{
	bool is_on { get; set; }
}
