/*
 * Walks the thief goblin to the given interactable's road point, then switches to the work state
 * for that same target.
 */
using System.Collections;
using Interactable;

namespace game
{
    public class GoblinThiefMoveToTarget : BaseState
    {
        private readonly GoblinThief _goblin;
        private readonly InteractableObject _target;

        public GoblinThiefMoveToTarget(GoblinThief goblin, InteractableObject target)
        {
            _goblin = goblin;
            _target = target;
        }

        public override IEnumerator Tick()
        {
            yield return _goblin.CharacterController.MoveToPoint(_target.RoadPoint, true);
            // The target is passed along so the work state acts on the object the goblin has just
            // reached.
            _goblin.StateMachine.SetState(new GoblinThiefWorkState(_goblin, _target));
        }
    }
}
