/*
 * Drives a carpet worker through its state machine. Init takes the nearest waypoint as home, finds
 * the CarpetWorkplaceController above it and enters EmptyState. AddTarget records a target and
 * flies to it, and StopWorking drops the target and moves back.
 */
using Interactable;
using UnityEngine;

namespace game
{
    public class CarpetWorker : AbstractWorker
    {
        public CarpetWorkplaceController WorkplaceController { get; private set; }
        public InteractableObject WaitForClickInteractable;


        public GameObject BagObject;


        public override bool IsFree()
        {
            // This is an exact type comparison, so subclasses of EmptyState do not count as free.
            return CharacterController.StateMachine.CurrentState.GetType() == typeof(EmptyState);
        }

        public override void ToDefaultState()
        {
            CharacterController.StateMachine.SetState(new EmptyState());
        }

        public override void AddTarget(IWorkerTarget target)
        {
            CurrentTarget = target;
            CharacterController.StateMachine.SetState(new FlyingToWork(this, target));
        }

        public override void StopWorking()
        {
            RemoveTarget(CurrentTarget);
            CharacterController.StateMachine.SetState(new CarpetMovingBack(this));
        }

        protected override void Init()
        {
            HomePoint = CWaypoints.Instance.GetNearPoint(transform.position);
            WorkplaceController = GetComponentInParent<CarpetWorkplaceController>();
            
            ToDefaultState();
        }
    }
    
    /// <summary>
    /// Serializable so its fields show in the Unity inspector when it is used as a component field.
    /// </summary>
    [System.Serializable]
    public class WorkerConfig
    {
        public bool VisibleAtHomePoint;
        public float IdleWaitTime;
        public AudioClip AttackOrderReceiveSound;
        public AudioClip OrderReceivedSound;
    }
}
