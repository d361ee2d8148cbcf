/*
 * A pig builds its patrol route from the points of its Graph component, turned from local to world
 * space and snapped to the nearest waypoints, and walks it with NpcWaypointsMoveBehavior. Handling
 * an interaction makes it stand idle. Cancelling resumes the walk with a new behavior, so it
 * starts again from the first point. Reset reruns the whole setup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    public class Pig : CharacterController
    {
        public NpcMoveSettings MoveSettings;
        public bool IsEnchantedWorker;
        [HideInInspector]
        public Interactable.InteractableObject InteractableObject;
        private readonly List<Point> _moveWaypoints = new List<Point>();

        private void Start()
        {
            // Clearing first lets Start run again through Reset without doubling the route.
            _moveWaypoints.Clear();
            GetComponent<Graph>().Points.ForEach(p =>
                _moveWaypoints.Add(CWaypoints.Instance.GetNearPoint(transform.TransformPoint(p.Point))));
            InteractableObject = GetComponent<Interactable.InteractableObject>();
            // Removing each handler before adding it keeps it registered only once when Start runs
            // again.
            InteractableObject.HandleInteractionDelegates.Remove(OnHandleInteraction);
            InteractableObject.CancelInteractionDelegates.Remove(OnCancelInteraction);
            InteractableObject.HandleInteractionDelegates.Add(OnHandleInteraction);
            InteractableObject.CancelInteractionDelegates.Add(OnCancelInteraction);
            StateMachine.SetState(new NpcWaypointsMoveBehavior(this, _moveWaypoints, MoveSettings));
        }

        private void OnCancelInteraction()
        {
            StateMachine.SetState(new NpcWaypointsMoveBehavior(this, _moveWaypoints, MoveSettings));
        }

        private void OnHandleInteraction()
        {
            StateMachine.SetState(new StandIdleState(this));
        }

        public void SetTransformToZeroPoint()
        {
            transform.localPosition = Vector3.zero;
        }

        public void Reset()
        {
            Start();
        }
    }
}
