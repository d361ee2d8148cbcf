/*
 * Controls a worker's idle behaviour and decides where it should go next. On entry it sends the
 * worker to BlockedState if the road home is dangerous, to MoveWithBagState if it carries a bag,
 * or to HomeIdleState if it is already home. Otherwise Tick runs a short excursion, then walks the
 * worker home and hands over to HomeIdleState. While the state is active, a road-danger listener
 * keeps re-checking the route home. For heroes and dogs, a per-frame coroutine looks for an enemy
 * to fight. OnStateExit undoes both and restores run speed.
 */
using System.Collections;
using Interactable;
using UnityEngine;

namespace game
{
    public class IdleState : BaseState
    {
        private readonly IWorker _worker;
        private Coroutine _checkForEnemyCoroutine;

        public IdleState(IWorker worker)
        {
            _worker = worker;
        }

        /// <summary>
        /// Runs one excursion and then returns home; the first yield defers all of it by one frame.
        /// </summary>
        public override IEnumerator Tick()
        {
            yield return null;
            _worker.SetSpeedMode(WorkerSpeedMode.WALK);

            // Heroes wander to a random free waypoint and rest there; other workers use their
            // fixed idle point if they have one.
            if (_worker.WorkerType == E_PEOPLE_TYPE.E_HERO)
            {
                var randomPoint = CWaypoints.Instance.GetRandomFreePoint(_worker.CharacterController.CurrentRoadPoint);
                if (randomPoint != null)
                {
                    // Passed to MoveToPoint as a stop condition: the walk is cut short once a
                    // dangerous point appears between the current road point and the chosen
                    // target.
                    System.Func<bool> isMovementStopped = () => CWaypoints.Instance.GetRoadDangerousPoint(_worker.CharacterController.CurrentRoadPoint, randomPoint) != null;
                    yield return _worker.CharacterController.MoveToPoint(randomPoint, true, isMovementStopped);
                    _worker.CharacterController.StopMoving();
                    _worker.CharacterController.RotateFace();
                    // The integer overload of Random.Range excludes its upper bound, so this plays
                    // "rest1" or "rest2".
                    _worker.CharacterController.Animator.Play($"rest{Random.Range(1, 3)}");
                    yield return new WaitForSeconds(Random.Range(3f, 5f));
                }
            }
            else if (_worker.StayIdlePoint != null)
            {
                yield return _worker.CharacterController.MoveToPoint(_worker.StayIdlePoint, false);
                _worker.CharacterController.StopMoving();
                _worker.CharacterController.RotateFace();
                yield return new WaitForSeconds(_worker.Config.IdleWaitTime);
            }

            // Every branch, including a hero with no free point or a worker with no idle point,
            // ends with the walk home.
            yield return _worker.CharacterController.MoveToPoint(_worker.HomePoint, false);
            _worker.StateMachine.SetState(new HomeIdleState(_worker));
        }

        public override void OnStateEnter()
        {
            // The listener is added before any early return so that OnStateExit can remove it
            // whichever branch is taken.
            CLevelController.Instance.OnRoadDangerChange.AddListener(CheckForRoadBlock);
            if (CWaypoints.Instance.GetRoadDangerousPoint(_worker.CharacterController.CurrentRoadPoint,
                _worker.HomePoint) != null)
            {
                _worker.StateMachine.SetState(new BlockedState(_worker));
                return;
            }

            CLevelController.Instance.GetUnitController().RegisterWorker(_worker);
            // Null when the worker does not implement IScare, which GetValueOrDefault turns into
            // false. The flag is read before it is reset so its value can still be passed to
            // MoveWithBagState.
            var isScared = (_worker as IScare)?.WasScaredRecently;
            if (isScared.GetValueOrDefault())
            {
                ((IScare) _worker).WasScaredRecently = false;
            }
            if (_worker.Bag != null)
            {
                _worker.StateMachine.SetState(new MoveWithBagState(_worker, isScared.GetValueOrDefault()));
                return;
            }
            if (_worker.CharacterController.CurrentRoadPoint == _worker.HomePoint)
            {
                _worker.StateMachine.SetState(new HomeIdleState(_worker));
                return;
            }

            // Only heroes and dogs scan for enemies; the coroutine runs on the character
            // controller and is stopped in OnStateExit.
            if (_worker.WorkerType == E_PEOPLE_TYPE.E_HERO || _worker.WorkerType == E_PEOPLE_TYPE.E_DOG)
            {
                _checkForEnemyCoroutine = _worker.CharacterController.StartCoroutine(CheckForNearbyEnemy());
            }
           
        }

        public override void OnStateExit()
        {
            _worker.SetSpeedMode(WorkerSpeedMode.RUN);
            CLevelController.Instance.OnRoadDangerChange.RemoveListener(CheckForRoadBlock);
            if (_checkForEnemyCoroutine != null)
            {
                _worker.CharacterController.StopCoroutine(_checkForEnemyCoroutine);
            }
        }

        /// <summary>
        /// Called on every road-danger change so a worker whose way home becomes blocked leaves
        /// idle at once.
        /// </summary>
        private void CheckForRoadBlock()
        {
            if (CWaypoints.Instance.GetRoadDangerousPoint(_worker.CharacterController.CurrentRoadPoint,
                _worker.HomePoint) != null)
            {
                _worker.StateMachine.SetState(new BlockedState(_worker));
            }
        }
        
        /// <summary>
        /// Polls once per frame until it hands the worker to FightingState.
        /// </summary>
        private IEnumerator CheckForNearbyEnemy()
        {
            var uc = CLevelController.Instance.GetUnitController();
            while (true)
            {
                // The search radius is half the collider's width, so only enemies practically
                // touching the worker are found.
                var enemies = uc.GetEnemiesInAZone(_worker.transform.position,
                    _worker.CharacterController.Collider.bounds.extents.x);
                // The first enemy that this worker type may target, that is currently targetable
                // and not immune to damage.
                var enemy = enemies.Find(e =>
                    e.Config.CanBeTargetedBy == _worker.WorkerType && e.CanBeTarget() && !e.Config.IsImmuneToDamage);
                if (enemy != null)
                {
                    // A requirement sprite means a resource cost: without enough of it the enemy
                    // is skipped and the scan repeats next frame.
                    if (enemy.Config.SpecialRequirementsSprite)
                    {
                        if (CLevelController.Instance.EnoughResource(enemy.Config.SpecialRequirementsSprite))
                        {
                            _worker.StateMachine.SetState(new FightingState(_worker, enemy));
                            yield break;
                        }
                    }
                    else
                    {
                        _worker.StateMachine.SetState(new FightingState(_worker, enemy));
                        yield break;
                    }
                }

                yield return null;
            }
        }
    }
}
