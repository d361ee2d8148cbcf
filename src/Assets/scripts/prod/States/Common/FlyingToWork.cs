/*
 * Flies a worker to its current target and reports its arrival there. If the target's interaction
 * is canceled during the flight, the worker goes back to its default state; the cancel callback is
 * registered on entry and removed on exit.
 */
using System.Collections;
using UnityEngine.Events;

namespace game
{
    public class FlyingToWork : BaseState
    {
        private readonly IWorker _worker;
        private readonly IWorkerTarget _target;

        public FlyingToWork(IWorker worker, IWorkerTarget target)
        {
            _worker = worker;
            _target = target;
        }

        public override IEnumerator Tick()
        {
            // The destination comes from the worker's CurrentTarget, while the cancel callback is
            // registered on the target passed to the constructor.
            var point = _worker.CurrentTarget.OffsetPoint;
            yield return _worker.CharacterController.FlyToPoint(point);

            _worker.CurrentTarget.OnWorkerArrived(_worker);
        }
        
        public override void OnStateEnter()
        {
            _target.CancelInteractionDelegates.Add(OnInteractionCanceled);
        }

        public override void OnStateExit()
        {
            _target.CancelInteractionDelegates.Remove(OnInteractionCanceled);
        }
        
        private void OnInteractionCanceled()
        {
            _worker.ToDefaultState();
        }
    }
}
