/*
 * At Start, the golem maps each point of its Graph from local to world space and snaps it to the
 * nearest road waypoint. It then walks to the last snapped point, or idles in EmptyState if the
 * graph has no points.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
    public class PaperGolem : CharacterController
    {
        public readonly List<Point> MoveWaypoints = new List<Point>();
        
        private void Start()
        {
            var graph = GetComponent<Graph>();
            if (graph.Points.Count>0)
            {
                graph?.Points.ForEach(p => MoveWaypoints.Add(CWaypoints.Instance.GetNearPoint(transform.TransformPoint(p.Point))));
                // Only the last waypoint becomes the move target, and the rest stay in
                // MoveWaypoints.
                StateMachine.SetState(new MoveToPointState(this, MoveWaypoints.Last(), 0.0f, false));
            }
            else
            {
                StateMachine.SetState(new EmptyState());
            }
            
            StartRotation = Quaternion.Euler(0, -90, 35.7f);
        }
    }
}
