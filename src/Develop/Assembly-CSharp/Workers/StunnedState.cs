/*
 * Holds a worker stunned for 30 seconds, or until the spawned removal interactable finishes all
 * its states, and then returns it to its default state. On entry it cancels the worker's current
 * interaction, stops it, plays the stun trigger and credits any carried bag to the level's
 * resources.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class StunnedState : BaseState
    {
        private static readonly int IsStunned = Animator.StringToHash("Stun");
        private readonly IWorker _worker;
        private readonly Interactable.InteractableObject _removeStunInteractablePrefab;
        private Interactable.InteractableObject _removeStunInteractable;
        private readonly CUnitController _unitController;

        public StunnedState(IWorker worker,  Interactable.InteractableObject stunPrefab)
        {
            _worker = worker;
            _unitController = CUnitController.Instance;
            _removeStunInteractablePrefab = stunPrefab;
        }

        public override IEnumerator Tick()
        {
            yield return null;
            // Fixed stun length in seconds, not taken from config.
            yield return new WaitForSeconds(30);
            _worker.ToDefaultState();
            
        }

        public override void OnStateExit()
        {
            // Relies on OnStateEnter having created the interactable.
            _removeStunInteractable.CancelInteraction();
            Object.Destroy(_removeStunInteractable.gameObject);
        }

        public override void OnStateEnter()
        {
            _worker.CurrentTarget?.CancelInteraction();
            _worker.CharacterController.StopMoving();
            _worker.CharacterController.Animator.SetTrigger(IsStunned);

            if (_worker.Bag != null)
            {
                // The bag's contents are credited to the level before the bag is cleared, so they
                // are not lost.
                CLevelController.Instance.AddResources(_worker.Bag);
                _worker.Bag = null;
            }

            _removeStunInteractable = Object.Instantiate(_removeStunInteractablePrefab, _worker.transform);
            // Lets the player end the stun early, before the 30-second timer runs out.
            _removeStunInteractable.StatesApi.OnAllStatesFinished.AddListener(() => { _worker.ToDefaultState(); });
        }
    }
}
