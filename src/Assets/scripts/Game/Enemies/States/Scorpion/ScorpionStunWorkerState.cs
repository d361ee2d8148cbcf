/*
 * Lets a scorpion sting a worker. On entry the worker is parked in an animation wait state. Tick
 * then faces the worker, plays the attack to its end, stuns the worker and sends the scorpion back
 * to its main state.
 */
using System.Collections;

namespace game
{
    public class ScorpionStunWorkerState : BaseState
    {
        private readonly Scorpion _scorpion;
        private readonly IWorker _worker;

        public ScorpionStunWorkerState(Scorpion scorpion, IWorker worker)
        {
            _scorpion = scorpion;
            _worker = worker;
        }

        public override IEnumerator Tick()
        {
            _scorpion.CharacterController.SetDirection(_worker.transform.position);
            _scorpion.CharacterController.Animator.Play("attack");

            // Waits one frame so the animator reports the attack state before its normalized time
            // is read; a value of 1.0 marks the end of one play.
            yield return null;

            while (_scorpion.CharacterController.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
            {
                yield return null;
            }

            _worker.StateMachine.SetState(new EmptyState());
            (_worker as IStun)?.StunMe(_scorpion.StunPrefab);
            yield return null;
            _scorpion.GoToMainState();
        }

        public override void OnStateExit()
        {
            // Restores the worker only while it is still parked, leaving alone the EmptyState or
            // whatever the stun set after a finished attack.
            if (_worker.StateMachine.CurrentState.GetType() == typeof(WorkerAnimationWaitState))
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
