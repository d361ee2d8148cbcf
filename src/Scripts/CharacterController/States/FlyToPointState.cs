/*
 * Flies any CharacterController to a fixed point, then calls RotateFace and switches it to
 * EmptyState, leaving it idle until something else sets a new state.
 */
using System.Collections;
using UnityEngine;

namespace game {
    public class FlyToPointState : BaseState {
        private readonly CharacterController _character;
        private readonly Vector3 _targetPoint;

        public FlyToPointState(CharacterController character, Vector3 targetPoint) {
            _character = character;
            _targetPoint = targetPoint;
        }

        public override IEnumerator Tick() {
            yield return _character.FlyToPoint(_targetPoint, false);
            _character.RotateFace();
            _character.StateMachine.SetState(new EmptyState());
        }
    }
}
