/*
 * Wolf enemy that claims working workers in a static registry shared by Wolf and its subclasses,
 * so two wolves never chase the same worker. Claims are made by GetWorkerTarget, released per
 * worker, and dropped on destroy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
    public class Wolf : CEnemy
    {
        public GameObject SummonPrefab;
        public int SummonCount;

        private static readonly Dictionary<IWorker, IEnemy> WorkerTargetToEnemyDict =
            new Dictionary<IWorker, IEnemy>();

        public override void GoToMainState()
        {
            StateMachine.SetState(new WolfBehaviorState(this));
        }

        public IWorker GetWorkerTarget()
        {
            var workers = GetVisibleWorkersWithInterface<IScare>();
            if (workers.Count == 0)
                return null;

            // Takes the first visible scareable worker that is working, unclaimed and reachable
            // without a dangerous road point, and records the claim.
            var target = workers.Find(w =>
                w.StateMachine.CurrentState.GetType() == typeof(WorkingState) && !WorkerTargetToEnemyDict.ContainsKey(w) &&
                CWaypoints.Instance.GetRoadDangerousPoint(CharacterController.CurrentRoadPoint, w.CharacterController.CurrentRoadPoint) ==
                null);

            if (target != null)
                WorkerTargetToEnemyDict.Add(target, this);

            return target;
        }

        public void ReleaseWorkerTarget(IWorker target)
        {
            if (target == null)
                return;

            // Only the wolf that holds the claim can release it; a null target is ignored.
            if (WorkerTargetToEnemyDict.ContainsKey(target) && WorkerTargetToEnemyDict[target] == this)
                WorkerTargetToEnemyDict.Remove(target);
        }

        private void OnDestroy()
        {
            // On destroy, drops the first claim held by this wolf.
            if (!WorkerTargetToEnemyDict.ContainsValue(this))
                return;

            var pair = WorkerTargetToEnemyDict.FirstOrDefault(pair => pair.Value == this);
            WorkerTargetToEnemyDict.Remove(pair.Key);
        }
    }
}
