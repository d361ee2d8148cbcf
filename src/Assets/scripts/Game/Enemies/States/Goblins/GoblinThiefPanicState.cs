/*
 * Makes a thief goblin drop what it carries and run home faster under a scared animation, then go
 * back to waiting. The speed boost is added on entry and taken off on exit, so the two must stay
 * paired.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class GoblinThiefPanicState : BaseState
    {
        private readonly GoblinThief _goblin;

        public GoblinThiefPanicState(GoblinThief goblin)
        {
            _goblin = goblin;
        }

        public override IEnumerator Tick()
        {
            if (_goblin.StolenResources != null)
            {
                // The copy is taken before the list goes to the level controller and is then
                // subtracted from it, so the goblin keeps none of what it held.
                var copy = _goblin.StolenResources.Copy();
                CLevelController.Instance.AddResources(_goblin.StolenResources, _goblin.transform.position);
                _goblin.StolenResources.RemResourceList(copy);
            }

            _goblin.CharacterController.Animator.SetBool("IsScared", true);
            yield return _goblin.CharacterController.MoveToPoint(_goblin.StartPoint, true);
            _goblin.CharacterController.Animator.SetBool("IsScared", false);
            // The collider is switched back on only once the run home is over.
            _goblin.collider.enabled = true;
            _goblin.CharacterController.StateMachine.SetState(new GoblinThiefWaitState(_goblin));
        }

        public override void OnStateEnter()
        {
            _goblin.CharacterController.Speed += 2f;
        }

        public override void OnStateExit()
        {
            _goblin.CharacterController.Speed -= 2f;
        }
    }
}
