using System;
using UnityEngine;

namespace game
{
    [Serializable]
    public class GraphPoint
    {
        /// <summary>In the local space of the graph's object.</summary>
        public Vector3 Point;
    }
}
