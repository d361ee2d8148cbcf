/*
 * Sends a worker to an interactable target and calls OnWorkerArrived when it gets there. A target
 * that carries a CharacterController is followed as it moves. Any other target is reached by road,
 * and only in that case does the state listen for road danger. Cancelling the target's interaction
 * returns the worker to its default state, and exit removes both subscriptions.
 */
using System.Collections;
using Interactable;
using UnityEngine;

namespace game
{
    public class MovingToWorkState : BaseState
    {
        private readonly IWorker _worker;
        private readonly IWorkerTarget _target;

        public MovingToWorkState(IWorker worker, InteractableObject target)
        {
            _worker = worker;
            _target = target;
        }

        public override IEnumerator Tick()
        {
            if (_target.gameObject.GetComponent<CharacterController>() != null)
            {
                yield return _worker.CharacterController.FollowTarget(
                        _target.gameObject.GetComponent<CharacterController>());
            }
            else
            {
                // This subscribes here rather than in OnStateEnter, so a followed moving target
                // never gets danger checks. Removing an unadded UnityEvent listener on exit does
                // nothing.
                CLevelController.Instance.OnRoadDangerChange.AddListener(OnRoadDangerChange);
                yield return _worker.CharacterController.MoveToPoint(_target.RoadPoint);
            }
            
            _target.OnWorkerArrived(_worker);
        }

        public override void OnStateEnter()
        {
            _worker.SetSpeedMode(WorkerSpeedMode.RUN);
            if (_worker.Config.OrderReceivedSound != null)
            {
                GameController.Instance.GetSoundManager().PlayOneShotSound(_worker.Config.OrderReceivedSound);
            }

            _target.CancelInteractionDelegates.Add(OnInteractionCanceled);
        }


        public override void OnStateExit()
        {
            _target.CancelInteractionDelegates.Remove(OnInteractionCanceled);
            CLevelController.Instance.OnRoadDangerChange.RemoveListener(OnRoadDangerChange);
        }

        private void OnInteractionCanceled()
        {
            _worker.ToDefaultState();
        }

        private void OnRoadDangerChange()
        {
            //still called when character destroyed
            if (_worker as Object == null || _target as Object == null)
            {
                return;
            }
            // Danger between the worker's road point and the target cancels the target's
            // interaction instead of changing state here.
            if (CWaypoints.Instance.GetRoadDangerousPoint(_worker.CharacterController.CurrentRoadPoint,
                _target.RoadPoint) != null)
            {
                _target.CancelInteraction();
            }
        }
    }
}
