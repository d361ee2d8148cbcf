/*
 * Ends a golden sheep's run: it plays the bleat animation to completion, walks to the road point
 * nearest placeToGo or, when that is unset, to the unit controller's door point, then switches to
 * InvisibleDisabledState.
 */
using System.Collections;
using game;
using Interactable;
using UnityEngine;

namespace game {
    public class GoldenSheepFinalState : BaseState {
        private readonly GoldenSheep _sheep;
        private readonly Point _targetPoint;

        public GoldenSheepFinalState(GoldenSheep sheep) {
            _sheep = sheep;
        }

        public override IEnumerator Tick() {
            _sheep.Animator.Play("bleat");
            yield return null;
            while (_sheep.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1) {
                yield return null;
            }

            if (_sheep.placeToGo != null) {
                yield return _sheep.MoveToPoint(CWaypoints.Instance.GetNearPoint(_sheep.placeToGo.position), true);
            }
            else {
                yield return _sheep.MoveToPoint(CLevelController.Instance.GetUnitController().DoorPoint, true);
            }
            _sheep.StateMachine.SetState(new InvisibleDisabledState(_sheep));
        }

        public override void OnStateEnter() {
            // Entry zeroes the danger weight and disables mouse interaction for the rest of the
            // run, because this state has no exit handler that restores them.
            _sheep.InteractableObject.DangerWeight = 0;
            _sheep.InteractableObject.MouseEvents.IsInteractionDisabled = true;
        }
    }
}
