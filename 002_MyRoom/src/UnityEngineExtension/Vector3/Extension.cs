/*
 * Drops z from a Vector3, returning its x and y as a Vector2.
 */
using UnityEngine;

namespace UnityEngineExtension.Vector3
{
    public static class Extension
    {
        public static Vector2 ToVector2(this UnityEngine.Vector3 instance)
        {
            return new Vector2(instance.x, instance.y);
        }
    }
}
