/*
 * Runs a worker's melee fight with one enemy. Entry needs a FightingWeapon component; without one
 * it logs an error and falls back to default. Otherwise it subscribes to the enemy's defeat, faces
 * the enemy, plays the attack animation and tells the enemy to fight back. Tick deals weapon
 * damage once per cooldown until something ends the state. On exit the defeat listener and the
 * target are dropped, and an enemy with hit points left is sent back to its main state.
 */
using System.Collections;

namespace game
{
    public class FightingState : BaseState
    {
        private readonly IWorker _worker;
        private readonly IEnemy _enemy;
        private readonly FightingWeapon _weapon;
        private float _timePassed;

        public FightingState(IWorker worker, IEnemy enemy)
        {
            _worker = worker;
            _enemy = enemy;
            _weapon = worker.CharacterController.GetComponent<FightingWeapon>();
        }

        public override IEnumerator Tick()
        {
            while (true)
            {
                _timePassed += UnityEngine.Time.deltaTime;
                // The timer resets to zero rather than being reduced by the cooldown, so the first
                // hit lands one full cooldown after entry and any time past the threshold is
                // dropped. With a 1 second cooldown at 60 fps, a hit comes about every 60 frames.
                if (_timePassed >= _weapon.AttackCooldown)
                {
                    _enemy.DealDamage(_weapon.GetDamage());
                    _timePassed = 0;
                }

                yield return null;
            }
        }

        public override void OnStateEnter()
        {
            if (_weapon == null)
            {
                UnityEngine.Debug.LogError($"{_worker.WorkerType}: Missing weapon component");
                _worker.ToDefaultState();
                return;
            }

            _enemy.OnDefeated.AddListener(OnEnemyDefeated);

            _worker.CharacterController.StopMoving();
            _worker.CharacterController.SetDirection(_enemy.CharacterController.transform.position);
            _worker.CharacterController.PlayAnimation("attack");

            _enemy.FightWith(_worker.CharacterController);
        }

        public override void OnStateExit()
        {
            _enemy.OnDefeated.RemoveListener(OnEnemyDefeated);

            _worker.CharacterController.StopMoving();
            // The cast requires the enemy to also implement IWorkerTarget.
            _worker.RemoveTarget((IWorkerTarget)_enemy);

            // An enemy with no hit points left is not sent back to its main state.
            if (_enemy.CurrentHp > 0)
            {
                _enemy.GoToMainState();
            }
        }

        private void OnEnemyDefeated(IEnemy arg0)
        {
            _worker.ToDefaultState();
            // Awards count only hero kills: skeletons advance one award and both tiger types
            // another, one unit each.
            if (_worker.WorkerType == E_PEOPLE_TYPE.E_HERO)
            {
                if (_enemy.Config.Type == EnemyType.SKELETON)
                {
                    GameController.Instance.GetAwardsController().AddAwardCollectableProgress(AwardCollectableType.KILL_X_SKELETONS_HERO, 1);
                }

                if (_enemy.Config.Type == EnemyType.TIGER || _enemy.Config.Type == EnemyType.TIGER_BOSS)
                {
                    GameController.Instance.GetAwardsController().AddAwardCollectableProgress(AwardCollectableType.KILL_X_TIGERS_HERO, 1);
                }
            }
        }
    }
}
