/*
 * Leads a captured doe to the unit controller's door point, marks the PUMPKIN_COACH award
 * completed only after it arrives, then switches the doe to InvisibleDisabledState.
 */
using System.Collections;
using game;
using Interactable;
using UnityEngine;

namespace game {
    public class KireneanDoeCapturedState : BaseState {
        private readonly KireneanDoe _doe;

        public KireneanDoeCapturedState(KireneanDoe doe) {
            _doe = doe;
        }

        public override IEnumerator Tick() {
            yield return _doe.MoveToPoint(CLevelController.Instance.GetUnitController().DoorPoint, true);
            GameController.Instance.GetAwardsController().SetAwardCompleted(AwardType.PUMPKIN_COACH);
            _doe.StateMachine.SetState(new InvisibleDisabledState(_doe));
        }
    }
}
