/*
 * Keeps the workers a goblin base has captured, with no duplicates. ReleaseWorkers sends each
 * worker into WorkerFreedFromCaveState and then empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    public class GoblinBase : MonoBehaviour
    {
        public List<IWorker> CapturedWorkers { get; } = new List<IWorker>();

        public void AddCapturedWorker(IWorker worker)
        {
            if (!CapturedWorkers.Contains(worker))
            {
                CapturedWorkers.Add(worker);
            }
        }

        public void ReleaseWorkers()
        {
            foreach (var worker in CapturedWorkers)
            {
                worker.StateMachine.SetState(new WorkerFreedFromCaveState(worker));
            }

            CapturedWorkers.Clear();
        }
    }
}
