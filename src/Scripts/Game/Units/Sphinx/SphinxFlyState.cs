/*
 * Flies a sphinx to a target point, turns it to face forward and leaves it standing idle. While
 * flying, its DangerWeight is 0 and mouse interaction is disabled. On exit they are set to 1 and
 * enabled, whatever they were before entry.
 */
using System.Collections;

namespace game
{
    public class SphinxFlyState : BaseState
    {
        private readonly Sphinx _sphinx;
        private readonly Point _targetPoint;

        public SphinxFlyState(Sphinx sphinx, Point targetPoint)
        {
            _sphinx = sphinx;
            _targetPoint = targetPoint;
        }

        public override IEnumerator Tick()
        {
            yield return _sphinx.FlyToPoint(_targetPoint.Position, false);
            _sphinx.RotateFace();
            _sphinx.StateMachine.SetState(new StandIdleState(_sphinx));
        }

        public override void OnStateExit()
        {
            _sphinx.InteractableObject.DangerWeight = 1;
            _sphinx.InteractableObject.MouseEvents.IsInteractionDisabled = false;
        }

        public override void OnStateEnter()
        {
            _sphinx.InteractableObject.DangerWeight = 0;
            _sphinx.InteractableObject.MouseEvents.IsInteractionDisabled = true;
        }
    }
}
