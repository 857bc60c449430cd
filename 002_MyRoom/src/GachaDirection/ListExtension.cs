using System;
using System.Collections.Generic;

namespace GachaDirection
{
	public static class ListExtension
	{
		public static bool AddUnique<T>(this List<T> dic, T value)
		{
			if (dic.Contains(value))
			{
				return false;
			}

			// Appends only when Contains, a linear equality scan, finds no equal item.
			dic.Add(value);
			
			return true;
		}
	}
}
