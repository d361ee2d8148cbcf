/*
 * Counts down a sub-objective as target objects finish transitions into the state named
 * TargetStateName, and completes it at zero. Init sets the counter and subscribes to each object's
 * transition-start event. Each matching transition then gets a finish listener that records its
 * state and decrements the counter. With CanRollback, when a recorded state becomes current again,
 * its record is removed and the counter goes back up.
 */
using System.Collections.Generic;
using Interactable;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace game {
    public class CSubObjectiveStateFinished : CSubObjective {
        public string TargetStateName;
        public List<InteractableObject> TargetObjects;

        [Header("Leave empty if TargetCount = number of objects in the list (almost all cases)")]
        public int TargetCount;

        public bool CanRollback;

        private readonly HashSet<StateData> _finishedStates = new HashSet<StateData>();

        public override int InEditorCounter => TargetCount > 0 ? TargetCount : TargetObjects.Count;

        public override void Init(CObjective cObjective) {
            base.Init(cObjective);
            // A positive TargetCount overrides the list size, while zero or less means every
            // listed object must finish; for example, 5 objects with TargetCount 0 gives Counter
            // 5.
            Counter = TargetCount > 0 ? TargetCount : TargetObjects.Count;
            foreach (var targetObject in TargetObjects) {
                targetObject.StatesApi.OnStateTransitionStarted.AddListener(OnStateTransitionStarted);
                if (CanRollback) {
                    targetObject.StatesApi.OnNewCurrentState.AddListener(stateInfo => {
                        // Remove returns true only for a state already recorded as finished, so a
                        // state that was never counted cannot raise the counter.
                        if (stateInfo.State.StateName == TargetStateName && _finishedStates.Remove(stateInfo.State)) {
                            IncreaseCounter();
                        }
                    });
                }
            }
        }

        private void OnStateTransitionStarted(StateTransition transition) {
            // Transitions that start after completion get no finish listener.
            if (IsCompleted || transition.State.StateName != TargetStateName) {
                return;
            }
            // The decrement happens when the transition finishes, not when it starts.
            transition.OnTransitionFinished.AddListener(_ => {
                _finishedStates.Add(transition.State);
                DecreaseCounter();
                if (Counter == 0) {
                    Complete();
                }
            });
        }
    }
}
