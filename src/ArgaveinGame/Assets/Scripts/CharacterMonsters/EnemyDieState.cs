/*
 * A death state whose tick raises the enemy's OnDefeated, passing the enemy itself, and then
 * yields the enemy's DeathProcessor enumerator.
 */
using System.Collections;

namespace game
{
    public class EnemyDieState : BaseState
    {
        private IEnemy _enemy;
        private GameController _gc;

        public EnemyDieState(IEnemy enemy)
        {
            _enemy = enemy;
        }

        public override IEnumerator Tick()
        {
            _enemy.OnDefeated.Invoke(_enemy);
            yield return _enemy.DeathProcessor();
        }
    }
}
