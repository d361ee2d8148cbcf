/*
 * Random picks from a list using UnityEngine.Random: either one element, or count elements drawn
 * independently so that repeats can occur.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CardGame
{
    public static class ListExtensions
    {
        public static T SelectRandom<T>(this List<T> list)
        {
            // The integer Range excludes its maximum, so the index runs from 0 to Count - 1. An
            // empty list throws.
            return list[Random.Range(0, list.Count)];
        }

        public static List<T> SelectRandomNonDistinct<T>(this List<T> list, int count)
        {
            var picks = new List<T>(count);
            for (var i = 0; i < count; i++)
            {
                picks.Add(list.SelectRandom());
            }

            return picks;
        }
    }
}
