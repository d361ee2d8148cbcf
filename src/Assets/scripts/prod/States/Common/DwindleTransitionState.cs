/*
 * Shrinks an enlarged worker back to normal size. Tick stops it, plays the dwindle sound, passes
 * scale values from 1.5 toward 1 to its animator transform, and then sends it to its default
 * state.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class DwindleTransitionState : BaseState
    {
        private IWorker _worker;

        public DwindleTransitionState(IWorker worker)
        {
            _worker = worker;
        }

        public override IEnumerator Tick()
        {
            _worker.CharacterController.StopMoving();
            GameController.Instance.GetSoundManager().PlayOneShotSound("goblin_dwindle");
            yield return CommonIncludes.UniversalTimeLerp(1.5f, 1f, 1f, v =>
            {
                _worker.CharacterController.Animator.transform.localScale = new Vector3(v, v, v);
            });

            _worker.ToDefaultState();
        }

        public override void OnStateExit()
        {
            // Because the type is set on exit, the worker becomes a plain gremlin however the
            // state is left, and listeners of the workers count change are told.
            _worker.WorkerType = E_PEOPLE_TYPE.E_GREMLIN;
            CLevelController.Instance.GetUnitController().OnWorkersCountChange.Invoke();
        }
    }
}
