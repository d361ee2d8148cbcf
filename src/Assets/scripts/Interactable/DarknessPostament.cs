/*
 * Restores a named state on the StateController above this object once a countdown ends. Start
 * must run first to cache the timer, the controller and the InteractableObject beside it.
 * StartRegeneration then runs the timer, which an interaction pauses. RegenerateState or
 * CancelRegeneration unhooks those pauses, stops the timer and hides its image.
 */
using Interactable;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    public class DarknessPostament : MonoBehaviour
    {
        [SerializeField] private float regenerationTime = 30f;
        [SerializeField] private string stateToRegenerate;

        public UnityEvent OnRegenerate = new UnityEvent();

        private CountDownTimer timer;
        private StateController stateController;
        private InteractableObject interactableObject;


        void Start()
        {
            timer = GetComponent<CountDownTimer>();
            stateController = GetComponentInParent<StateController>();
            interactableObject = stateController.GetComponent<InteractableObject>();
            timer.SetImageActive(false);
        }

        private void SubscribeToRegenerationStateController(StateInfo info)
        {
            // Removing itself first keeps this listener from piling up. It is added back below
            // only while the current state differs from stateToRegenerate; once that state is
            // reached, the next state change starts the countdown instead.
            stateController.OnNewCurrentState.RemoveListener(SubscribeToRegenerationStateController);
            
            if (stateController.CurrentStateData.StateName == stateToRegenerate)
            {
                stateController.OnNewCurrentState.AddListener(StartRegeneration);
            }
            else
            {
                stateController.OnNewCurrentState.AddListener(SubscribeToRegenerationStateController);
            }
        }

        public void StartRegeneration()
        {
            StartRegeneration(new StateInfo());
        }
        
        private void StartRegeneration(StateInfo info)
        {
            timer.StartTimer(regenerationTime, RegenerateState);
            // Interacting with the object pauses the countdown, and cancelling the interaction
            // resumes it.
            interactableObject.HandleInteractionDelegates.Add(timer.Pause);
            interactableObject.CancelInteractionDelegates.Add(timer.Unpause);
            timer.SetImageActive(true);
        }

        private void RegenerateState()
        {
            // This runs before the event, so OnRegenerate listeners already see the restored
            // state.
            stateController.SetStateByName(stateToRegenerate);
            interactableObject.HandleInteractionDelegates.Remove(timer.Pause);
            interactableObject.CancelInteractionDelegates.Remove(timer.Unpause);
            OnRegenerate.Invoke();
            timer.StopTimer();
            timer.SetImageActive(false);
            
        }

        public void CancelRegeneration()
        {
            interactableObject.HandleInteractionDelegates.Remove(timer.Pause);
            interactableObject.CancelInteractionDelegates.Remove(timer.Unpause);
            timer.StopTimer();
            timer.SetImageActive(false);
        }
    }
}
