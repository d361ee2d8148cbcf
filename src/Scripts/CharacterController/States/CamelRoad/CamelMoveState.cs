/*
 * Escorts a camel along its MoveWaypoints one leg at a time and checks each leg of the road for
 * danger before taking it. A blocked leg turns the blocking objects red and sends the camel to its
 * nearest rest waypoint, or leaves it in place when there is none, then parks it in EmptyState.
 * Reaching the last waypoint adds one escorted caravan to an award's progress and disables the
 * camel.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using game;
using Interactable;
using UnityEngine;

namespace game {
    public class CamelMoveState : BaseState {
        private readonly CamelRoad _camelRoad;
        private CWaypoints _road;

        public CamelMoveState(CamelRoad camelRoad) {
            _camelRoad = camelRoad;
            _road = CWaypoints.Instance;
        }

        public override IEnumerator Tick() {
            // Runs while a next waypoint exists; with three waypoints and index 0, it takes the
            // legs to indices 1 and 2.
            while (_camelRoad.CurrentWaypointIndex < _camelRoad.MoveWaypoints.Count - 1) {
                var nextPoint = _camelRoad.MoveWaypoints[_camelRoad.CurrentWaypointIndex + 1];
                var nearPoint = _road.GetNearPoint(nextPoint.Position);

                var dangerPoint = _road.GetRoadDangerousPoint(_camelRoad.CurrentRoadPoint, nearPoint, false);
                if (dangerPoint != null) {
                    var backupPoint = _camelRoad.RestWaypoints.OrderBy(p =>
                        Vector3.Distance(p,
                            _camelRoad.CurrentRoadPoint.Position)).FirstOrDefault();
                    foreach (var obj in dangerPoint.Objects) {
                        obj.MainImage.HighlightRed();
                    }

                    // FirstOrDefault yields Vector3.zero for an empty RestWaypoints list, so zero
                    // is read here as having no rest point.
                    if (backupPoint == Vector3.zero) {
                        _camelRoad.StopMoving();
                        _camelRoad.RotateFace();
                        _camelRoad.StateMachine.SetState(new EmptyState());
                        yield break;
                    } else {
                        yield return _camelRoad.MoveStraightToPoint(backupPoint, false);
                        _camelRoad.StopMoving();
                        _camelRoad.RotateFace();
                        _camelRoad.StateMachine.SetState(new EmptyState());
                        yield break;
                    }
                }
                else {
                    // The index moves forward before the move, so it already names the waypoint
                    // being walked to; the second argument is false only on the leg to the final
                    // waypoint.
                    _camelRoad.CurrentWaypointIndex++;
                    yield return _camelRoad.MoveToPoint(nearPoint,
                        _camelRoad.CurrentWaypointIndex != _camelRoad.MoveWaypoints.Count - 1);
                }
            }
            
            GameController.Instance.GetAwardsController().AddAwardCollectableProgress(
                AwardCollectableType.ESCORT_X_CARAVANS, 1);
            
            _camelRoad.StateMachine.SetState(new InvisibleDisabledState(_camelRoad));
        }

        public override void OnStateEnter() {
            _camelRoad.Speed = 1f;
        }
    }
}
