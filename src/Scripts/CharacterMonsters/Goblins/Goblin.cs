namespace game
{
    /// <summary>Patrols and kicks a worker of its zone into its base; a hero that reaches it detains it.</summary>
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
