/*
 * Keeps untyped values keyed by ParameterType in one static dictionary. Set overwrites existing
 * values, and Get throws KeyNotFoundException for unset or cleared keys.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Torrelix.AutoGuide
{
    public static class GlobalParameter
    {
        static Dictionary<ParameterType, object> globalParameters = new Dictionary<ParameterType, object>();

        public static void Clear()
        {
            globalParameters.Clear();
        }

        public static void Set(ParameterType key, object value)
        {
            globalParameters[key] = value;
        }

        public static object Get(ParameterType key)
        {
            return globalParameters[key];
        }
    }
}
