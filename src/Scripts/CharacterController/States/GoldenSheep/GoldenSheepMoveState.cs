/*
 * Moves a golden sheep to one waypoint after a bleat, or out of the level when no waypoint is
 * given. With a target it walks there, stops, calls RotateFace and returns to StandIdleState, one
 * frame between each step; without one it heads for the point nearest placeToGo or the door point
 * and sets IsVisible to false while staying in this state.
 */
using System.Collections;
using game;
using Interactable;
using UnityEngine;

namespace game {
    public class GoldenSheepMoveState : BaseState {
        private readonly GoldenSheep _sheep;
        private readonly Point _targetPoint;

        public GoldenSheepMoveState(GoldenSheep sheep, Point targetPoint) {
            _sheep = sheep;
            _targetPoint = targetPoint;
        }

        public override IEnumerator Tick() {
            _sheep.Animator.Play("bleat");
            // One frame lets Animator.Play switch states before normalizedTime is polled until the
            // bleat has played once.
            yield return null;
            while (_sheep.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1) {
                yield return null;
            }

            if (_targetPoint != null) {
                yield return _sheep.MoveToPoint(_targetPoint, true);
                yield return null;
                _sheep.StopMoving();
                yield return null;
                _sheep.RotateFace();
                yield return null;
                _sheep.StateMachine.SetState(new StandIdleState(_sheep));
            } else {
                if (_sheep.placeToGo != null) {
                    yield return _sheep.MoveToPoint(CWaypoints.Instance.GetNearPoint(_sheep.placeToGo.position), true);
                }
                else {
                    yield return _sheep.MoveToPoint(CLevelController.Instance.GetUnitController().DoorPoint, true);
                }
                _sheep.IsVisible = false;
            }
        }

        /// <summary>
        /// Exit undoes what entry sets, restoring a danger weight of 1 and mouse interaction so the
        /// idle sheep can be interacted with again.
        /// </summary>
        public override void OnStateExit() {
            _sheep.InteractableObject.DangerWeight = 1;
            _sheep.InteractableObject.MouseEvents.IsInteractionDisabled = false;
        }

        public override void OnStateEnter() {
            _sheep.InteractableObject.DangerWeight = 0;
            _sheep.InteractableObject.MouseEvents.IsInteractionDisabled = true;
        }
    }
}
