/*
 * Freezes an enemy for a set time. Entering turns off the enemy's animator and mouse interaction
 * and removes it from the unit controller's active enemies. Tick shows a child ice block and
 * counts the freeze time down frame by frame. It then plays the block's hide animation, hides the
 * block and hands the enemy to its main state. Exiting re-enables both and adds the enemy back as
 * active.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class EnemyFrozenState : BaseState
    {
        private IEnemy _enemy;
        private float _freezeTime;

        public EnemyFrozenState(IEnemy enemy, float freezeTime)
        {
            _enemy = enemy;
            _freezeTime = freezeTime;
        }

        public override IEnumerator Tick()
        {
            // Transform.Find searches only direct children by name and returns null when none
            // matches.
            var iceblock = _enemy.CharacterController.transform.Find("iceblock");
            iceblock.gameObject.SetActive(true);
            iceblock.GetComponentInChildren<Animator>().Play("show");
            while (_freezeTime > 0)
            {
                _freezeTime -= Time.deltaTime;
                yield return null;
            }

            iceblock.GetComponentInChildren<Animator>().Play("hide");
            // Skipping one frame lets the Animator report the hide state, rather than the show
            // state, before its progress is read.
            yield return null;
            // The wait for the hide clip is capped at 3 seconds of frame time, so a clip that
            // never reaches normalizedTime 1 cannot keep the enemy frozen.
            var maxTime = 3.0f;
            var passedTime = 0.0f;

            while (iceblock.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f &&
                   passedTime <= maxTime)
            {
                passedTime += Time.deltaTime;
                yield return null;
            }

            iceblock.gameObject.SetActive(false);
            _enemy.GoToMainState();
        }

        public override void OnStateEnter()
        {
            _enemy.CharacterController.Animator.enabled = false;
            _enemy.MouseEvents.IsInteractionDisabled = true;
            CLevelController.Instance.GetUnitController().RemoveActiveEnemy(_enemy);
        }

        public override void OnStateExit()
        {
            _enemy.CharacterController.Animator.enabled = true;
            _enemy.MouseEvents.IsInteractionDisabled = false;
            CLevelController.Instance.GetUnitController().AddActiveEnemy(_enemy);
        }
    }
}
