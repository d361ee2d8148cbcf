/*
 * Sends a defeated enemy back to its spawn point's road point at speed 4, then fires its defeat
 * event and returns it to the spawn point's pool; leaving the state resets the speed.
 */
using System.Collections;

namespace game
{
    public class EnemyMoveBackState : BaseState
    {
        private readonly IEnemy _enemy;

        public EnemyMoveBackState(IEnemy enemy)
        {
            _enemy = enemy;
        }

        public override IEnumerator Tick()
        {
            yield return _enemy.CharacterController.MoveToPoint(_enemy.SpawnPoint.RoadPoint);
            _enemy.OnDefeated.Invoke(_enemy);
            _enemy.SpawnPoint.PutEnemyBackToPool(_enemy);
        }

        public override void OnStateEnter()
        {
            _enemy.CharacterController.Speed = 4;
        }

        public override void OnStateExit()
        {
            _enemy.CharacterController.ResetSpeed();
        }
    }
}
