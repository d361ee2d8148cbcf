/*
 * Sends a worker to an alarm point. Entering cancels whatever interaction the worker had, Tick
 * waits for the move to finish, and the worker then returns to its default state.
 */
using System.Collections;

namespace game
{
    public class AlarmBellState : BaseState
    {
        private readonly IWorker _worker;
        private readonly Point _point;

        public AlarmBellState(IWorker worker, Point alarmPoint)
        {
            _worker = worker;
            _point = alarmPoint;
        }

        public override IEnumerator Tick()
        {
            yield return _worker.CharacterController.MoveToPoint(_point, true);

            _worker.ToDefaultState();
        }

        public override void OnStateEnter()
        {
            _worker.CurrentTarget?.CancelInteraction();
        }
    }
}
