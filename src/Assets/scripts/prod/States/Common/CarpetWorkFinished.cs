/*
 * Makes a finished carpet worker wait on its click interactable. Entering stops the worker and
 * activates and resets the interactable, and when that interactable's current transition finishes
 * the worker is switched to CarpetMovingBack. Exiting deactivates the interactable.
 */
using Interactable;
using UnityEngine;

namespace game
{
    public class CarpetWorkFinished : BaseState
    {
        private readonly CarpetWorker _carpetWorker;

        public CarpetWorkFinished(CarpetWorker carpetWorker)
        {
            _carpetWorker = carpetWorker;
        }

        public override void OnStateEnter()
        {
            _carpetWorker.CharacterController.StopMoving();
            _carpetWorker.WaitForClickInteractable.gameObject.SetActive(true);
            _carpetWorker.WaitForClickInteractable.ResetMe();
            // Subscribing after ResetMe attaches the handler to the state data that is current
            // after the reset.
            _carpetWorker.WaitForClickInteractable.CurrentStateData.Transition.OnTransitionFinished.AddListener(OnTransitionFinished);
            return;

            void OnTransitionFinished(StateTransition t)
            {
                _carpetWorker.CharacterController.StateMachine.SetState(new CarpetMovingBack(_carpetWorker));
            }
        }

        public override void OnStateExit()
        {
            _carpetWorker.WaitForClickInteractable.gameObject.SetActive(false);
        }
    }
}
