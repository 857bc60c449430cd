/*
 * Pairs a recipe id with an int array of amounts and can render both as a labelled string.
 */
using System.Text;
using UnityEngine;

public class MyRoomDeliveryInfo
{
	private int recipe_id;

	private int[] amount_array;

	public MyRoomDeliveryInfo(int recipe_id, params int[] amount_array)
	{
		this.recipe_id = recipe_id;
		// Because of params, callers can pass either loose ints or an existing array; an array
		// passed in is stored as given, not copied.
		this.amount_array = amount_array;
	}

	public int RecipeId
	{
		get
		{
			return this.recipe_id;
		}
	}

	public int[] AmountArray
	{
		get
		{
			return this.amount_array;
		}
	}

	public string ToStringMember
	{
		get
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("RecipeID:");
			stringBuilder.Append(this.RecipeId.ToString());
			// A caller can pass null explicitly for the params argument, so the material list is
			// skipped when the array is null.
			if (this.AmountArray != null)
			{
				for (int i = 0; i < this.AmountArray.Length; i++)
				{
					// For recipe 7 with amounts {3, 5} this builds "RecipeID:7 material_0:3
					// material_1:5".
					stringBuilder.Append(" material_");
					stringBuilder.Append(i.ToString());
					stringBuilder.Append(":");
					stringBuilder.Append(this.AmountArray[i].ToString());
				}
			}
			return stringBuilder.ToString();
		}
	}
}
