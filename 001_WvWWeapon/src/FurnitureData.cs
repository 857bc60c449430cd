using System;
using System.Collections.Generic;

/// <summary>
/// Table of FurnitureElement rows, one a record, read by seekElementAt; rows are looked up by id.
/// </summary>
public class FurnitureData
{
	/// <summary>
	/// Where a piece may stand, as bits of a row's placement_category.
	/// </summary>
	public enum PlacementCategory
	{
		CEILING = 0x01,
		WALL = 0x02,
		FLOOR = 0x04,
	}

	/// <summary>
	/// A placement and the name its lists show.
	/// </summary>
	public class PlacementInfo
	{
		public PlacementCategory category;
		public string name;
	}

	/// <summary>
	/// The placements in list order, named from the wording (FurniturePlacement + category).
	/// </summary>
	public static PlacementInfo[] placements
	{
		get
		{
			return new PlacementInfo[] {
				GetPlacementInfo(PlacementCategory.FLOOR),
				GetPlacementInfo(PlacementCategory.WALL),
				GetPlacementInfo(PlacementCategory.CEILING),
			};
		}
	}

	public static PlacementInfo GetPlacementInfo(PlacementCategory category)
	{
		PlacementInfo info = new PlacementInfo();
		info.category = category;
		info.name = StringTable.StringTableGetValue("FurniturePlacement" + category);
		return info;
	}

	public int element_count;
	public FurnitureElement[] elements;

	/// <summary>
	/// The grid textures named by the rows, each with the rows that use it; GridLoader loads them.
	/// </summary>
	public Dictionary<string, List<FurnitureElement>> grid_paths = new Dictionary<string, List<FurnitureElement>>();

	/// <summary>
	/// Grid textures asked for and not yet loaded.
	/// </summary>
	public int grid_loading_count;

	/// <summary>
	/// True once every row's grid texture has been read (or no row names one).
	/// </summary>
	public bool is_grid_load_finished
	{
		get
		{
			foreach (List<FurnitureElement> users in grid_paths.Values)
			{
				foreach (FurnitureElement user in users)
				{
					if (user.grid == null)
					{
						return false;
					}
				}
			}
			return true;
		}
	}

	/// <summary>
	/// Gives every row using the texture at path its footprint: one cell a pixel, occupied where
	/// the pixel is not transparent; rows run bottom to top as the texture does.
	/// </summary>
	public void SetGridFromTexture2D(string path, UnityEngine.Texture2D texture)
	{
		List<FurnitureElement> users;
		if (!grid_paths.TryGetValue(path, out users))
		{
			return;
		}
		bool[][] grid = new bool[texture.height][];
		for (int y = 0; y < texture.height; y++)
		{
			grid[y] = new bool[texture.width];
			for (int x = 0; x < texture.width; x++)
			{
				grid[y][x] = texture.GetPixel(x, y).a > 0.5f;
			}
		}
		foreach (FurnitureElement user in users)
		{
			user.grid = grid;
		}
	}

	public FurnitureData()
	{
		element_count = 0;
		elements = null;
	}

	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream bais = new ByteArrayInputStream(bytes, size);
		return create(bais);
	}

	public bool create(InputStream ist)
	{
		dispose();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		element_count = dis.readInt();
		elements = new FurnitureElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			FurnitureElement element = elements[i] = new FurnitureElement();
			element.id = dis.readInt();
			element.name = dis.readUtf8Len1();
			element.placement_category = dis.readByte();
			element.preview_setting_id = dis.readInt();
			element.resource_path = dis.readUtf8Len1();
			element.type_category = dis.readInt();
			element.grid_path = dis.readUtf8Len1();
			element.grid_category = dis.readByte();
			element.description = dis.readUtf8Len1();
			element.on_pedestal = dis.readBool();
			element.uid = dis.readInt();
			element.furniture_element = dis.readInt();
			element.is_pattern = dis.readBool();
			element.icon_name = dis.readUtf8Len1();
			element.collider_center = new UnityEngine.Vector3(dis.readFloat(), dis.readFloat(), dis.readFloat());
			element.collider_size = new UnityEngine.Vector3(dis.readFloat(), dis.readFloat(), dis.readFloat());
			element.marker_position = new UnityEngine.Vector3(dis.readFloat(), dis.readFloat(), dis.readFloat());
			element.name_height = dis.readFloat();
			element.sale_gp = dis.readInt();
			if (!string.IsNullOrEmpty(element.grid_path))
			{
				List<FurnitureElement> users;
				if (!grid_paths.TryGetValue(element.grid_path, out users))
				{
					grid_paths[element.grid_path] = users = new List<FurnitureElement>();
				}
				users.Add(element);
			}
		}
		return true;
	}

	public FurnitureElement Find(int id)
	{
		if (elements == null)
		{
			return null;
		}
		return Array.Find(elements, element => element.id == id);
	}

	public FurnitureElement Find(Predicate<FurnitureElement> match)
	{
		return elements == null ? null : Array.Find(elements, match);
	}

	public void dispose()
	{
		grid_paths.Clear();
		grid_loading_count = 0;
		elements = null;
		element_count = 0;
	}
}
