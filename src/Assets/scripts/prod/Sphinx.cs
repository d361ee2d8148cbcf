/*
 * Moves a character along a fixed list of waypoints, one step for each event of its interactable
 * object. Both new-state and all-states-finished events start a flight toward the next waypoint.
 */
using UnityEngine;

namespace game
{
    public class Sphinx : CharacterController
    {
        [HideInInspector] public Interactable.InteractableObject InteractableObject;
        public readonly System.Collections.Generic.List<Point> MoveWaypoints = new System.Collections.Generic.List<Point>();
        protected int _currentWaypointIndex = 0;

        void Start()
        {
            // The ?. skips the whole loop when no Graph is attached, which leaves MoveWaypoints
            // empty so no flight ever starts.
            GetComponent<Graph>()?.Points.ForEach(p =>
            {
                // Graph points are local, so each is moved into world space and snapped to the
                // nearest waypoint.
                MoveWaypoints.Add(CWaypoints.Instance.GetNearPoint(transform.TransformPoint(p.Point)));
            });
            InteractableObject = GetComponent<Interactable.InteractableObject>();
            InteractableObject.StatesApi.OnNewCurrentState.AddListener(OnStateCompleted);
            InteractableObject.StatesApi.OnAllStatesFinished.AddListener(OnStateCompleted);
            StateMachine.SetState(new EmptyState());
            
            StartRotation = Quaternion.Euler(0, -90, 35.7f);
        }

        protected virtual void OnStateCompleted()
        {
            // Once the index reaches the count, later events are ignored; with 3 waypoints only
            // the first 3 events start flights.
            if (_currentWaypointIndex < MoveWaypoints.Count)
            {
                StateMachine.SetState(new SphinxFlyState(this, MoveWaypoints[_currentWaypointIndex]));
                _currentWaypointIndex++;
            }
        }

        private void OnStateCompleted(Interactable.StateInfo arg0)
        {
            OnStateCompleted();
        }
    }
}
