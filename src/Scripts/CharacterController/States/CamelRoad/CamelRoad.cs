/*
 * Drives a camel that walks a road: on Start it builds MoveWaypoints from the road point nearest
 * to itself, then the road point nearest to each Graph point after moving that point from local to
 * world space, and it waits in EmptyState. A worker arriving at its InteractableObject puts it
 * into CamelMoveState. While it is in that state, any enemy within ThreatRadius switches it to
 * CamelScaredState.
 */
using System.Collections.Generic;
using Interactable;
using UnityEngine;

namespace game
{
    public class CamelRoad : CharacterController
    {
        public float ThreatRadius = 1.5f;
        public List<Vector3> RestWaypoints = new List<Vector3>();

        [HideInInspector] public int CurrentWaypointIndex;
        [HideInInspector] public InteractableObject InteractableObject;
        public readonly List<Point> MoveWaypoints = new List<Point>();

        private void Start()
        {
            MoveWaypoints.Add(CWaypoints.Instance.GetNearPoint(transform.position));
            GetComponent<Graph>()?.Points.ForEach(p =>
                MoveWaypoints.Add(CWaypoints.Instance.GetNearPoint(transform.TransformPoint(p.Point))));
            InteractableObject = GetComponent<InteractableObject>();
            InteractableObject.WorkerArrivedDelegates.Add(w => StateMachine.SetState(new CamelMoveState(this)));
            StateMachine.SetState(new EmptyState());
        }

        private void Update()
        {
            // The check runs only while moving, so the scared state is set once: after the switch
            // this test no longer matches.
            if (StateMachine.CurrentState is CamelMoveState &&
                UnitController.GetEnemiesInAZone(transform.position, ThreatRadius).Count > 0)
            {
                StateMachine.SetState(new CamelScaredState(this));
            }
        }
    }
}
