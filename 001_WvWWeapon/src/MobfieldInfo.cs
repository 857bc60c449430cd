/// <summary>
/// One channel of a field and how crowded it is.
/// </summary>
public class MobfieldInfo
{
	public int field_no;
	public int channel;
	public int connection_status_percent;
}
