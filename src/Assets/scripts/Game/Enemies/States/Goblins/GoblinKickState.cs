/*
 * Has a goblin kick a worker. Entering parks the worker in WorkerAnimationWaitState, and Tick
 * plays the kick with the summon sound. At 40 percent of the clip the worker is handed to
 * CapturedByGoblinState with the goblin's base, and the goblin returns to its main state when the
 * clip ends.
 */
using System.Collections;

namespace game
{
    public class GoblinKickState : BaseState
    {
        private readonly Goblin _goblin;
        private readonly IWorker _worker;

        public GoblinKickState(Goblin goblin, IWorker worker)
        {
            _goblin = goblin;
            _worker = worker;
        }

        public override IEnumerator Tick()
        {
            GameController.Instance.GetSoundManager().PlayOneShotSound(_goblin.Config.SummonSound);
            _goblin.CharacterController.SetDirection(_worker.transform.position);
            _goblin.CharacterController.Animator.Play("kick");


            // Capture is tied to the 0.4 normalized mark, for example 0.8 seconds into a 2-second
            // kick clip.
            while (_goblin.CharacterController.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.4f)
            {
                yield return null;
            }

            _worker.StateMachine.SetState(new CapturedByGoblinState(_worker, _goblin.GoblinBase));

            while (_goblin.CharacterController.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
            {
                yield return null;
            }

            _goblin.GoToMainState();
        }

        public override void OnStateExit()
        {
            // Only a worker still waiting, such as when the goblin leaves before the capture
            // point, is sent back to its default state; a captured worker is left as it is.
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
