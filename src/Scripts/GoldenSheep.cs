/*
 * Turns a golden sheep's interaction states into movement: each new current state of its
 * InteractableObject sends it to the next route waypoint, and finishing all states sends it away
 * through GoldenSheepFinalState. Route waypoints come from an optional Graph component, converted
 * to world space and snapped to the nearest road point.
 */
using System.Collections.Generic;
using System.Linq;
using Interactable;
using UnityEngine;
using UnityEngine.Events;

namespace game {
    public class GoldenSheep : CharacterController {
        public readonly List<Point> MoveWaypoints = new List<Point>();
        [HideInInspector]
        public InteractableObject InteractableObject;

        private int _currentWaypointIndex;
        public Transform placeToGo;
        private void Start() {
            GetComponent<Graph>()?.Points.ForEach(p => MoveWaypoints.Add(
                CWaypoints.Instance.GetNearPoint(transform.TransformPoint(p.Point))));

            InteractableObject = GetComponent<InteractableObject>();
            InteractableObject.WorkerArrivedDelegates.Add(worker => {
                SetDirection(worker.CharacterController.transform.position, false);
            });
            InteractableObject.StatesApi.OnNewCurrentState.AddListener(OnStateCompleted);
            InteractableObject.StatesApi.OnAllStatesFinished.AddListener(() => {
                StateMachine.SetState(new GoldenSheepFinalState(this));
            });
            
            StateMachine.SetState(new StandIdleState(this));
        }

        private void OnStateCompleted() {
            // Any state change after the route is used up is ignored; with two waypoints, only the
            // first two changes move the sheep.
            if (_currentWaypointIndex < MoveWaypoints.Count) {
                StateMachine.SetState(new GoldenSheepMoveState(this, MoveWaypoints[_currentWaypointIndex]));
                _currentWaypointIndex += 1;
            }
        }

        private void OnStateCompleted(StateInfo arg0) {
            OnStateCompleted();
        }
    }
}
