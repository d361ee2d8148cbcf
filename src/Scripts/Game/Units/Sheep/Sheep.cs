/*
 * Sheep NPC that wanders its own waypoint loop until a worker herds it into a free paddock managed
 * by the parent SheepsController. Start snaps the Graph's points to the waypoint grid, registers
 * the interaction callbacks on its InteractableObject, and begins wandering. Each time an
 * interaction is attempted, the current state and the free paddocks decide whether it may start.
 * SetState lets states and other code switch the sheep's behaviour by name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    public class Sheep : CharacterController
    {
        public NpcMoveSettings MoveSettings;
        public bool CanFreePaddock;
        [HideInInspector]
        public Interactable.InteractableObject InteractableObject;
        public readonly List<Point> MoveWaypoints = new List<Point>();
        [HideInInspector]
        public SheepsController SheepsController;

        /// <summary>
        /// Only two names are handled; any other string leaves the state unchanged. The
        /// move-to-paddock case takes whatever GetFreePaddock returns for this sheep.
        /// </summary>
        public void SetState(string stateName)
        {
            switch (stateName)
            {
                case nameof(SheepMoveToPaddockState):
                    SheepPaddock sheepPaddock = SheepsController.GetFreePaddock(this);
                    StateMachine.SetState(new SheepMoveToPaddockState(this, sheepPaddock));
                    break;
                // Before the sheep wanders again, the interactable is put back to its "paddock"
                // state; this step is skipped when it is already in that state.
                case "SheepMoveBehavior":
                    if (InteractableObject.StatesApi.CurrentStateData.StateName != "paddock")
                    {
                        InteractableObject.StatesApi.SetStateByName("paddock");
                    }

                    StateMachine.SetState(new NpcWaypointsMoveBehavior(this, MoveWaypoints, MoveSettings));
                    break;
            }
        }

        private void Start()
        {
            SheepsController = GetComponentInParent<SheepsController>();
            GetComponent<Graph>().Points.ForEach(p => MoveWaypoints.Add(CWaypoints.Instance.GetNearPoint(transform.TransformPoint(p.Point))));
            InteractableObject = GetComponent<Interactable.InteractableObject>();
            InteractableObject.HandleInteractionDelegates.Add(OnHandleInteraction);
            InteractableObject.CancelInteractionDelegates.Add(OnCancelInteraction);
            InteractableObject.InteractionAllowedChecks.Add(SheepInteractionAllowed);
            InteractableObject.WorkerArrivedDelegates.Add(OnWorkerArrived);
            StateMachine.SetState(new NpcWaypointsMoveBehavior(this, MoveWaypoints, MoveSettings));
        }

        /// <summary>
        /// Inside a paddock the answer is simply CanFreePaddock. Otherwise a free paddock must
        /// exist and the sheep must be wandering. When no paddock is free, the paddocks are
        /// highlighted and the interaction is refused.
        /// </summary>
        private bool SheepInteractionAllowed()
        {
            if (StateMachine.CurrentState.GetType() == typeof(SheepPaddockState))
            {
                return CanFreePaddock;
            }

            SheepPaddock sheepPaddock = SheepsController.GetFreePaddock(this);
            bool isAllowedMove = sheepPaddock != null && (StateMachine.CurrentState.GetType() == typeof(SheepPaddockState) || StateMachine.CurrentState.GetType() == typeof(NpcWaypointsMoveBehavior));
            if (sheepPaddock == null)
            {
                SheepsController.HighlightPaddocks();
            }
            return isAllowedMove;
        }

        private void OnCancelInteraction()
        {
            // A cancelled interaction sends the sheep back to wandering its waypoints.
            StateMachine.SetState(new NpcWaypointsMoveBehavior(this, MoveWaypoints, MoveSettings));
        }

        /// <summary>
        /// A paddock can fill up while the worker walks over, so availability is checked again on
        /// arrival, and the interaction is cancelled if no paddock is left.
        /// </summary>
        private void OnWorkerArrived(IWorker worker)
        {
            if (SheepsController.GetFreePaddock(this) == null)
            {
                InteractableObject.CancelInteraction();
            }
        }

        /// <summary>
        /// While a worker handles it, the sheep stands idle.
        /// </summary>
        private void OnHandleInteraction()
        {
            StateMachine.SetState(new StandIdleState(this));
        }
    }
}
