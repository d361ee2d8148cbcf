/*
 * Watches a set of lamps and fires a completion event once their current states match a required
 * multiset of colours. Start subscribes to each lamp's state-change event, and every change
 * re-runs the check until the quest is completed.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Interactable;
using UnityEngine;
using UnityEngine.Events;

namespace game {
    [System.Serializable]
    public class PillarsQuestDict : UnitySerializedDictionary<InteractableObject, LampsQuest.LampColors> {}
    
    public class LampsQuest : MonoBehaviour {
        public enum LampColors {
            Red,
            Green,
            Yellow,
        }
        

        public List<LampColors> RequiredColors;

        public List<InteractableObject> Lamps;

        public UnityEvent OnQuestCompleted = new UnityEvent();

        private bool _questCompleted;

        /// <summary>
        /// Maps lamp state names to colours; a lamp in any other state blocks completion.
        /// </summary>
        private readonly ReadOnlyDictionary<string, LampColors> StateNameToLampColorDict =
            new ReadOnlyDictionary<string, LampColors>(new Dictionary<string, LampColors> {
                { "red", LampColors.Red },
                { "green", LampColors.Green },
                { "yellow", LampColors.Yellow }
            });

        private void Start() {
            foreach (var lamp in Lamps) {
                lamp.StatesApi.OnNewCurrentState.AddListener(OnQuestPillarNewState);
            }
        }
        
        private void OnQuestPillarNewState(StateInfo stateInfo) {
            if (_questCompleted) {
                return;
            }

            CheckQuestCompletion();
        }

        /// <summary>
        /// Removes each lamp's colour once from a copy of RequiredColors, and completes when
        /// nothing remains. For example, required [Red, Red, Green] with lamps red, green and
        /// yellow leaves [Red], so the quest stays open. Extra colours that are not required are
        /// ignored.
        /// </summary>
        private void CheckQuestCompletion() {
            var colorsList = new List<LampColors>(RequiredColors);
            foreach (var lamp in Lamps) {
                var stateName = lamp.CurrentStateData.StateName;
                if (!StateNameToLampColorDict.ContainsKey(stateName)) {
                    return;
                }

                var color = StateNameToLampColorDict[stateName];
                colorsList.Remove(color);
            }
            
            if (colorsList.Count == 0) {
                // Set before invoking, so listeners that change lamp states cannot trigger the
                // event a second time.
                _questCompleted = true;
                OnQuestCompleted.Invoke();
            }
        }
    }
}
