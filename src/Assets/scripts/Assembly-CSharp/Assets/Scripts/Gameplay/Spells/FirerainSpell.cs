/*
 * Drops a random batch of inactive flame objects from above onto their places. Start records each
 * flame's DangerWeight in a list kept index-aligned with Flames. Activate picks candidates, and
 * each chosen flame runs its own fall coroutine that restores the recorded weight when it lands.
 */
using System.Collections;
using System.Collections.Generic;
using Interactable;
using UnityEngine;

namespace game {
    public class FirerainSpell : MonoBehaviour {
        public List<InteractableObject> Flames;
        public int ActivatePerCycle = 5;
        public float FlameFallAnimationTime = 0.5f;
        /// <summary>
        /// Holds the weights captured in Start, before any activation, so Flames must not be
        /// reordered afterward.
        /// </summary>
        private List<int> flamesWeight = new List<int>();

        private void Start() {
            foreach (var flame in Flames) {
                flamesWeight.Add(flame.DangerWeight);
            }
        }

        public void Activate() {
            var flames = new List<InteractableObject>(Flames);
            var flamesDangerWeight = new List<int>(flamesWeight);
            
            var activateCounter = ActivatePerCycle;
            // Draws without replacement. Only inactive flames use up the budget, so with eight
            // flames, three already lit and a budget of five, all five unlit flames start falling.
            while (flames.Count > 0 && activateCounter > 0) {
                var rand = Random.Range(0, flames.Count);
                var flame = flames[rand];
                var flameDangerWeight = flamesDangerWeight[rand];
                flames.RemoveAt(rand);
                // Removing the same index from both lists keeps each flame paired with its own
                // weight.
                flamesDangerWeight.RemoveAt(rand);
                if (!flame.gameObject.activeSelf) {
                    activateCounter--;
                    StartCoroutine(ActivateFlame(flame, flameDangerWeight));
                }
            }
        }

        IEnumerator ActivateFlame(InteractableObject flame, int dangerWeight) {
            flame.gameObject.SetActive(true);
            flame.ResetMe();
            var animator = flame.gameObject.GetComponentInChildren<Animator>();
            animator?.Rebind();
            animator?.Play("stand_0");
            var initialPos = flame.transform.position;
            flame.transform.position += new Vector3(0, 20, 0);
            // The flame is lifted 20 units, so with a 0.5 s fall time the speed is 40 units per
            // second.
            var speed = Vector3.Distance(initialPos, flame.transform.position) / FlameFallAnimationTime;
            var time = 0f;
            while (time < FlameFallAnimationTime) {
                time += Time.deltaTime;
                flame.transform.position =
                    Vector3.MoveTowards(flame.transform.position, initialPos, speed * Time.deltaTime);
                yield return null;
            }

            // The weight and exact position are applied only after the fall, and the snap removes
            // any leftover distance from the last frame.
            flame.DangerWeight = dangerWeight;
            flame.transform.position = initialPos;
            yield break;
        }
    }
}
