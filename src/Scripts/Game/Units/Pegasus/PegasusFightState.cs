/*
 * Makes a pegasus chase an enemy at run speed, face it, play "attack" and tell the enemy to fight
 * back through FightWith. It then deals damage on a cooldown until the enemy reports defeat, which
 * sends the pegasus back to patrolling. The defeat listener is attached only between enter and
 * exit.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class PegasusFightState : BaseState
    {
        private readonly Pegasus _pegasus;
        private readonly IEnemy _enemy;
        private readonly FightingWeapon _weapon;

        private float _timePassed;

        public PegasusFightState(Pegasus pegasus, IEnemy enemy)
        {
            _pegasus = pegasus;
            _enemy = enemy;
            // Cooldown and damage come from a FightingWeapon component on the pegasus itself.
            _weapon = _pegasus.GetComponent<FightingWeapon>();
        }

        public override IEnumerator Tick()
        {
            _pegasus.GetComponent<AudioSource>()?.Play();
            _pegasus.Speed = _pegasus.RunSpeed;
            yield return _pegasus.FollowTarget(_enemy.CharacterController);
            _pegasus.StopMoving();
            _pegasus.SetDirection(_enemy.CharacterController.transform.position, false);
            _pegasus.Animator.Play("attack");
            _enemy.FightWith(_pegasus);
            // This loop never ends by itself; only the defeat callback or another SetState leaves
            // it. Time builds up each frame, and the first hit lands one full cooldown after
            // arrival. For example, a 1.5 s cooldown at 60 fps means a hit about every 90 frames.
            while (true)
            {
                _timePassed += Time.deltaTime;
                if (_timePassed >= _weapon.AttackCooldown)
                {
                    _enemy.DealDamage(_weapon.GetDamage());
                    // The timer resets to zero instead of subtracting the cooldown, so the part of
                    // the frame past the cooldown is dropped.
                    _timePassed = 0f;
                }
                
                yield return null;
            }
        }

        public override void OnStateEnter()
        {
            _enemy.OnDefeated.AddListener(OnEnemyDefeated);
        }

        public override void OnStateExit()
        {
            _enemy.OnDefeated.RemoveListener(OnEnemyDefeated);
        }

        private void OnEnemyDefeated(IEnemy arg0)
        {
            _pegasus.StateMachine.SetState(new PegasusPatrolState(_pegasus));
        }
    }
}
