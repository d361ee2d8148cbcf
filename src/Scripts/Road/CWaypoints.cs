/*
 * Holds the road graph of waypoints and answers questions on it: nearest point, shortest path, the
 * first dangerous point on a route, and free points. Each search runs Dijkstra in Distances, with
 * straight-line lengths as edge costs and with neighbours taken from Links in both directions.
 * When danger is avoided, a road point whose interactable objects have a positive summed
 * DangerWeight is not entered, except the start and end while skipEnds holds.
 */
using System.Collections.Generic;
using System.Linq;
using Interactable;
using UnityEngine;

namespace game
{
    public class CWaypoints : MonoBehaviour
    {
        private static CWaypoints _instance;

        public List<Point> Points = new List<Point>();

        /// <summary>
        /// Searches the scene when no instance has woken yet or the stored one was destroyed; Awake
        /// replaces it.
        /// </summary>
        public static CWaypoints Instance => _instance ? _instance : _instance = FindObjectOfType<CWaypoints>();

        private void Awake()
        {
            _instance = this;
        }

        /// <summary>
        /// Squared distances order points the same as real ones; an empty list gives null.
        /// </summary>
        public Point GetNearPoint(Vector3 position)
        {
            Point nearest = null;
            var best = float.MaxValue;
            foreach (var p in Points)
            {
                var d = (p.Position - position).sqrMagnitude;
                if (d < best)
                {
                    best = d;
                    nearest = p;
                }
            }

            return nearest;
        }

        public List<Point> GetPath(Vector3 from, Point to)
        {
            return GetPath(GetNearPoint(from), to);
        }

        public List<Point> GetPath(Point from, Point to)
        {
            // Tries a danger-avoiding path first, then any path; if neither exists, or an end is
            // null, the result is an empty list, not null.
            return FindPath(from, to, true) ?? FindPath(from, to, false) ?? new List<Point>();
        }

        /// <summary>
        /// Gives null when a safe path exists or the points aren't connected; otherwise the first
        /// point on the unrestricted path with positive Danger. With skipEnds false, the ends count
        /// too and a dangerous start is returned at once.
        /// </summary>
        public Point GetRoadDangerousPoint(Point from, Point to, bool skipEnds = true)
        {
            if (from == null || to == null)
            {
                return null;
            }

            if (!skipEnds && from.Danger > 0)
            {
                return from;
            }

            if (FindPath(from, to, true, skipEnds) != null)
            {
                return null;
            }

            return FindPath(from, to, false)?.FirstOrDefault(p => Counts(p, from, to, skipEnds) && p.Danger > 0);
        }

        public Point GetRandomFreePoint(Point from, bool ignoreDanger = false)
        {
            // Candidates are free points reachable from the start, through safe points only unless
            // ignoreDanger is set, and never the start itself; null if none qualify.
            var distances = Distances(from, !ignoreDanger);
            var free = Points.Where(p => p != from && distances.ContainsKey(p) && IsFree(p)).ToList();
            return free.Count == 0 ? null : free[Random.Range(0, free.Count)];
        }

        public List<Point> GetClosestFreePointsTo(Point point, int count)
        {
            // Ignores links and danger, ranking by straight-line distance, so the result can
            // include the given point when it is free.
            return Points.Where(IsFree).OrderBy(p => (p.Position - point.Position).sqrMagnitude).Take(count).ToList();
        }

        public void MarkAllReachablePointFrom(Point point)
        {
            var distances = Distances(point, true);
            foreach (var p in Points)
            {
                // Unreachable points get float.MaxValue as their weight.
                p.Weight = distances.TryGetValue(p, out var d) ? d : float.MaxValue;
            }
        }

        private static bool IsFree(Point p)
        {
            return string.IsNullOrEmpty(p.Property) && !p.Objects.Any();
        }

        private static bool Counts(Point p, Point from, Point to, bool skipEnds)
        {
            return !skipEnds || (p != from && p != to);
        }

        /// <summary>
        /// Links hold indices into Points, and out-of-range ones are skipped. Points whose Links
        /// contain this point's index are neighbours too, so a point linked both ways is yielded
        /// twice.
        /// </summary>
        private IEnumerable<Point> Neighbours(Point p)
        {
            var index = Points.IndexOf(p);
            foreach (var i in p.Links.Where(i => i >= 0 && i < Points.Count))
            {
                yield return Points[i];
            }

            foreach (var other in Points.Where(o => o.Links.Contains(index)))
            {
                yield return other;
            }
        }

        private Dictionary<Point, float> Distances(Point from, bool avoidDanger, Point to = null, bool skipEnds = true,
            Dictionary<Point, Point> previous = null)
        {
            var distances = new Dictionary<Point, float>();
            if (from == null)
            {
                return distances;
            }

            var dangerous = avoidDanger
                ? new HashSet<Point>(InteractableObject.All.GroupBy(io => io.RoadPoint)
                    .Where(g => g.Sum(io => io.DangerWeight) > 0).Select(g => g.Key))
                : null;
            var open = new List<Point> {from};
            distances[from] = 0f;
            while (open.Count > 0)
            {
                // Taking the open point with the smallest distance keeps Dijkstra's order, so a
                // point's distance is final when it leaves the list and breaking at to keeps the
                // found path shortest.
                var current = open.OrderBy(p => distances[p]).First();
                open.Remove(current);
                if (current == to)
                {
                    break;
                }

                foreach (var next in Neighbours(current))
                {
                    // Dangerous neighbours are skipped, but the start and end stay enterable while
                    // skipEnds is true.
                    if (avoidDanger && dangerous.Contains(next) && Counts(next, from, to, skipEnds))
                    {
                        continue;
                    }

                    // Example: current at 3 and a neighbour 4 units away gives 7; a neighbour
                    // already known at 6 keeps its 6 and its previous link.
                    var d = distances[current] + Vector3.Distance(current.Position, next.Position);
                    if (distances.TryGetValue(next, out var known) && known <= d)
                    {
                        continue;
                    }

                    distances[next] = d;
                    if (previous != null)
                    {
                        previous[next] = current;
                    }

                    if (!open.Contains(next))
                    {
                        open.Add(next);
                    }
                }
            }

            return distances;
        }

        private List<Point> FindPath(Point from, Point to, bool avoidDanger, bool skipEnds = true)
        {
            if (from == null || to == null)
            {
                return null;
            }

            var previous = new Dictionary<Point, Point>();
            var distances = Distances(from, avoidDanger, to, skipEnds, previous);
            if (!distances.ContainsKey(to))
            {
                return null;
            }

            var path = new List<Point> {to};
            // Walks previous links back from the end. Every reached point but the start has an
            // entry, so the walk stops at from, and from == to gives a one-point path.
            while (path[0] != from)
            {
                path.Insert(0, previous[path[0]]);
            }

            return path;
        }
    }
}
