/*
 * Starts the doe in its main state and switches it to the captured state once every state of its
 * interactable object has finished. While the main state is active, each frame finds workers with
 * the IScare interface inside the threat sphere and scares them.
 */
using System.Collections.Generic;
using Interactable;
using UnityEngine;
using UnityEngine.Events;

namespace game {
    public class KireneanDoe : CharacterController {
        public SphereCollider ThreatZoneCollider;
        public List<KireneanDoePointConfig> PointsConfig = new List<KireneanDoePointConfig>();

        [HideInInspector]
        public InteractableObject InteractableObject;
        [HideInInspector]
        public int CurrentPointIndex;

        private CUnitController _uc;

        private void Start() {
            InteractableObject = GetComponent<InteractableObject>();
            StateMachine.SetState(new KireneanDoeMainState(this));
            InteractableObject.StatesApi.OnAllStatesFinished.AddListener(() => {
                StateMachine.SetState(new KireneanDoeCapturedState(this));
            });
        }

        private void Update() {
            // An exact type comparison, so a subclass of the main state would not scare workers.
            if (StateMachine.CurrentState.GetType() == typeof(KireneanDoeMainState)) {
                var collider = ThreatZoneCollider;
                // The center is converted to world space, but the radius is passed unscaled.
                UnitController.GetWorkersInZoneWithInterface<IScare>(collider.transform.TransformPoint(collider.center),
                    collider.radius).ForEach(worker => { worker.ScareMe(); });
            }
        }
    }
}
