/*
 * A list of local-space points that CEnemy and CamelRoad turn into road waypoints.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    public class Graph : MonoBehaviour
    {
        public List<GraphPoint> Points = new List<GraphPoint>();
    }
}
