/*
 * Advances ducks whose current state name matches a requested color. Activate checks the color
 * against a fixed table of state names, then calls NextState on each duck whose current state maps
 * to the same color. DucksQuestDict pairs interactable objects with colors in a serializable
 * dictionary.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Interactable;
using UnityEngine;

namespace game {
    [System.Serializable]
    public class DucksQuestDict : UnitySerializedDictionary<InteractableObject, DucksQuest.DucksColors> {}
    
    
    public class DucksQuest : MonoBehaviour {
        [System.Serializable]
        public enum DucksColors {
            Red,
            Green,
            Blue,
        }

        public List<InteractableObject> Ducks;
        private bool _questCompleted;

        /// <summary>
        /// The lookup uses the default string comparer, so names must match exactly, including
        /// case.
        /// </summary>
        private readonly ReadOnlyDictionary<string, DucksColors> StateNameToDuckColorDict =
            new ReadOnlyDictionary<string, DucksColors>(new Dictionary<string, DucksColors> {
                { "red", DucksColors.Red },
                { "green", DucksColors.Green },
                { "blue", DucksColors.Blue }
            });
        
        public void Activate(string color) {
            // An unknown color logs an error and leaves every duck unchanged.
            if (!StateNameToDuckColorDict.ContainsKey(color)) {
                Debug.LogError("DucksQuests:Activate - missing color");
                return;
            }

            foreach (var duck in Ducks) {
                // Ducks with no current state data are skipped.
                if (duck.CurrentStateData != null) {
                    var curName = duck.CurrentStateData.StateName;
                    // Each color has one name, so this holds only when curName equals color; for
                    // example, Activate("green") advances only ducks in the "green" state.
                    if (StateNameToDuckColorDict.ContainsKey(curName) && 
                        StateNameToDuckColorDict[curName] == StateNameToDuckColorDict[color]) {
                        duck.StatesApi.NextState();
                    }
                }
            }
        }
    }
}
