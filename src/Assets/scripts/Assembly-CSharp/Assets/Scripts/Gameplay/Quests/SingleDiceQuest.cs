/*
 * Rolls a die and shows the face as a sprite. After deadlineCount failed rolls it forces the
 * required number. Start must run before Roll, because Roll uses the cached InteractionController.
 */
using System.Collections;
using System.Collections.Generic;
using Interactable;
using UnityEngine;
using UnityEngine.Events;

namespace game {
    public class SingleDiceQuest : MonoBehaviour {
        [SerializeField]
        private List<Sprite> diceSprites;
        [SerializeField]
        private SpriteRenderer spriteChangeRenderer;
        [SerializeField]
        [Range(1, 6)]
        private int requiredNumber;
        [SerializeField]
        private int deadlineCount;
        [SerializeField]
        private float animationDelay;

        private StateController stateController;
        private InteractionController interactionController;

        public UnityEvent OnRequiredNumberRolled = new UnityEvent();
        
        private void Start() {
            stateController = GetComponent<StateController>();
            interactionController = GetComponent<InteractionController>();
        }

        public void DelayedRoll() {
            StartCoroutine(RollWithDelay());
        }

        public void Roll() {
            // Draws 0 to 5, so the face is rand + 1.
            int rand = Random.Range(0, 6);
            // When the budget of misses is used up, the roll is forced. For example, with
            // deadlineCount 2, two misses bring it to 0 and the third roll hits.
            if (deadlineCount == 0) {
                rand = requiredNumber - 1;
            }
            spriteChangeRenderer.sprite = diceSprites[rand];
            // A face of six grants the award, whether or not it is the required number.
            if (rand == 5) {
                GetComponent<AwardsInterface>().Apply();
            }
            if (rand == requiredNumber - 1) {        
                // A success locks the die, so it cannot be rolled again through interaction.
                interactionController.IsInteractionDisabled = true;
                OnRequiredNumberRolled.Invoke();
            } else {
                deadlineCount--;
            }
        }

        IEnumerator RollWithDelay() {
            yield return new WaitForSeconds(animationDelay);
            Roll();
            yield return null;
        }
    }
}
