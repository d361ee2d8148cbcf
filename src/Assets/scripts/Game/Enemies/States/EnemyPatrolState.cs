/*
 * Walks an enemy around its patrol waypoints in an endless loop and stops the character on exit.
 * The current index is kept on the enemy, so re-entering the state resumes where it left off.
 */
using System.Collections;

namespace game
{
    public class EnemyPatrolState : BaseState
    {
        private readonly IEnemy _enemy;
        private readonly CWaypoints _waypoints;

        public EnemyPatrolState(IEnemy enemy)
        {
            _enemy = enemy;
            _waypoints = CWaypoints.Instance;
        }

        public override IEnumerator Tick()
        {
            while (true)
            {
                // Wrapping here covers both the increment after the last waypoint and an index
                // left past the end of a shorter list.
                if (_enemy.PatrolIndex >= _enemy.PatrolWaypoints.Count)
                {
                    _enemy.PatrolIndex = 0;
                }

                // For non-spirit enemies, a non-null result from GetRoadDangerousPoint for the
                // route from the current road point to the target cancels the move. The index
                // resets to the first waypoint and the check runs again next frame, while spirits
                // skip the check entirely.
                if (_enemy.Config.Type != EnemyType.SPIRIT &&
                    _waypoints.GetRoadDangerousPoint(_enemy.CharacterController.CurrentRoadPoint,
                        _enemy.PatrolWaypoints[_enemy.PatrolIndex], true) != null)
                {
                    _enemy.PatrolIndex = 0;
                    yield return null;
                }
                else
                {
                    yield return _enemy.CharacterController.MoveToPoint(_enemy.PatrolWaypoints[_enemy.PatrolIndex]);
                    _enemy.PatrolIndex++;
                }
            }
        }

        public override void OnStateExit()
        {
            _enemy.CharacterController.StopMoving();
        }
    }
}
