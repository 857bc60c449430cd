/// <summary>
/// One row of FieldObjectData.
/// </summary>
public class FieldObjectElement
{
	public int quest_id;
	public int quest_state;
	public int position;
	public int rotation;
	public string resource_path;
	public int controller;
}
