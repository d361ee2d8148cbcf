/*
 * Registers a new enemy as active and plays its summon sound on entry. Tick then plays the
 * optional awake animation with its start and finish events and hands the enemy to its main state.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class EnemySpawnState : BaseState
    {
        private readonly IEnemy _enemy;
        /// <summary>
        /// The state name is hashed once for the class, so Animator calls look it up by integer id.
        /// </summary>
        private static readonly int SpawnAction = Animator.StringToHash("awake");

        public EnemySpawnState(IEnemy enemy)
        {
            _enemy = enemy;
        }

        public override IEnumerator Tick()
        {
            // An animator with no awake state on layer 0 goes straight to the main state, and
            // neither spawn animation event fires.
            if (_enemy.CharacterController.Animator.HasState(0, SpawnAction))
            {
                _enemy.Config.OnSpawnAnimationStarted.Invoke();
                _enemy.CharacterController.Animator.Play(SpawnAction);
                // One frame lets the Animator switch to the awake state before its normalizedTime
                // is polled.
                yield return null;

                while (_enemy.CharacterController.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
                {
                    yield return null;
                }

                _enemy.Config.OnSpawnAnimationFinished.Invoke();
            }

            _enemy.GoToMainState();
        }

        public override void OnStateEnter()
        {
            CLevelController.Instance.GetUnitController().AddActiveEnemy(_enemy);
            GameController.Instance.GetSoundManager().PlayOneShotSound(_enemy.Config.SummonSound);
        }
    }
}
