/*
 * Boss enemy that scares workers only while patrolling and reacts to arrivals by worker type: a
 * wife sets it on fire, and heroes can only fight it while it burns. Outside callers can stash and
 * restore its special-requirement sprite. On death it hides its fire and timer, speeds up and runs
 * off to a waypoint.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    public class TigerBoss : CEnemy
    {
        [SerializeField]
        private CountDownTimer timer;
        [SerializeField]
        private float timeOnFire;
        [SerializeField]
        private Transform fireBlock;
        [SerializeField]
        private Transform onDeathPoint;
        public Sprite mana;
        public Sprite gold;
        public UnityEvent OnFireTrapActivated = new UnityEvent();

        private Sprite specReqTmp;

        protected override void Update()
        {
            if (StateMachine.CurrentState.GetType() != typeof(EnemyPatrolState))
            {
                return;
            }

            ScareWorkers();
        }

        public override void OnWorkerArrived(IWorker hero)
        {
            if (hero.WorkerType == E_PEOPLE_TYPE.E_WIFE)
            {
                // The fire state gets the burn time, the fire block and the countdown timer.
                // Afterwards only E_TIME workers can target the boss.
                StateMachine.SetState(new TigerBossOnFireState(this, hero, timeOnFire, fireBlock, timer));
                OnFireTrapActivated.Invoke();
                Config.CanBeTargetedBy = E_PEOPLE_TYPE.E_TIME;
            }

            // A hero who arrives before the boss is burning is sent back to its default state
            // instead of fighting.
            if (hero.WorkerType == E_PEOPLE_TYPE.E_HERO && StateMachine.CurrentState.GetType() != typeof(TigerBossOnFireState)) {
                hero.ToDefaultState();
            }

            if (hero.WorkerType == E_PEOPLE_TYPE.E_HERO && StateMachine.CurrentState.GetType() == typeof(TigerBossOnFireState)) {
                base.OnWorkerArrived(hero);
            }
            // The target marker is hidden after every arrival, whatever the worker type.
            CheckMarker.SetActive(false);
        }

        public void ClearSpecialRec()
        {
            specReqTmp = Config.SpecialRequirementsSprite;
            Config.SpecialRequirementsSprite = null;
         }

        public void SetSpecialRec()
        {
            // Restores the sprite only if ClearSpecialRec stashed a non-null one.
            if(specReqTmp) Config.SpecialRequirementsSprite = specReqTmp;
        }

        public override IEnumerator DeathProcessor()
        {
            CharacterController.StopMoving();

            GameController gameController = GameController.Instance;
            CLevelController levelController = CLevelController.Instance;

            gameController.GetSoundManager().PlayOneShotSound(Config.DefeatSound);

            levelController.GetUnitController().RemoveActiveEnemy(this);
            levelController.OnEnemyDefeated.Invoke(this);
            ApplyCollectableAward();
            Config.OnDeathAnimationStarted.Invoke();

            fireBlock.gameObject.SetActive(false);
            timer.gameObject.SetActive(false);
            // Runs off four times faster toward the waypoint nearest onDeathPoint. The state
            // machine carries out the move after this coroutine has ended.
            CharacterController.Speed *= 4;

            StateMachine.SetState(new MoveToPointState(CharacterController, CWaypoints.Instance.GetNearPoint(onDeathPoint.position), 0.0f, true));
            yield return null;

        }
    }
}
