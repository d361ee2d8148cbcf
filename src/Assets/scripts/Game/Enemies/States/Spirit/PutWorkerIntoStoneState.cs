/*
 * Has a spirit turn a worker to stone. Entering holds the worker in WorkerAnimationWaitState, and
 * Tick faces the worker and plays the whole attack clip. The worker then gets WorkerStonedState
 * with the spirit's AbilityPrefabType, and the spirit returns to its main state.
 */
using System.Collections;

namespace game
{
    public class PutWorkerIntoStoneState : BaseState
    {
        private readonly Spirit _spirit;
        private readonly IWorker _worker;

        public PutWorkerIntoStoneState(Spirit spirit, IWorker worker)
        {
            _spirit = spirit;
            _worker = worker;
        }

        public override IEnumerator Tick()
        {
            _spirit.CharacterController.SetDirection(_worker.transform.position);
            _spirit.CharacterController.Animator.Play("attack");

            // One frame lets the Animator switch to attack before its progress is polled.
            yield return null;

            while (_spirit.CharacterController.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
            {
                yield return null;
            }

            _worker.StateMachine.SetState(new WorkerStonedState(_worker, _spirit.AbilityPrefabType));
            _spirit.GoToMainState();
        }

        public override void OnStateExit()
        {
            // When the spirit leaves before the stone state is set, the worker is still waiting
            // and is sent back to its default state; a stoned worker is left alone.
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
