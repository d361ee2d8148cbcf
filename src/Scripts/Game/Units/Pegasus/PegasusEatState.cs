/*
 * Sends a pegasus at run speed to its feeder's road point, faces the feeder, plays "feed" and
 * switches the feeder to its manual-time state. When the current feeder state's transition reports
 * that it has finished, the feed count goes up and the pegasus returns to patrolling. The listener
 * is attached on enter and detached on exit.
 */
using System.Collections;

namespace game
{
    public class PegasusEatState : BaseState
    {
        private readonly Pegasus _pegasus;
        private int _currentMoveIndex;
        private bool _inverseMoveDirection;

        public PegasusEatState(Pegasus pegasus)
        {
            _pegasus = pegasus;
        }

        public override IEnumerator Tick()
        {
            yield return _pegasus.MoveToPoint(_pegasus.Feeder.RoadPoint);
            _pegasus.StopMoving();
            _pegasus.SetDirection(_pegasus.Feeder.transform.position, false);
            _pegasus.Animator.Play("feed");
            _pegasus.Feeder.ActivateManualTimeState();
        }

        public override void OnStateEnter()
        {
            _pegasus.Speed = _pegasus.RunSpeed;
            _pegasus.Feeder.CurrentStateData.Transition.OnTransitionFinished.AddListener(OnTransitionFinished);
        }

        public override void OnStateExit()
        {
            _pegasus.Feeder.CurrentStateData.Transition.OnTransitionFinished.RemoveListener(OnTransitionFinished);
        }

        /// <summary>
        /// SetState here leaves this state, and its exit detaches this listener.
        /// </summary>
        private void OnTransitionFinished(Interactable.StateTransition transition)
        {
            _pegasus.FeededTimes++;
            _pegasus.StateMachine.SetState(new PegasusPatrolState(_pegasus));
        }
    }
}
