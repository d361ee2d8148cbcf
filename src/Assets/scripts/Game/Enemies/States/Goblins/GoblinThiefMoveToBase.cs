/*
 * Walks the thief goblin back to its start point and, once that move coroutine finishes, hands
 * control to the waiting state.
 */
using System.Collections;

namespace game
{
    public class GoblinThiefMoveToBase : BaseState
    {
        private readonly GoblinThief _goblin;

        public GoblinThiefMoveToBase(GoblinThief goblin)
        {
            _goblin = goblin;
        }

        public override IEnumerator Tick()
        {
            yield return _goblin.CharacterController.MoveToPoint(_goblin.StartPoint, true);
            _goblin.StateMachine.SetState(new GoblinThiefWaitState(_goblin));
        }
    }
}
