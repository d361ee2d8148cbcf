/*
 * Freezes every worker whose CanBeScared is true by switching its state machine to a frozen stoned
 * state.
 */
using System.Linq;
using UnityEngine;

namespace game
{
    public class FreezeWorkersSpell : MonoBehaviour
    {
        public void Activate()
        {
            // Each IScare worker must also be an IWorker, or the cast throws.
            CLevelController.Instance.GetUnitController().GetWorkersByInterface<IScare>().Where(w => w.CanBeScared).ToList()
                .ForEach(w => ((IWorker)w).StateMachine.SetState(new WorkerStonedState((IWorker)w, WorkerStonedState.StonedPrefabType.FROZEN)));
        }
    }
}
