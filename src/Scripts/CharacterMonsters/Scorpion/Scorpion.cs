/*
 * Scorpion enemy that, while patrolling, hands the first stunnable worker in its threat zone over
 * to a stun state.
 */
using UnityEngine;

namespace game
{
    public class Scorpion : CEnemy
    {
        public Interactable.InteractableObject StunPrefab;

        public override void GoToMainState()
        {
            StateMachine.SetState(new EnemyPatrolState(this));
        }

        protected override void Update()
        {
            if (StateMachine.CurrentState.GetType() != typeof(EnemyPatrolState))
            {
                return;
            }

            var zone = Config.ThreatZoneCollider;
            // Picks only IStun workers whose CanBeStunned is true; the sphere center is converted
            // to world space.
            var worker = UnitController.GetWorkersInZoneWithInterface<IStun>(zone.transform.TransformPoint(zone.center), zone.radius).Find(
                w => w.CanBeStunned);
            if (worker != null)
            {
                StateMachine.SetState(new ScorpionStunWorkerState(this, worker as IWorker));
            }
        }
    }
}
