// Stand-in for Sebastian Lague's Bezier Path Creator (PathCreation): the path is the polyline through the
// points the host gives (world space); distances are measured along it.
using System.Collections.Generic;
using UnityEngine;

namespace PathCreation
{
    public class PathCreator : MonoBehaviour
    {
        public List<Vector3> Points = new List<Vector3>();

        public VertexPath path => new VertexPath(Points);
    }

    public class VertexPath
    {
        private readonly List<Vector3> _points;

        public VertexPath(List<Vector3> points) => _points = points;

        public float length
        {
            get
            {
                var total = 0f;
                for (var i = 1; i < _points.Count; i++) total += Vector3.Distance(_points[i - 1], _points[i]);
                return total;
            }
        }

        /// <summary>The point at a distance along the path; past the end it loops, as the real default does.</summary>
        public Vector3 GetPointAtDistance(float dst)
        {
            if (_points.Count == 0) return Vector3.zero;
            var total = length;
            if (total <= 0f) return _points[0];
            dst = Mathf.Repeat(dst, total);
            for (var i = 1; i < _points.Count; i++)
            {
                var segment = Vector3.Distance(_points[i - 1], _points[i]);
                if (dst <= segment) return Vector3.Lerp(_points[i - 1], _points[i], segment > 0 ? dst / segment : 0f);
                dst -= segment;
            }

            return _points[_points.Count - 1];
        }

        public float GetClosestDistanceAlongPath(Vector3 worldPoint)
        {
            float best = float.MaxValue, bestDistance = 0f, travelled = 0f;
            for (var i = 1; i < _points.Count; i++)
            {
                var a = _points[i - 1];
                var ab = _points[i] - a;
                var segment = ab.magnitude;
                var t = segment > 0 ? Mathf.Clamp01(Vector3.Dot(worldPoint - a, ab) / (segment * segment)) : 0f;
                var d = Vector3.Distance(worldPoint, a + ab * t);
                if (d < best)
                {
                    best = d;
                    bestDistance = travelled + t * segment;
                }

                travelled += segment;
            }

            return bestDistance;
        }
    }
}
