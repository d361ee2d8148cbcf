/*
 * Checks that the listed objects are activated in list order, and when the full sequence is right
 * it triggers this object's manual time state. Start subscribes to each listed object's new-state
 * event and treats entry into state index 1 as an activation. Activations are appended to a
 * progress list, which is compared with QuestInteractions position by position. A mismatch calls
 * ActivateManualTimeState on every recorded object and clears the progress.
 */
using System.Collections.Generic;
using Interactable;
using UnityEngine;

namespace game {
    public class GongsQuest : MonoBehaviour {
        [Header("Список объектов для взаимодействия в нужном порядке")]
        public List<InteractableObject> QuestInteractions;

        private InteractableObject _self;
        
        /// <summary>
        /// Holds the activations so far, in order; while the sequence is correct it matches the
        /// start of QuestInteractions.
        /// </summary>
        private List<InteractableObject> _questProgress = new List<InteractableObject>();

        private void Start() {
            _self = GetComponent<InteractableObject>();
            foreach (var interactableObject in QuestInteractions) {
                interactableObject.StatesApi.OnNewCurrentState.AddListener(stateInfo => {
                    if (stateInfo.StateIndex == 1) {
                        OnQuestObjectActivated(interactableObject);
                    }
                });
            }
        }

        void OnQuestObjectActivated(InteractableObject activatedObject) {
            // After full progress, further activations are ignored, because the list is not
            // cleared on completion.
            if (_questProgress.Count == QuestInteractions.Count) return;
            _questProgress.Add(activatedObject);
            // The first activation is not checked when more than one object is needed, so a wrong
            // start is caught only at the second; for order A, B, C, the clicks B then A reset
            // both.
            if (_questProgress.Count == 1 && QuestInteractions.Count > 1) return;

            for (int index = 0; index < _questProgress.Count; index++) {
                if (_questProgress[index] != QuestInteractions[index]) {
                    // The check runs only after appending, so the wrong object itself is included
                    // in the reset.
                    ResetQuestProgress();
                    return;
                }
            }
            
            if (_questProgress.Count == QuestInteractions.Count) {
                OnQuestCompleted();
                return;
            }
        }

        void OnQuestCompleted() {
            _self.ActivateManualTimeState();
        }

        void ResetQuestProgress() {
            foreach (var obj in _questProgress) {
                Debug.Log(obj.gameObject.name);
                obj.ActivateManualTimeState();
            }
            _questProgress.Clear();
        }
    }
}
