/*
 * A goblin thief whose main state is GoblinThiefWaitState. StartPoint keeps the road point it held
 * on its first call to GoToMainState. IsWorkTarget tracks whether a worker has been sent to it: a
 * click sets it from the check marker, and a cancelled interaction or an arriving worker clears
 * it. When a worker arrives, the 2D collider is turned off and the goblin is detained.
 */
using System.Collections.Generic;
using Interactable;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    public class GoblinThief : CEnemy
    {
        public float DetentionTime = 3f;
        public float CycleCooldown = 10f;
        public float InitialDelay;
        public List<InteractableObject> Targets = new List<InteractableObject>();
        public UnityEvent OnGoblinScared = new UnityEvent();
        public new Collider2D collider;

        public bool FirstDelayPassed { get; set; }
        public bool IsWorkTarget { get; set; }
        public Point StartPoint { get; private set; }
        public ResourceList StolenResources { get; } = new ResourceList();

        protected override void Init()
        {
            CancelInteractionDelegates.Add(() => IsWorkTarget = false);
            base.Init();
        }

        public override void GoToMainState()
        {
            StartPoint ??= CharacterController.CurrentRoadPoint;
            StateMachine.SetState(new GoblinThiefWaitState(this));
        }

        protected override void HandleInteraction()
        {
            base.HandleInteraction();
            // The base shows the marker only when the click passed every test and was paid for, so
            // the marker tells whether targeting succeeded.
            IsWorkTarget = CheckMarker.activeSelf;
        }

        public override void OnWorkerArrived(IWorker hero)
        {
            CheckMarker.SetActive(false);
            IsWorkTarget = false;
            collider.enabled = false;
            StateMachine.SetState(new GoblinDetainedState(this, hero));
        }
    }
}
