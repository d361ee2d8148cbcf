/*
 * Resource counts keyed by sprite, with add, subtract and copy. Adding to a missing key starts
 * from 0. Subtracting never removes keys and can push counts below zero, and IsEmpty treats
 * all-zero counts as empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
    [Serializable]
    public class ResourceList : Dictionary<Sprite, int>
    {
        public ResourceList()
        {
        }

        /// <summary>
        /// A null source gives an empty list.
        /// </summary>
        public ResourceList(ResourceList other) : base(other ?? new ResourceList())
        {
        }

        public void AddResource(Sprite sprite, int count)
        {
            TryGetValue(sprite, out var current);
            // For example, {wood 3} plus wood 2 gives 5, and stone 2 with no stone entry gives 2.
            this[sprite] = current + count;
        }

        public ResourceList Copy()
        {
            // Entries are copied into a new dictionary, but the sprite keys are the same objects.
            return new ResourceList(this);
        }

        public void AddResourceList(ResourceList other)
        {
            foreach (var pair in other)
            {
                AddResource(pair.Key, pair.Value);
            }
        }

        public void RemResourceList(ResourceList other)
        {
            foreach (var pair in other)
            {
                // For example, {wood 5} minus {wood 5} leaves a wood entry of 0.
                AddResource(pair.Key, -pair.Value);
            }
        }

        public bool IsEmpty()
        {
            // An empty dictionary also counts as empty.
            return Values.All(count => count == 0);
        }
    }
}
