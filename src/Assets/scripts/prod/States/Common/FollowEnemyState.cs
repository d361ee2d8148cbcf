/*
 * Makes a worker run after an enemy. Entry listens for the enemy's defeat and for a canceled
 * interaction, sets run speed and plays the worker's attack order sound; exit removes both
 * callbacks. Tick follows the enemy, then either reports arrival to the enemy or, when the route
 * was dangerous, cancels the interaction. Defeat or cancellation sends the worker to its default
 * state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    public class FollowEnemyState : BaseState
    {
        private readonly IWorker _worker;
        private readonly IEnemy _enemy;

        public FollowEnemyState(IWorker worker, IEnemy enemy)
        {
            _worker = worker;
            _enemy = enemy;
        }

        public override IEnumerator Tick()
        {
            bool unreachable = false;
            yield return _worker.CharacterController.FollowTarget(_enemy.CharacterController, () => 
            { 
                // The check runs during the follow and also stores its answer in the captured
                // local, so the code after the follow knows whether danger stopped it. Any
                // dangerous point between the worker's road point and its target's road point
                // makes the enemy unreachable.
                unreachable = _worker.CharacterController.Waypoints.GetRoadDangerousPoint(_worker.CharacterController.CurrentRoadPoint, _worker.CurrentTarget.RoadPoint) != null;
                return unreachable;
            });
            
            if (!unreachable)
            {
                _enemy.OnWorkerArrived(_worker);
            }
            else
            {
                (_enemy as IWorkerTarget).CancelInteraction();
            }
        }

        public override void OnStateEnter()
        {
            _enemy.OnDefeated.AddListener(OnDefeated);
            
            _worker.SetSpeedMode(WorkerSpeedMode.RUN);
            (_enemy as IWorkerTarget)?.CancelInteractionDelegates.Add(OnInteractionCanceled);
            GameController.Instance.GetSoundManager().PlayOneShotSound(_worker.Config.AttackOrderReceiveSound);
        }

        public override void OnStateExit()
        {
            (_enemy as IWorkerTarget)?.CancelInteractionDelegates.Remove(OnInteractionCanceled);
            _enemy.OnDefeated.RemoveListener(OnDefeated);
        }

        private void OnDefeated(IEnemy enemy)
        {
            _worker.ToDefaultState();
        }

        private void OnInteractionCanceled()
        {
            _worker.ToDefaultState();
        }
    }
}
