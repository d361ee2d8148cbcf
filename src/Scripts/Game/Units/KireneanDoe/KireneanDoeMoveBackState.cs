/*
 * Walks the doe back to the waypoint nearest its current spawn position, advances
 * CurrentPointIndex and hands control to a new main state. Mouse interaction on the doe itself is
 * disabled and locked on enter and released on exit.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class KireneanDoeMoveBackState : BaseState
    {
        private readonly KireneanDoe _doe;
        private readonly KireneanDoePointConfig _config;

        public KireneanDoeMoveBackState(KireneanDoe doe)
        {
            _doe = doe;
            _config = _doe.PointsConfig[_doe.CurrentPointIndex];
        }

        public override IEnumerator Tick()
        {
            yield return _doe.MoveToPoint(CWaypoints.Instance.GetNearPoint(_config.TargetSpawnPosition.position));
            // The index is raised before the new main state is built, because that state's
            // constructor reads PointsConfig at this index.
            _doe.CurrentPointIndex++;
            _doe.StateMachine.SetState(new KireneanDoeMainState(_doe));
        }

        public override void OnStateEnter()
        {
            _doe.InteractableObject.MouseEvents.IsInteractionDisabled = true;
            _doe.InteractableObject.MouseEvents.InteractionLock = true;
        }

        public override void OnStateExit()
        {
            _doe.InteractableObject.MouseEvents.InteractionLock = false;
            _doe.InteractableObject.MouseEvents.IsInteractionDisabled = false;
        }
    }
}
