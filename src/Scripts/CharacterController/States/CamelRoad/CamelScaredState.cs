/*
 * Sends a frightened camel back to its first waypoint at speed 4, then stops it, calls RotateFace
 * and parks it in EmptyState.
 */
using System.Collections;
using System.Collections.Generic;
using game;
using UnityEngine;

namespace game {
    public class CamelScaredState : BaseState {
        private readonly CamelRoad _camelRoad;
        private List<CWaypoints> _caravanWaypoints;

        public CamelScaredState(CamelRoad camelRoad) {
            _camelRoad = camelRoad;
        }

        public override IEnumerator Tick() {
            yield return _camelRoad.MoveToPoint(_camelRoad.MoveWaypoints[0], false);
            _camelRoad.StopMoving();
            _camelRoad.RotateFace();
            _camelRoad.StateMachine.SetState(new EmptyState());
        }

        public override void OnStateEnter() {
            // Entry cancels any interaction in progress and rewinds the route index to 0, so a
            // later CamelMoveState starts the route over; exit restores the normal speed.
            _camelRoad.InteractableObject.CancelInteraction();
            _camelRoad.CurrentWaypointIndex = 0;
            _camelRoad.Speed = 4f;
        }

        public override void OnStateExit() {
            _camelRoad.ResetSpeed();
        }
    }
}
