/*
 * Holds one active crafting slot, filled only in its constructor: the slot index, the recipe id
 * and the remaining time.
 */
using UnityEngine;

public class MyRoomCreateSlotInfo
{
	private int slot_index;

	private int recipe_id;

	private int left_time;

	public MyRoomCreateSlotInfo(int slot_index, int recipe_id, int left_time)
	{
		this.slot_index = slot_index;
		this.recipe_id = recipe_id;
		this.left_time = left_time;
	}

	public int SlotIndex
	{
		get
		{
			return this.slot_index;
		}
	}

	public int RecipeId
	{
		get
		{
			return this.recipe_id;
		}
	}

	public int LeftTime
	{
		get
		{
			return this.left_time;
		}
	}

	/// <summary>
	/// Joins labelled values with single spaces, e.g. slot 2, recipe 15, time 90 gives "SlotIndex:2
	/// RecipeId:15 LeftTime:90".
	/// </summary>
	public string ToStringMember
	{
		get
		{
			return string.Concat(new object[]
			{
				"SlotIndex:",
				this.SlotIndex,
				" RecipeId:",
				this.RecipeId,
				" LeftTime:",
				this.LeftTime
			});
		}
	}
}
