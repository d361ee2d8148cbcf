/*
 * Brings a flying worker home and into HomeIdleState. Entry registers the worker with the unit
 * controller and, if it carries a bag, switches to FlyWithBagState first. Otherwise Tick flies it
 * home when it is elsewhere, stops it, turns it to face and hands it to HomeIdleState.
 */
using System.Collections;

namespace game
{
    public class FlyingWorkerIdleState : BaseState
    {
        private readonly IWorker _worker;
        private bool _skipStartFly;

        /// <summary>
        /// skipStartFly is passed to FlyToPoint as its second argument.
        /// </summary>
        public FlyingWorkerIdleState(IWorker worker, bool skipStartFly = false)
        {
            _worker = worker;
            _skipStartFly = skipStartFly;
        }

        public override IEnumerator Tick()
        {
            // A worker already on its home point skips the flight.
            if (_worker.CharacterController.CurrentRoadPoint != _worker.HomePoint)
            {
                var homePoint = _worker.HomePoint;
                yield return _worker.CharacterController.FlyToPoint(homePoint.Position, _skipStartFly);
            }

            _worker.CharacterController.StopMoving();
            _worker.CharacterController.RotateFace();
            _worker.StateMachine.SetState(new HomeIdleState(_worker));
        }

        public override void OnStateEnter()
        {
            CLevelController.Instance.GetUnitController().RegisterWorker(_worker);

            if (_worker.Bag != null)
            {
                _worker.StateMachine.SetState(new FlyWithBagState(_worker));
            }
        }
    }
}
