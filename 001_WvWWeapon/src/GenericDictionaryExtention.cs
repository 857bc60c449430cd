using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Dictionary calls written as static calls, and the list and pair walk types they hand out. The
/// walk is over a copy of the pairs, so the dictionary may change while it runs.
/// </summary>
public static class GenericDictionaryExtention
{
	/// <summary>
	/// Adds the pair where the key is missing; a key already held keeps its value (the equipment
	/// change window fills its unset texts with empty ones after setting the others).
	/// </summary>
	public static void Add<TKey, TValue>(IDictionary<TKey, TValue> dic, TKey key, TValue value)
	{
		if (!dic.ContainsKey(key))
		{
			dic.Add(key, value);
		}
	}

	public static void Clear<TKey, TValue>(IDictionary<TKey, TValue> dic)
	{
		dic.Clear();
	}

	public static bool ContainsKey<TKey, TValue>(IDictionary<TKey, TValue> dic, TKey key)
	{
		return dic.ContainsKey(key);
	}

	public static bool Remove<TKey, TValue>(IDictionary<TKey, TValue> dic, TKey key)
	{
		return dic.Remove(key);
	}

	public static bool TryGetValue<TKey, TValue>(IDictionary<TKey, TValue> dic, TKey key, out TValue value)
	{
		return dic.TryGetValue(key, out value);
	}

	public static Enumerable<TKey, TValue> GetEnumerable<TKey, TValue>(IDictionary<TKey, TValue> dic)
	{
		return new Enumerable<TKey, TValue>(new List<KeyValuePair<TKey, TValue>>(dic));
	}

	/// <summary>
	/// Keys or values of a dictionary, copied when taken.
	/// </summary>
	public class MyCollection<T> : List<T>
	{
		public MyCollection(IEnumerable<T> items) : base(items)
		{
		}
	}

	public struct Enumerable<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
	{
		private List<KeyValuePair<TKey, TValue>> pairs;

		public Enumerable(List<KeyValuePair<TKey, TValue>> pairs)
		{
			this.pairs = pairs;
		}

		public Enumerator<TKey, TValue> GetEnumerator()
		{
			return new Enumerator<TKey, TValue>(pairs);
		}

		IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
		{
			return GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public struct Enumerator<TKey, TValue> : IEnumerator<KeyValuePair<TKey, TValue>>
	{
		private List<KeyValuePair<TKey, TValue>> pairs;
		private int index;

		public Enumerator(List<KeyValuePair<TKey, TValue>> pairs)
		{
			this.pairs = pairs;
			this.index = -1;
		}

		public KeyValuePair<TKey, TValue> Current
		{
			get { return pairs[index]; }
		}

		object IEnumerator.Current
		{
			get { return Current; }
		}

		public bool MoveNext()
		{
			index++;
			return index < pairs.Count;
		}

		public void Reset()
		{
			index = -1;
		}

		public void Dispose()
		{
		}
	}
}
