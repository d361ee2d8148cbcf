/*
 * Casts a charm on one worker. Entering turns the worker toward the succubus, cancels its current
 * interaction, parks it in WorkerAnimationWaitState and shows the in-love effect. Tick plays
 * attack for the cast time, then sets WorkerCharmedState, records the worker in CharmedWorkers and
 * returns the succubus to its main state. Exiting hides the effect and wakes a worker still left
 * waiting.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class SuccubusCastCharm : BaseState
    {
        private readonly Succubus _succubus;
        private readonly IWorker _worker;

        private float _castTimePassed;
        private readonly float _castTime;

        public SuccubusCastCharm(Succubus succubus, IWorker worker)
        {
            _succubus = succubus;
            _worker = worker;

            // Cast time is CharmCastingTime plus the bonus pause from BonusesController; for
            // example 2 plus 0.5 gives 2.5 seconds.
            _castTime = _succubus.CharmCastingTime + CLevelController.Instance.BonusesController.GetSuccubusAnimationPause();
        }

        public override IEnumerator Tick()
        {
            _succubus.CharacterController.SetDirection(_worker.transform.position);
            _succubus.CharacterController.Animator.Play("attack");

            _castTimePassed = 0f;
            // Elapsed time is summed from Time.deltaTime; with 0.02-second frames a 2.5-second
            // cast ends after 125 frames.
            while(_castTimePassed < _castTime)
            {
                _castTimePassed += Time.deltaTime;
                yield return null;
            }

            _worker.StateMachine.SetState(new WorkerCharmedState(_worker, _succubus));
            _succubus.CharmedWorkers.Add(_worker);

            _succubus.GoToMainState();
        }

        public override void OnStateExit()
        {
            _worker.CharacterController.SetEffectByName(CharacterController.ParticleEffects.IN_LOVE, false);
            // A worker already moved to WorkerCharmedState keeps that state; only an interrupted
            // cast wakes the worker with AwakeAnimationState.
            if(_worker.StateMachine.CurrentState.GetType() == typeof(WorkerAnimationWaitState))
            {
                _worker.StateMachine.SetState(new AwakeAnimationState(_worker));
            }
        }

        public override void OnStateEnter()
        {
            _worker.CharacterController.SetDirection(_succubus.transform.position);
            // The null-conditional call skips cancelling when the worker has no current target.
            _worker.CurrentTarget?.CancelInteraction();
            _worker.StateMachine.SetState(new WorkerAnimationWaitState(_worker));
            _worker.CharacterController.SetEffectByName(CharacterController.ParticleEffects.IN_LOVE, true);
        }
    }
}
