/*
 * Handles a worker whose road home is blocked. On entry it stops the worker and unregisters it
 * from the unit controller. Axemen and gremlins wait in place with a bubble shown and recheck
 * whenever road danger changes, leaving for AwakeAnimationState once no dangerous point lies
 * between their road point and home. Every other worker type is teleported to its idle point and
 * sent to its default state. Exit removes the listener, re-registers the worker and hides the
 * bubble, whichever branch was taken.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class BlockedState : BaseState
    {
        private readonly IWorker _worker;
        private readonly CLevelController _levelController;
        private readonly CWaypoints _waypoints;

        public BlockedState(IWorker worker)
        {
            _worker = worker;
            _levelController = CLevelController.Instance;
            _waypoints = CWaypoints.Instance;
        }

        private void CheckIfStillBlocked()
        {
            // These guards drop calls that arrive when the worker or its controller is gone or
            // inactive.
            if (_worker == null || _worker.CharacterController == null ||
                !_worker.CharacterController.gameObject.activeSelf)
            {
                return;
            }

            // A null result means no dangerous point remains on the route home.
            var point = _waypoints.GetRoadDangerousPoint(_worker.CharacterController.CurrentRoadPoint, _worker.HomePoint);
            if (point == null)
            {
                _worker.StateMachine.SetState(new AwakeAnimationState(_worker));
            }
        }

        public override void OnStateEnter()
        {
            _worker.CharacterController.StopMoving();
            _levelController.GetUnitController().UnregisterWorker(_worker);

            if (_worker.WorkerType != E_PEOPLE_TYPE.E_AXEMAN && _worker.WorkerType != E_PEOPLE_TYPE.E_GREMLIN)
            {
                _worker.CharacterController.StartCoroutine(TeleportHome());
            }
            else
            {
                _levelController.OnRoadDangerChange.AddListener(CheckIfStillBlocked);
                // SetDirection receives a point here, offset from the worker by
                // PlaneForwardDirection.
                var directionToHouse = _worker.transform.position - CommonIncludes.PlaneForwardDirection;
                _worker.CharacterController.SetDirection(directionToHouse);
                // Snaps the worker onto its current road point so it waits exactly there.
                _worker.CharacterController.SetCurrentPosition(_worker.CharacterController.CurrentRoadPoint.Position);
                _worker.transform.Find("worker_bubble")?.gameObject.SetActive(true);
            }
        }

        public override void OnStateExit()
        {
            // Runs for both branches, including the teleport branch, which never subscribed.
            _levelController.OnRoadDangerChange.RemoveListener(CheckIfStillBlocked);
            _levelController.GetUnitController().RegisterWorker(_worker);
            _worker.transform.Find("worker_bubble")?.gameObject.SetActive(false);
        }

        private IEnumerator TeleportHome()
        {
            var prefab = _levelController.WorkerTeleportPrefab;
            // Two effects are spawned, one where the worker stands and one at its idle point, and
            // both play "blast".
            var teleportFrom = Object.Instantiate(prefab);
            var teleportTo = Object.Instantiate(prefab);

            teleportFrom.transform.position = _worker.transform.position;
            teleportTo.transform.position = _worker.StayIdlePoint.Position;

            var animator = teleportFrom.GetComponent<Animator>();
            animator.Play("blast");
            teleportTo.GetComponent<Animator>().Play("blast");

            // Only the departure effect's animator is polled. The worker jumps at its half-way
            // mark, and the state ends once the animation has played through.
            while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < .5f)
            {
                yield return null;
            }

            _worker.CharacterController.SetCurrentPosition(_worker.StayIdlePoint.Position);

            while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
            {
                yield return null;
            }

            _worker.ToDefaultState();

            // The effect objects are destroyed only after the worker has been sent to its default
            // state.
            Object.Destroy(teleportFrom);
            Object.Destroy(teleportTo);
        }
    }
}
