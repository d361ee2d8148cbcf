/*
 * Handles CarpetWorker arrivals without a timed work phase. An arriving carpet is loaded with the
 * current state's income and put in CarpetWorkFinished. OnCarpetArrived later delivers every bag
 * to the base drop point, returns the workers to their default state and completes the current
 * state's transition in one step. Other workers fall back to the base timed work.
 */
using game;

namespace Interactable
{
    public class CarpetWorkplaceController : WorkerController
    {
        private void Start()
        {
            // Passing true also registers carpets on inactive children.
            foreach (var carpet in GetComponentsInChildren<CarpetWorker>(true))
            {
                CLevelController.Instance.GetUnitController().RegisterWorker(carpet);
            }
        }

        protected override void OnWorkerArrived(IWorker worker)
        {
            if (!(worker is CarpetWorker carpet))
            {
                base.OnWorkerArrived(worker);
                return;
            }

            IsWorkTarget = false;
            Workers.Add(carpet);
            // Replaces any bag the carpet already held.
            carpet.Bag = Self.CurrentStateData.Income.Resources.Copy();
            carpet.StateMachine.SetState(new CarpetWorkFinished(carpet));
        }

        public void OnCarpetArrived()
        {
            foreach (var worker in GetCurrentWorkers())
            {
                if (worker.Bag != null)
                {
                    CLevelController.Instance.GetUnitController().BaseResourceDropPoint.DropResources(worker.Bag);
                    worker.Bag = null;
                }

                worker.ToDefaultState();
            }

            Workers.Clear();
            Self.StatesApi.AddCurrentTransitionProgress(1f);
        }
    }
}
