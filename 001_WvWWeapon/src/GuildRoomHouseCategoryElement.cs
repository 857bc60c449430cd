using System;

/// <summary>
/// One row of GuildRoomHouseCategoryData.
/// </summary>
public class GuildRoomHouseCategoryElement
{
	public int key_item_id;
	public int category;
	public string name;
	public int material_stone;
	public int material_wood;
	public DateTime? start_date;
	public DateTime? end_date;
}
