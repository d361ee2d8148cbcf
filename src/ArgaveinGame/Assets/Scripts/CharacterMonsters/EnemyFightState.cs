/*
 * A fight state that does all its work on entry. The enemy stops, faces the character controller
 * it was given and starts the attack animation.
 */
using UnityEngine;

namespace game
{
    public class EnemyFightState : BaseState
    {
        /// <summary>
        /// The hash is computed once and shared by every instance, so Play does not hash the name
        /// on each entry.
        /// </summary>
        private static readonly int AttackAction = Animator.StringToHash("attack");
        private readonly IEnemy _enemy;
        private readonly CharacterController _characterController;

        public EnemyFightState(IEnemy enemy, CharacterController characterController)
        {
            _enemy = enemy;
            _characterController = characterController;
        }

        public override void OnStateEnter()
        {
            _enemy.CharacterController.StopMoving();
            _enemy.CharacterController.SetDirection(_characterController.transform.position);
            _enemy.CharacterController.Animator.Play(AttackAction);
        }
    }
}
