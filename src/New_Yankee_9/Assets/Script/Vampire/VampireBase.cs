/*
 * Spawns a new Vampire as a child of this base for each caught worker. It resets the Vampire to
 * its empty state, then hands it the worker with this base as owner.
 */
using UnityEngine;

namespace game
{
    public class VampireBase : GoblinBase
    {
        [SerializeField] private Vampire vampirePrefab;
        
        public void CatchWorker(Worker worker)
        {
            var vamp = Instantiate(vampirePrefab, transform);
            vamp.SetEmptyState();
            vamp.CatchWorker(worker, this);
        }
    }
}
