/*
 * Sets the tiger boss on fire for a timed window after a five-second summon with the worker.
 * During the window it costs 80 gold and 0 mana to target, and only the hero type may target it.
 * Afterwards it goes back to 0 gold, 100 mana and the wife type. ClearSpecialRec on entry and
 * SetSpecialRec on exit bracket the state.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class TigerBossOnFireState : BaseState
    {
        private TigerBoss tiger;
        private IWorker hero;
        private float stateTime;
        private Transform fireBlock;
        private CountDownTimer downTimer;

        public TigerBossOnFireState(TigerBoss tigerBoss, IWorker heroWife, float time, Transform fire , CountDownTimer timer)
        {
            tiger = tigerBoss;
            hero = heroWife;
            stateTime = time;
            fireBlock = fire;
            downTimer = timer;
        }
        public override IEnumerator Tick()
        {
            GameController.Instance.GetSoundManager().PlayOneShotSound(tiger.Config.SummonSound);
            tiger.CharacterController.SetDirection(hero.transform.position);
            tiger.CharacterController.Animator.Play("summon");
            hero.CharacterController.Animator.Play("magic");
            // The whole Tick lasts 5 seconds plus stateTime, for example 15 seconds when stateTime
            // is 10.
            yield return new WaitForSeconds(5f);
            hero.ToDefaultState();

            tiger.Config.SetTargetPrice[tiger.gold] = 80;
            tiger.Config.SetTargetPrice[tiger.mana] = 0;
            tiger.Config.CanBeTargetedBy =E_PEOPLE_TYPE.E_HERO;
            downTimer.gameObject.SetActive(true);
            // The countdown runs for the same stateTime as the wait below, so the timer and the
            // fire block end together.
            downTimer.StartTimerReverse(stateTime);
            fireBlock.gameObject.SetActive(true);
            yield return new WaitForSeconds(stateTime);
            fireBlock.gameObject.SetActive(false);
            downTimer.gameObject.SetActive(false);
            tiger.Config.SetTargetPrice[tiger.gold] = 0;
            tiger.Config.SetTargetPrice[tiger.mana] = 100;
            tiger.GoToMainState();
            // This target type is restored after GoToMainState is called, not before.
            tiger.Config.CanBeTargetedBy = E_PEOPLE_TYPE.E_WIFE;
        }

        public override void OnStateEnter()
        {
            tiger.ClearSpecialRec();
            base.OnStateEnter();
        }

        public override void OnStateExit()
        {
            tiger.SetSpecialRec();
            base.OnStateExit();
        }
    }
}
