/*
 * A goblin that, while patrolling, checks every frame for a visible worker in its threat zone that
 * can be scared. The first such worker sends it into GoblinKickState. A worker that reaches the
 * goblin detains it instead of fighting, so the base fight is never started.
 */
namespace game
{
    public class Goblin : CEnemy
    {
        public float DetentionTime = 3f;
        public GoblinBase GoblinBase;

        protected override void Update()
        {
            if (StateMachine.CurrentState?.GetType() != typeof(EnemyPatrolState))
            {
                return;
            }

            var worker = GetVisibleWorkersWithInterface<IScare>().Find(w => ((IScare) w).CanBeScared);
            if (worker != null)
            {
                StateMachine.SetState(new GoblinKickState(this, worker));
            }
        }

        public override void OnWorkerArrived(IWorker hero)
        {
            CheckMarker.SetActive(false);
            StateMachine.SetState(new GoblinDetainedState(this, hero));
        }
    }
}
