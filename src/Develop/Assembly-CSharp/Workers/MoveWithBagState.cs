/*
 * Carries the worker's bag to a resource drop point, drops it, clears the bag and returns the
 * worker to its default state. The drop point is fixed in the constructor: the base point on
 * request, otherwise the point the unit controller picks for the bag. While the state is active it
 * listens for road danger changes.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class MoveWithBagState : BaseState
    {
        private readonly CUnitController _unitController;
        private readonly IWorker _worker;
        private readonly bool _useBaseDropPoint;
        private readonly ResourcesDropPoint _dropPoint;

        public MoveWithBagState(IWorker worker, bool useBaseDropPoint = false)
        {
            _worker = worker;
            _useBaseDropPoint = useBaseDropPoint;
            _unitController = CLevelController.Instance.GetUnitController();
            _dropPoint = _useBaseDropPoint
                ? _unitController.BaseResourceDropPoint
                : _unitController.GetResourceDropPoint(_worker.Bag);
        }

        public override IEnumerator Tick()
        {
            yield return _worker.CharacterController.MoveToPoint(_dropPoint.Point, true);
            _dropPoint.DropResources(_worker.Bag);
            // On an AbstractWorker, assigning null here also clears the IsBag animator flag
            // through the Bag setter.
            _worker.Bag = null;

            _worker.CharacterController.StopMoving();
            yield return null;
            _worker.ToDefaultState();
        }

        public override void OnStateEnter()
        {
            _worker.SetSpeedMode(WorkerSpeedMode.RUN);
            CLevelController.Instance.OnRoadDangerChange.AddListener(CheckForRoadBlock);
        }

        public override void OnStateExit()
        {
            CLevelController.Instance.OnRoadDangerChange.RemoveListener(CheckForRoadBlock);
        }

        /// <summary>
        /// Danger on the road home moves the worker to BlockedState. Danger only on the road to the
        /// drop point restarts this state with the same flag, so the constructor picks the drop
        /// point again.
        /// </summary>
        private void CheckForRoadBlock()
        {
            if (CWaypoints.Instance.GetRoadDangerousPoint(_worker.CharacterController.CurrentRoadPoint,
                _worker.HomePoint) != null)
            {
                _worker.StateMachine.SetState(new BlockedState(_worker));
            }
            else if (CWaypoints.Instance.GetRoadDangerousPoint(_worker.CharacterController.CurrentRoadPoint,
                _dropPoint.Point) != null)
            {
                _worker.StateMachine.SetState(new MoveWithBagState(_worker, _useBaseDropPoint));
            }
        }
    }
}
