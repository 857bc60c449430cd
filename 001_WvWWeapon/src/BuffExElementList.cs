using System.Collections.Generic;

/// <summary>
/// The effects of one extra buff: every BuffExData row that carries the buff's id, in table order.
/// </summary>
public class BuffExElementList
{
	public int id;
	public List<BuffExElement> list = new List<BuffExElement>();

	public BuffExElementList(int id)
	{
		this.id = id;
	}
}
