using System.Collections.Generic;

/// <summary>
/// Dictionary whose Keys and Values are handed out as lists and whose pairs are walked through
/// GenericDictionaryExtention.GetEnumerable.
/// </summary>
public class CompactDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
	public CompactDictionary()
	{
	}

	public CompactDictionary(int capacity) : base(capacity)
	{
	}

	public new GenericDictionaryExtention.MyCollection<TKey> Keys
	{
		get { return new GenericDictionaryExtention.MyCollection<TKey>(base.Keys); }
	}

	public new GenericDictionaryExtention.MyCollection<TValue> Values
	{
		get { return new GenericDictionaryExtention.MyCollection<TValue>(base.Values); }
	}

	public GenericDictionaryExtention.Enumerable<TKey, TValue> GetEnumerable()
	{
		return GenericDictionaryExtention.GetEnumerable(this);
	}
}
