/*
 * Keeps a living armor idle in EmptyState until MoveToPoint sends it to the last of its
 * Graph-derived road waypoints, passing a delay of 1; with no waypoints the call does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Interactable;
using UnityEngine;
using UnityEngine.Events;

namespace game {
    public class LivingArmor : CharacterController {
        public readonly List<Point> MoveWaypoints = new List<Point>();
        
        private void Start() {
            GetComponent<Graph>()?.Points.ForEach(p => MoveWaypoints.Add(
                CWaypoints.Instance.GetNearPoint(transform.TransformPoint(p.Point))));

            StateMachine.SetState(new EmptyState());

            StartRotation = Quaternion.Euler(0, -90, 35.7f);
        }

        public void MoveToPoint() {
            if (MoveWaypoints.Count > 0) {
                StateMachine.SetState(new MoveToPointState(this, MoveWaypoints.Last(), 1, false));
            }
        }
    }
}
