/*
 * Flies a dragon from a given start to a destination: it snaps to the start, wraps a straight move
 * in the take-off and landing animations, then calls RotateFace and parks in EmptyState, playing
 * taming_reverse first when SleepOnArrived is set.
 */
using System.Collections;
using DG.Tweening;
using game;
using Interactable;
using UnityEngine;

namespace game {
    public class DragonFlyState : BaseState {
        private readonly Dragon _dragon;
        private Vector3 _startPoint;
        private Vector3 _destinationPoint;

        public DragonFlyState(Dragon dragon, Vector3 startPoint, Vector3 destinationPoint) {
            _dragon = dragon;
            _startPoint = startPoint;
            _destinationPoint = destinationPoint;
        }

        public override IEnumerator Tick() {
            _dragon.SetCurrentPosition(_startPoint);
            _dragon.Animator.Play("start_fly");
            yield return null;

            // Box-dropping dragons set off at once and show their boxes after a delay of 3; other
            // dragons wait one second before moving.
            if (_dragon.Type == Dragon.DragonType.DROP_BOXES) {
                _dragon.ExecAfterDelay(() => { _dragon.BoxesHolder.gameObject.SetActive(true); }, 3);
            } else {
                yield return new WaitForSeconds(1);
            }

            yield return _dragon.MoveStraightToPoint(_destinationPoint, false);
            _dragon.Animator.Play("stop_fly");
            // One frame lets Animator.Play take effect before normalizedTime is polled until
            // stop_fly has played once.
            yield return null;
            while (_dragon.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1) {
                yield return null;
            }

            _dragon.RotateFace();
            if (_dragon.SleepOnArrived) {
                _dragon.Animator.Play("taming_reverse");
            }
            _dragon.StateMachine.SetState(new EmptyState());
        }
    }
}
