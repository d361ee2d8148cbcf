/*
 * Werewolf enemy that claims working workers as chase targets in a registry shared by all
 * werewolves. While in its behaviour state, it gives every scareable worker in its threat zone a
 * lasting effect and scares them. Reset and destroy drop its claim so another werewolf can take
 * the worker.
 */
using System.Collections.Generic;
using System.Linq;

namespace game
{
    public class Werewolf : CEnemy
    {
        /// <summary>
        /// Maps each claimed worker to the werewolf chasing it, so no two werewolves pick the same
        /// one. This is separate from Wolf's registry.
        /// </summary>
        private static readonly Dictionary<IWorker, IEnemy> WorkerTargetToEnemyDict =
            new Dictionary<IWorker, IEnemy>();

        public override void GoToMainState()
        {
            StateMachine.SetState(new WerewolfBehaviorState(this));
        }

        public IWorker GetWorkerTarget()
        {
            var workers = GetVisibleWorkersWithInterface<IScare>();
            if (workers.Count == 0)
                return null;

            // A target must be working, unclaimed and reachable with no dangerous road point
            // between the two road points. Returns null when none qualifies.
            var target = workers.Find(w =>
                w.StateMachine.CurrentState.GetType() == typeof(WorkingState) && !WorkerTargetToEnemyDict.ContainsKey(w) &&
                CWaypoints.Instance.GetRoadDangerousPoint(CharacterController.CurrentRoadPoint, w.CharacterController.CurrentRoadPoint) ==
                null);

            if (target != null)
                WorkerTargetToEnemyDict.Add(target, this);

            return target;
        }

        public void ReleaseWorkerTarget()
        {
            // Removes the first entry that points at this werewolf, if any.
            if (!WorkerTargetToEnemyDict.ContainsValue(this))
                return;

            var pair = WorkerTargetToEnemyDict.FirstOrDefault(pair => pair.Value == this);
            WorkerTargetToEnemyDict.Remove(pair.Key);
        }

        protected override void Update()
        {
            var zone = Config.ThreatZoneCollider;
            var currentStateType = CharacterController.StateMachine.CurrentState.GetType();

            if (CharacterController.IsVisible && zone != null && currentStateType == typeof(WerewolfBehaviorState))
            {
                var workers = UnitController.GetWorkersInZoneWithInterface<IScare>(zone.transform.TransformPoint(zone.center),
                    zone.radius).FindAll(w => w.CanBeScared);
                
                // Each worker gets a WerewolfEffect lasting float.MaxValue. The first worker
                // switches this enemy to EnemyAnimatedScareState. Because the state changes inside
                // the loop, later workers in the same call get ScareMe directly, and from the next
                // frame the outer check no longer passes.
                workers.ForEach(worker =>
                {
                    (worker as IWorker).CharacterController.ApplyEffect(new WerewolfEffect((worker as IWorker).CharacterController, float.MaxValue));
                    
                        if (CharacterController.StateMachine.CurrentState.GetType() != typeof(EnemyAnimatedScareState))
                        {
                            CharacterController.StateMachine.SetState(new EnemyAnimatedScareState(this, worker as IWorker));
                        }
                        else
                        {
                            worker.ScareMe();
                        }
                });
            }
        }

        public override void Reset()
        {
            base.Reset();
            ReleaseWorkerTarget();
        }

        private void OnDestroy()
        {
            ReleaseWorkerTarget();
        }
    }
}
