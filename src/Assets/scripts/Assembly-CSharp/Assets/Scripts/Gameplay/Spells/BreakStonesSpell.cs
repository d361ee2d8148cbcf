/*
 * Forces every object tagged Stone to its final state and spawns dust at each one.
 */
using System.Linq;
using UnityEngine;

namespace game {
    public class BreakStonesSpell : MonoBehaviour {
        public GameObject DustPrefab;

        public void Activate() {
            // Assumes each tagged object has an InteractableObject; otherwise the loop meets a
            // null entry.
            var tempStones = GameObject.FindGameObjectsWithTag("Stone").Select(obj => obj.GetComponent<Interactable.InteractableObject>()).ToList();
            
            foreach (var stone in tempStones) {
                stone.CancelInteraction();
                // The stone is locked before its state changes, so the player cannot start a new
                // interaction on it.
                stone.MouseEvents.IsInteractionDisabled = true;
                
                var dustObj = Instantiate(DustPrefab);
                var position = stone.transform.position;
                // Places the dust one unit lower on z than the stone, so the two differ in depth.
                position.z -= 1;
                dustObj.transform.position = position;
                
                stone.StatesApi.ForwardToState(stone.StatesApi.StatesCount - 1);
                // The progress is added after the jump, so it applies to the transition that is
                // current in the last state.
                stone.StatesApi.AddCurrentTransitionProgress(1000);
            }
        }
    }
}
