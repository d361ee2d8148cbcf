/*
 * Walks a penguin once along its patrol waypoints, then keeps it in place throwing at workers.
 * Each round picks a scareable worker within the attack radius and faces it. The penguin plays
 * throw and calls ScareMe at the configured mark of the clip, then waits for the clip to end. When
 * no worker qualifies it waits SearchTimeout seconds before searching again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    public class PenguinBehaviorState : BaseState
    {
        private readonly Penguin _penguin;
        private readonly List<Point> _path;

        private int _currentPathIndex;

        public PenguinBehaviorState(Penguin penguin)
        {
            _penguin = penguin;
            _path = _penguin.PatrolWaypoints;
        }

        public override IEnumerator Tick()
        {
            // The index restarts at zero on every Tick, so re-entering the state walks the whole
            // path again.
            _currentPathIndex = 0;

            while (_currentPathIndex < _path.Count)
            {
                yield return _penguin.CharacterController.MoveToPoint(_path[_currentPathIndex]);
                _currentPathIndex++;
            }

            _penguin.CharacterController.StopMoving();


            var uc = CLevelController.Instance.GetUnitController();
            // One WaitForSeconds object is built and reused for every idle wait rather than
            // allocating one per search.
            var searchTimeout = new WaitForSeconds(_penguin.SearchTimeout);

            while (true)
            {
                // Only workers implementing IScare are considered, and the first one whose
                // CanBeScared is true becomes the target.
                var target = uc.GetWorkersInZoneWithInterface<IScare>(_penguin.transform.position,
                        _penguin.AttackRadius)
                    .Find(w => w.CanBeScared);

                if (target == null)
                {
                    yield return searchTimeout;
                    continue;
                }

                _penguin.CharacterController.SetDirection((target as IWorker).transform.position);
                _penguin.CharacterController.Animator.Play("throw");

                // One frame lets the Animator enter the throw state before its normalizedTime is
                // compared.
                yield return null;

                // AttackAnimationAttackMark is a normalized clip time; a mark of 0.5 scares the
                // worker halfway through the throw.
                while (_penguin.CharacterController.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < _penguin.AttackAnimationAttackMark)
                {
                    yield return null;
                }

                target.ScareMe();

                while (_penguin.CharacterController.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
                {
                    yield return null;
                }

                _penguin.CharacterController.StopMoving();
            }
        }

        public override void OnStateExit()
        {
            _penguin.CharacterController.StopMoving();
        }
    }
}
