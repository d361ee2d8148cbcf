/*
 * Moves a caravan to its endpoint at whatever speed it already has, then switches it to
 * InvisibleDisabledState; any exit, including an interrupting state change, halts movement through
 * StopMoving.
 */
using System.Collections;
using DG.Tweening;
using game;
using Interactable;
using UnityEngine;

namespace game {
    public class CamelCaravanState : BaseState {
        private readonly CamelCaravan _camelCaravan;

        public CamelCaravanState(CamelCaravan camelCaravan) {
            _camelCaravan = camelCaravan;
        }

        public override IEnumerator Tick() {
            yield return _camelCaravan.MoveToPoint(_camelCaravan.CaravanEndpoint, false);
            _camelCaravan.StateMachine.SetState(new InvisibleDisabledState(_camelCaravan));
        }

        public override void OnStateExit() {
            _camelCaravan.StopMoving();
        }
    }
}
