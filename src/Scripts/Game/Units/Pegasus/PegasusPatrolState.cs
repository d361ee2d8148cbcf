/*
 * Patrols a pegasus back and forth along MoveWaypoints. The index and direction are kept on the
 * pegasus, so a later patrol state resumes where the last one stopped. A fed pegasus instead walks
 * to the first waypoint, faces forward and stops.
 */
using System.Collections;

namespace game
{
    public class PegasusPatrolState : BaseState
    {
        private readonly Pegasus _pegasus;

        public PegasusPatrolState(Pegasus pegasus)
        {
            _pegasus = pegasus;
        }

        public override IEnumerator Tick()
        {
            if (_pegasus.IsFeeded)
            {
                yield return _pegasus.MoveToPoint(_pegasus.MoveWaypoints[0]);
                _pegasus.StopMoving();
                _pegasus.RotateFace();
                yield break;
            }
            while (true)
            {
                yield return _pegasus.MoveToPoint(_pegasus.MoveWaypoints[_pegasus.CurrentMoveIndex]);

                if (_pegasus.InverseMoveDirection)
                {
                    _pegasus.CurrentMoveIndex--;
                }
                else
                {
                    _pegasus.CurrentMoveIndex++;
                }

                // The direction flips when the next index is 0 or at least the last index. With 3
                // points from index 0: move to 0, index 1; move to 1, index 2 flips; move to 2,
                // index 1; move to 1, index 0 flips; move to 0, index 1.
                if (_pegasus.CurrentMoveIndex == 0 || _pegasus.CurrentMoveIndex >= _pegasus.MoveWaypoints.Count - 1)
                {
                    _pegasus.InverseMoveDirection = !_pegasus.InverseMoveDirection;
                }
            }
        }

        public override void OnStateEnter()
        {
            _pegasus.Speed = _pegasus.PatrolSpeed;
        }
    }
}
