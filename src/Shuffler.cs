/*
 * Shuffles in place with a Fisher–Yates swap, using System.Random for the generic list extension
 * and UnityEngine.Random for int arrays.
 */
using System.Collections.Generic;
using UnityEngine;

internal static class Shuffler
{
    private static readonly System.Random rnd = new System.Random();

    public static void Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            var k = (rnd.Next(0, n)) % n;
            --n;
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public static void Shuffle(int[] array)
    {
        for (int i = 0; i < array.Length; i++)
        {
            int x = array[i];
            // The int overload of Random.Range excludes its upper bound, so j runs from i to
            // Length - 1 and an element may stay where it is.
            int j = Random.Range(i, array.Length);
            array[i] = array[j];
            array[j] = x;
        }
    }
}
