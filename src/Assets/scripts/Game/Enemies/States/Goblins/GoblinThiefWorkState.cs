/*
 * Lets a goblin thief work an interactable target. It stops, faces the target and plays the worker
 * animation for the target's current state. It then fills that state's transition over WorkTime
 * seconds and adds the state's income to its stolen resources. Finally it carries the bag back to
 * its start point, removes the stolen list and returns to waiting. Entry sends the goblin home
 * instead when the target has no state or a time state, and otherwise disables the target's mouse
 * interaction until the goblin leaves.
 */
using System.Collections;
using Interactable;
using UnityEngine;

namespace game
{
    public class GoblinThiefWorkState : BaseState
    {
        private readonly GoblinThief _goblin;
        private readonly InteractableObject _target;

        public GoblinThiefWorkState(GoblinThief goblin, InteractableObject target)
        {
            _goblin = goblin;
            _target = target;
        }

        public override IEnumerator Tick()
        {
            _goblin.CharacterController.StopMoving();

            yield return null;

            _goblin.CharacterController.SetDirection(_target.transform.position, true);
            yield return null;

            _goblin.CharacterController.Animator.Play(_target.CurrentStateData
                .GetAnimationByWorkerType(E_PEOPLE_TYPE.E_WORKER));

            var transition = _target.CurrentStateData.Transition;

            // Progress already on the transition is cleared, so the thief's work starts from
            // empty.
            if (transition.Progress > 0)
            {
                transition.ResetProgress();
            }

            var workTime = _target.CurrentStateData.WorkTime;
            // Income is captured before the work, and this same reference is later both added to
            // and removed from StolenResources.
            var incomeResources = _target.StatesApi.CurrentStateData.Income.Resources;

            do
            {
                // Each frame adds deltaTime as a fraction of WorkTime; with WorkTime 4 and
                // 0.02-second frames each step adds 0.005, so about 200 frames finish the
                // transition.
                transition.AddNormalizedProgress(Time.deltaTime / workTime);
                yield return null;
            } while (!transition.Finished);

            if (transition.Finished)
            {
                _goblin.StolenResources.AddResourceList(incomeResources);
            }

            _goblin.CharacterController.Animator.SetBool("IsBag", true);
            // Interaction is re-enabled here, before the walk home, because the goblin stays in
            // this state while carrying the bag.
            if (_target.CurrentStateData != null && !_target.CurrentStateData.IsTimeState())
            {
                _target.MouseEvents.IsInteractionDisabled = false;
            }

            yield return _goblin.CharacterController.MoveToPoint(_goblin.StartPoint, true);
            // Stolen resources are held only while the goblin walks back; reaching the start point
            // removes them before it waits again.
            _goblin.StolenResources.RemResourceList(incomeResources);
            _goblin.StateMachine.SetState(new GoblinThiefWaitState(_goblin));
        }

        public override void OnStateEnter()
        {
            // Setting a new state from inside OnStateEnter redirects the goblin home at once when
            // there is nothing to work.
            if (_target.CurrentStateData == null || _target.CurrentStateData.IsTimeState())
            {
                _goblin.StateMachine.SetState(new GoblinThiefMoveToBase(_goblin));
                return;
            }

            _target.MouseEvents.IsInteractionDisabled = true;
        }

        public override void OnStateExit()
        {
            _goblin.CharacterController.Animator.SetBool("IsBag", false);
            if (_target.CurrentStateData != null && !_target.CurrentStateData.IsTimeState())
            {
                _target.MouseEvents.IsInteractionDisabled = false;
            }
        }
    }
}
