/// <summary>
/// One row of WvWTransportData.
/// </summary>
public class WvWTransportElement
{
	public int id;
	public int field_no;
	public int trans_field;
	public int cost;
	public bool transport_menu_enable;
}
