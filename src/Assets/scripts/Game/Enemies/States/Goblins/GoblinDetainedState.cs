/*
 * Stages a standoff between a hero and either a Goblin or a GoblinThief. Both characters stop,
 * face each other and play attack for the goblin's detention time. Afterwards a Goblin returns to
 * its main state, while a GoblinThief raises its scared event and switches to
 * GoblinThiefPanicState. Exiting sends the hero back to its default state.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class GoblinDetainedState : BaseState
    {
        private readonly Goblin _goblin;
        private readonly GoblinThief _goblinThief;
        private readonly IWorker _hero;

        /// <summary>
        /// Each constructor sets only one of the two goblin fields; Tick and the detention time
        /// choose their branch by whether _goblin is null.
        /// </summary>
        public GoblinDetainedState(Goblin goblin, IWorker hero)
        {
            _goblin = goblin;
            _hero = hero;
        }

        public GoblinDetainedState(GoblinThief goblinThief, IWorker hero)
        {
            _goblinThief = goblinThief;
            _hero = hero;
        }

        public override IEnumerator Tick()
        {
            IEnemy enemy;

            if (_goblin != null)
            {
                enemy = _goblin;
            }
            else
            {
                enemy = _goblinThief;
            }

            enemy.CharacterController.StopMoving();
            _hero.CharacterController.StopMoving();

            // One frame after both StopMoving calls lets the stops take effect before directions
            // and attack animations are set.
            yield return null;

            enemy.CharacterController.SetDirection(_hero.transform.position);
            enemy.CharacterController.Animator.Play("attack");

            _hero.CharacterController.SetDirection(enemy.CharacterController.transform.position);
            _hero.CharacterController.Animator.Play("attack");

            var detainedTime = _goblin != null ? _goblin.DetentionTime : _goblinThief.DetentionTime;
            // WaitForSeconds counts scaled time, so slowing or pausing game time stretches the
            // detention.
            yield return new WaitForSeconds(detainedTime);

            if (_goblin != null)
            {
                _goblin.GoToMainState();
            }
            else
            {
                _goblinThief.OnGoblinScared.Invoke();
                _goblinThief.StateMachine.SetState(new GoblinThiefPanicState(_goblinThief));
            }
        }

        public override void OnStateExit()
        {
            _hero.ToDefaultState();
        }
    }
}
