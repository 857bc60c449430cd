/*
 * Adds an entry to a CompactDictionary only when its key is absent, reporting whether it was
 * added.
 */
using PaidShop;

namespace GachaDirection
{
	public static class DictionaryExtension
	{
		public static bool AddUnique<TKey, TValue>(this CompactDictionary<TKey, TValue> dic, TKey key, TValue value)
		{
			if (dic.ContainsKey(key))
			{
				return false;
			}

			dic[key] = value;
			
			return true;
		}
	}
}
