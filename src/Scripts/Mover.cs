/*
 * Sets a mover to face its InteractableObject's LookDirection and, unless a state was already set
 * before Start, to idle in StandIdleState; Move sends it to the road point nearest TargetPoint,
 * passing Delay to MoveToPointState.
 */
using game;
using Interactable;
using UnityEngine;

namespace game {
    public class Mover : CharacterController {
        public GameObject TargetPoint;
        public float Delay;

        private void Start() {
            StartRotation = Quaternion.Euler(0, -90, 35.7f);

            if (StateMachine.CurrentState == null) {
                StateMachine.SetState(new StandIdleState(this));
            }

            SetDirection(GetComponent<InteractableObject>().LookDirection, true);
        }

        public void Move() {
            StateMachine.SetState(new MoveToPointState(this,
                CWaypoints.Instance.GetNearPoint(TargetPoint.transform.position), Delay, false));
        }
    }
}
