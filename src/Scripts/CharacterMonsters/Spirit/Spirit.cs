/*
 * Spirit enemy that, while patrolling, sends the first visible worker that can be scared into a
 * turn-to-stone state, and still scares workers in that same frame.
 */
namespace game
{
    public class Spirit : CEnemy
    {
        public WorkerStonedState.StonedPrefabType AbilityPrefabType; 
        
        protected override void Update()
        {
            if (StateMachine.CurrentState.GetType() != typeof(EnemyPatrolState))
            {
                return;    
            }

            var worker = GetVisibleWorkersWithInterface<IScare>().Find(w => ((IScare)w).CanBeScared);
            if (worker != null)
            {
                StateMachine.SetState(new PutWorkerIntoStoneState(this, worker));
            }

            ScareWorkers();
        }
    }
}
