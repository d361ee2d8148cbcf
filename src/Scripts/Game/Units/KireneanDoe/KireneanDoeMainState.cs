/*
 * Brings a doe from the spawn position of its current point config to a waiting waypoint. It holds
 * there while the road to the target field is dangerous, then walks to the field, faces it, locks
 * the field's mouse interaction and plays "eat". The config is read once in the constructor from
 * CurrentPointIndex, so changing the index later affects only states built afterwards. On exit, if
 * the lock is still set, it releases it and puts the field into its "blocked" state.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class KireneanDoeMainState : BaseState
    {
        private readonly KireneanDoe _doe;
        private readonly KireneanDoePointConfig _config;
        private CWaypoints _waypoints;
        
        public KireneanDoeMainState(KireneanDoe doe)
        {
            _doe = doe;
            _config = _doe.PointsConfig[_doe.CurrentPointIndex];
            _waypoints = CWaypoints.Instance;
        }

        public override IEnumerator Tick()
        {
            _doe.SetCurrentPosition(_config.TargetSpawnPosition.position);
            // One frame passes after the teleport before the nearest waypoint is looked up and the
            // walk begins.
            yield return null;
            Point point = _waypoints.GetNearPoint(_config.TargetWaitPosition.position);
            yield return _doe.MoveToPoint(point);
            // This single check stops the doe and turns it to face forward before waiting. The
            // loop below then re-checks once per second until there is no dangerous point between
            // the doe's road point and the field's.
            if (_waypoints.GetRoadDangerousPoint(_doe.CurrentRoadPoint, _config.TargetField.RoadPoint) != null)
            {
                _doe.StopMoving();
                _doe.RotateFace();
            }
            while (_waypoints.GetRoadDangerousPoint(_doe.CurrentRoadPoint, _config.TargetField.RoadPoint) != null)
            {
                yield return new WaitForSeconds(1);
            }
            yield return null;
            yield return _doe.MoveToPoint(_config.TargetField.RoadPoint);
            _doe.SetDirection(_config.TargetField.transform.position, false);
            // The field's interaction is cancelled and locked. OnStateExit tests InteractionLock
            // to decide whether this has to be undone.
            _config.TargetField.CancelInteraction();
            _config.TargetField.MouseEvents.IsInteractionDisabled = true;
            _config.TargetField.MouseEvents.InteractionLock = true;
            _doe.Animator.Play("eat");
        }

        public override void OnStateExit()
        {
            // The lock is undone only when it is set, so leaving before the doe reached the field
            // changes neither the field's flags nor its state.
            if (_config.TargetField.MouseEvents.InteractionLock)
            {
                _config.TargetField.MouseEvents.InteractionLock = false;
                _config.TargetField.MouseEvents.IsInteractionDisabled = false;
                _config.TargetField.StatesApi.SetStateByName("blocked");
            }
        }
    }
}
