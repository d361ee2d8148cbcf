/*
 * Moves a character in response to progress on its attached interactable object. A new current
 * state and the finish of all states both lead to the same handler. The first call fires one event
 * and walks to the road point nearest the first waypoint. Each later call fires a second event,
 * plays the eat animation for five seconds and then walks to the point nearest the second
 * waypoint.
 */
using System.Collections;
using Interactable;
using UnityEngine;
using UnityEngine.Events;

namespace game {
    public class GoldenBull : CharacterController {
        [SerializeField] private UnityEvent onFirstStateReached = new UnityEvent();
        [SerializeField] private UnityEvent onSecondStateFinished = new UnityEvent();
        [SerializeField] private Transform firstWaypoint;
        [SerializeField] private Transform secondWaypoint;

        [HideInInspector]
        public InteractableObject InteractableObject;

        /// <summary>
        /// Counts state notifications: 0 selects the first branch and any higher value the second.
        /// </summary>
        private int callCounter;
        
        private void Start() {
            InteractableObject = GetComponent<InteractableObject>();
            SubscribeOnStateComplete();
            StateMachine.SetState(new EmptyState());
            // Stops movement whenever a move target is reached.
            onTargetReached.AddListener(StopMoving);
            Animator.Play("None");
        }

        public void SubscribeOnStateComplete() {
            InteractableObject.StatesApi.OnNewCurrentState.AddListener(OnStateCompleted);
            InteractableObject.StatesApi.OnAllStatesFinished.AddListener(OnStateCompleted);
        }

        /// <summary>
        /// Adds listeners to the new object, while those added to the previous object stay in
        /// place.
        /// </summary>
        public void SetInteractableObject(InteractableObject interactableObject) {
            InteractableObject = interactableObject;
            SubscribeOnStateComplete();
        }

        private void OnStateCompleted(StateInfo arg0) {
            OnStateCompleted();
        }

        private void OnStateCompleted() {
            if (callCounter == 0) {
                onFirstStateReached.Invoke();
                StartCoroutine(MoveToPoint(CWaypoints.Instance.GetNearPoint(firstWaypoint.position), true));
            }
            else {
                onSecondStateFinished.Invoke();
                StartCoroutine(EatAndGoAway());
            }

            // Incremented after branching, so the first call sees 0.
            callCounter++;
        }

        private IEnumerator EatAndGoAway() {
            Animator.Play("eat");
            yield return new WaitForSeconds(5);
            Animator.Play("walk");
            yield return MoveToPoint(CWaypoints.Instance.GetNearPoint(secondWaypoint.position), true);
        }
    }
}
