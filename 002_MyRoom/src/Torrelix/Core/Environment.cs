/*
 * Fixed settings: a ping send interval of 10 and inheriting off.
 */
using UnityEngine;

namespace Torrelix.Core
{
    public class Environment
    {
        public const float pingSendInterval = 10f;

        public static bool isInheriting => false;
    }
}
