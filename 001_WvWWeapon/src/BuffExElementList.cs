using System.Collections.Generic;

/// <summary>
/// Every BuffExData row that shares one id: the effects one extra buff gives together.
/// </summary>
public class BuffExElementList
{
	public int id;
	public List<BuffExElement> list = new List<BuffExElement>();
}
