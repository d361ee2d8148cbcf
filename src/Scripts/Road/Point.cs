/*
 * A road node with a position, integer links, a weight and a property. Objects scans every
 * InteractableObject for those on this node, and Danger sums their DangerWeight, so both make a
 * full pass on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Interactable;
using UnityEngine;

namespace game
{
    [Serializable]
    public class Point
    {
        public Vector3 Position;
        public List<int> Links = new List<int>();
        public float Weight;
        public string Property;

        public IEnumerable<InteractableObject> Objects => InteractableObject.All.Where(io => io.RoadPoint == this);

        public int Danger => Objects.Sum(io => io.DangerWeight);
    }
}
