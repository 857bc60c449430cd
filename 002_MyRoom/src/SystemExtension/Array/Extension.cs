/*
 * Returns a shuffled copy of an array through the out parameter using a Fisher–Yates pass, so the
 * source array keeps its order.
 */
using System;

namespace SystemExtension.Array
{
    public static class Extension
    {
        public static void Shuffle<T>(out T[] array, T[] src)
        {
            array = (T[])src.Clone();
    
            if (array.Length <= 1)
                return;
    
            var n = array.Length;

            T tmp;
            while (n > 1) {
                var n2 = n - 1;
                // Range excludes n here, so j lies in 0..n-1 and may equal n2.
                var j = UnityEngine.Random.Range(0, n);
                tmp = array[n2];
                array[n2] = array[j];
                array[j] = tmp;
                n--;
            }
        }
    }
}
