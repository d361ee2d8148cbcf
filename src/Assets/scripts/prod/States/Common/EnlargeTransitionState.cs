/*
 * Grows a worker for a fixed 30 seconds. Tick stops it, plays the enlarge sound, scales its
 * animator transform from 1 up to 1.5 and returns it to its default state. The timed part runs as
 * a separate coroutine on the character's controller, so it outlives this state. That coroutine
 * marks the worker as a big gremlin and shows a progress bar for the period. Afterwards it waits
 * for any ongoing work to end, then moves the worker into DwindleTransitionState.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class EnlargeTransitionState : BaseState
    {
        private static readonly float EnlargedTime = 30f;

        private float _duration;
        private float _passedTime;
        private readonly IWorker _worker;

        public EnlargeTransitionState(IWorker worker)
        {
            _worker = worker;
        }

        public override IEnumerator Tick()
        {
            _worker.CharacterController.StopMoving();
            GameController.Instance.GetSoundManager().PlayOneShotSound("goblin_enlarge");
            yield return CommonIncludes.UniversalTimeLerp(1f, 1.5f, 1f, v =>
            {
                _worker.CharacterController.Animator.transform.localScale = new Vector3(v, v, v);
            });

            _worker.CharacterController.StartCoroutine(EnlargedCoroutine(_worker));
            _worker.ToDefaultState();
        }

        private static IEnumerator EnlargedCoroutine(IWorker worker)
        {
            worker.WorkerType = E_PEOPLE_TYPE.E_GREMLIN_BIG;
            CLevelController.Instance.GetUnitController().OnWorkersCountChange.Invoke();

            // The true argument finds the progress bar even while its object is inactive.
            var progressBar = worker.CharacterController.GetComponentInChildren<CProgressBar>(true);
            progressBar.gameObject.SetActive(true);
            progressBar.StartFilling(EnlargedTime, 0, () => progressBar.gameObject.SetActive(false));

            yield return new WaitForSeconds(EnlargedTime);

            // The types are compared exactly, so only WorkingState itself delays the shrink, not
            // its subclasses.
            while (worker.StateMachine.CurrentState.GetType() == typeof(WorkingState))
            {
                yield return null;
            }
            
            // A worker still on its way to a job has that interaction canceled before it shrinks.
            if (worker.StateMachine.CurrentState.GetType() == typeof(MovingToWorkState))
            {
                worker.CurrentTarget.CancelInteraction();
            }

            worker.StateMachine.SetState(new DwindleTransitionState(worker));
        }
    }
}
