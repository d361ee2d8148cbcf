/*
 * Encases a worker in a stone, ice or sand interactable for at most 30 seconds. The constructor
 * picks the prefab by type. Entering cancels the current target, stops the worker and disables its
 * animator. Tick spawns the prefab as a child at the worker's stoned_pos transform, and the worker
 * returns to default when all the interactable's states finish or 30 seconds pass, whichever comes
 * first. Exit re-enables the animator, cancels any interaction still running on the spawned object
 * and destroys it.
 */
using System.Collections;
using Interactable;
using UnityEngine;

namespace game
{
    public class WorkerStonedState : BaseState
    {
        public enum StonedPrefabType
        {
            STONED,
            FROZEN,
            SAND
        }
        
        private readonly IWorker _worker;
        private Interactable.InteractableObject _removeStonedInteractable;
        private Interactable.InteractableObject _stonedPrefab;
        public WorkerStonedState(IWorker worker, StonedPrefabType prefabType)
        {
            _worker = worker;

            switch (prefabType)
            {
                case StonedPrefabType.STONED:
                    _stonedPrefab = CLevelController.Instance.StonedInteractablePrefab;
                    break;
               case StonedPrefabType.FROZEN:
                    _stonedPrefab = CLevelController.Instance.FrozenInteractablePrefab;
                    break;
                case StonedPrefabType.SAND:
                    _stonedPrefab = CLevelController.Instance.SandInteractablePrefab;
                    break;
            }
        }

        public override IEnumerator Tick()
        {
            
            _removeStonedInteractable = Object.Instantiate(_stonedPrefab, _worker.transform);
            _removeStonedInteractable.transform.position = _worker.transform.Find("stoned_pos").position;
            _removeStonedInteractable.StatesApi.OnAllStatesFinished.AddListener(() => { _worker.ToDefaultState();});
            
            yield return new WaitForSeconds(30);
            _worker.ToDefaultState();
        }

        public override void OnStateExit()
        {
            _worker.CharacterController.Animator.enabled = true;
            if (_removeStonedInteractable != null)
            {
                if (_removeStonedInteractable.StatesApi.CurrentStateData != null)
                {
                    _removeStonedInteractable.CancelInteraction();
                }

                Object.Destroy(_removeStonedInteractable.gameObject);
            }
        }

        public override void OnStateEnter()
        {
            _worker.CurrentTarget?.CancelInteraction();
            _worker.CharacterController.StopMoving();
            _worker.CharacterController.Animator.enabled = false;
        }
    }
}
