/*
 * Gives the doe its own worker handling: an arriving worker is put to work while the doe fights
 * back, and any new current state of the interaction sends the doe into KireneanDoeMoveBackState.
 */
using Interactable;

namespace game {
    public class KirenianDoeWorkerController : WorkerController {
        private KireneanDoe _doe;

        private void Start() {
            _doe = GetComponent<KireneanDoe>();
            Self.StatesApi.OnNewCurrentState.AddListener((stateInfo) => {
                _doe.StateMachine.SetState(new KireneanDoeMoveBackState(_doe));
            });
        }

        protected override void OnWorkerArrived(IWorker worker) {
            IsWorkTarget = false;
            Workers.Add(worker);
            worker.StateMachine.SetState(new WorkingState(worker, Self));
            _doe.StateMachine.SetState(new KireneanDoeAttackedState(_doe, worker));
            WorkCoroutine = StartCoroutine(WorkInProgress());
        }
    }
}
