/*
 * Shortens the cooldown of every object tagged "Field" for the duration of the altar's cast. The
 * coroutine reads the work time of the altar's "cast_duration" state and resets fields that are in
 * the "blocked" state. It also shortens each field's "cooldown" state and shows its "leafs" child.
 * After the wait, it adds the same time back and hides the leafs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Interactable;
using UnityEngine;

namespace game {
    public class DecreaseCooldownSpell : MonoBehaviour {
        public float CooldownDecreaseTime = 8f;
        private InteractableObject _altar;

        private void Awake() {
            _altar = GetComponent<InteractableObject>();
        }

        public void Activate() {
            StartCoroutine(SpellCoroutine());
        }

        private IEnumerator SpellCoroutine() {
            var castTime = _altar.StatesApi.GetStateByName("cast_duration").WorkTime;
            // The field list is taken once, so fields that appear during the cast are neither
            // shortened nor restored.
            var tempFields = GameObject.FindGameObjectsWithTag("Field");
            var fieldsIO = tempFields.Select(t => t.GetComponent<InteractableObject>()).ToList();
            
            fieldsIO.ForEach(o => {
                if (o.StatesApi.CurrentStateData.StateName == "blocked") {
                    // Resetting blocked fields is not undone after the cast.
                    o.StatesApi.ResetMe();
                }
                o.StatesApi.ChangeStateDuration("cooldown", -CooldownDecreaseTime);
                o.transform.Find("leafs")?.gameObject.SetActive(true);
            });

            yield return new WaitForSeconds(castTime);
            
            fieldsIO.ForEach(o => {
                // Restoring by the same positive amount undoes the earlier change only if
                // CooldownDecreaseTime is unchanged during the wait.
                o.StatesApi.ChangeStateDuration("cooldown", CooldownDecreaseTime);
                o.transform.Find("leafs")?.gameObject.SetActive(false);
            });
        }
    }
}
