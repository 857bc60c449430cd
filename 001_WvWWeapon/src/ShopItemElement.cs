/*
 * One row linking a shop number to one shop item number.
 */
using UnityEngine;

public class ShopItemElement
{
	public int shopNo;
	public int shopItemNo;

	public ShopItemElement()
	{
	}
}
