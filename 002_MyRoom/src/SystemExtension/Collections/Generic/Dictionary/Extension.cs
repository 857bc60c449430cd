/*
 * Gives Dictionary helpers that snapshot keys or values into arrays, read with a default fallback,
 * and add or overwrite entries without duplicate-key exceptions.
 */
using System.Collections.Generic;

namespace SystemExtension.Collections.Generic.Dictionary
{
    public static class Extension
    {
        /// <summary>
        /// Copies into a new array, so later dictionary edits don't change the result.
        /// </summary>
        public static ValueT[] GetValues<KeyT, ValueT>(this Dictionary<KeyT, ValueT> instance)
        {
    		var copy = instance.Values;
    		var values = new List<ValueT>();
    		foreach (var value in copy) {
    			values.Add(value);
    		}
    		return values.ToArray();
        }
        
        public static KeyT[] GetKeys<KeyT, ValueT>(this Dictionary<KeyT, ValueT> instance)
        {
    		var copy = instance.Keys;
    		var keys = new List<KeyT>();
    		foreach (var key in copy) {
    			keys.Add(key);
    		}
    		return keys.ToArray();
        }

        /// <summary>
        /// A missing key and a stored default both return default, so callers can't tell them
        /// apart.
        /// </summary>
        public static ValueT TryGetValue<KeyT, ValueT>(this Dictionary<KeyT, ValueT> instance, KeyT key) 
        {
            if(!instance.TryGetValue(key, out var value))
                return default;

            return value;
        }

        /// <summary>
        /// On a miss a new ValueT is stored first, so a returned reference-type object is the
        /// stored one.
        /// </summary>
        public static ValueT TryCreateKey<KeyT, ValueT>(this Dictionary<KeyT, ValueT> instance, KeyT key) where ValueT : new() 
        {
            if(!instance.ContainsKey(key))
                instance.Add(key, new ValueT());
    		
    		return instance[key];
        }
    
        /// <summary>
        /// Overwrites an existing value where a plain Add would throw.
        /// </summary>
        public static void TryAddValue<KeyT, ValueT>(this Dictionary<KeyT, ValueT> instance, KeyT key, ValueT add) 
        {
            if (instance.ContainsKey(key)) {
    			instance[key] = add;
    			return;
    		}
            instance.Add(key, add);
        }
    }
}
