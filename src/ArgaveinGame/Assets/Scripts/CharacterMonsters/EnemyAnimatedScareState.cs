/*
 * Runs an enemy's scare attack on a worker as a coroutine. On enter the worker is parked in
 * WorkerAnimationWaitState; the tick then plays the summon sound, turns the enemy to the worker
 * and starts "attack". At 40% of the clip the worker is emptied and scared if it implements
 * IScare, and when the clip ends or leaves "attack" the enemy returns to its main state. On exit
 * the worker is sent to its default state only if it still sits in the wait or empty state.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class EnemyAnimatedScareState : BaseState
    {
        private readonly IEnemy _enemy;
        private readonly IWorker _worker;
        public EnemyAnimatedScareState(IEnemy enemy, IWorker worker)
        {
            _enemy = enemy;
            _worker = worker;
        }

        public override IEnumerator Tick()
        {
            yield return null;

            GameController.Instance.GetSoundManager().PlayOneShotSound(_enemy.Config.SummonSound);
            _enemy.CharacterController.SetDirection(_worker.CharacterController.transform.position);
            _enemy.CharacterController.PlayAnimation("attack");
            yield return null;

            // The hit lands at 40% of the clip; normalizedTime 0.4 on a 1-second clip is about 0.4
            // s in.
            while (_enemy.CharacterController.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.4f)
            {
                yield return null;
            }

            _worker.StateMachine.SetState(new EmptyState());
            yield return null;

            (_worker as IScare)?.ScareMe();
            
            yield return null;
            

            // The IsName check ends the wait early if the animator has already moved to another
            // state, whose normalizedTime would otherwise be read.
            while (_enemy.CharacterController.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f
                   && _enemy.CharacterController.Animator.GetCurrentAnimatorStateInfo(0).IsName("attack"))
            {
                yield return null;
            }

            _enemy.GoToMainState();
        }

        public override void OnStateExit()
        {
            // If something else has already given the worker a different state, that state is left
            // alone.
            if (_worker.StateMachine.CurrentState.GetType() == typeof(WorkerAnimationWaitState)
                || _worker.StateMachine.CurrentState.GetType() == typeof(EmptyState))
            {
                _worker.ToDefaultState();
            }
        }

        public override void OnStateEnter()
        {
            _worker.StateMachine.SetState(new WorkerAnimationWaitState(_worker));
        }
    }
}
