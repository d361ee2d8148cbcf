/*
 * Flies a worker carrying a bag to the base drop point, drops the bag's resources there and clears
 * the bag before returning to the default state.
 */
using System.Collections;

namespace game
{
    public class FlyWithBagState : BaseState
    {
        private readonly CUnitController _unitController;
        private readonly IWorker _worker;

        public FlyWithBagState(IWorker worker)
        {
            _worker = worker;
            _unitController = CLevelController.Instance.GetUnitController();
        }

        public override IEnumerator Tick()
        {
            var dropPoint = _unitController.BaseResourceDropPoint;
            yield return _worker.CharacterController.FlyToPoint(dropPoint.Point.Position);

            dropPoint.DropResources(_worker.Bag);
            // Clearing the bag matters, because FlyingWorkerIdleState redirects here whenever Bag
            // is not null on entry.
            _worker.Bag = null;
            _worker.CharacterController.StopMoving();

            // One frame passes before the state change.
            yield return null;

            _worker.ToDefaultState();
        }
    }
}
