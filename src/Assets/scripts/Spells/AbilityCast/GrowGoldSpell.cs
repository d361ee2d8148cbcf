/*
 * Puts each object tagged GrowGold into its grow state and starts its manual time state, unless it
 * is already mid-transition.
 */
using System.Linq;
using Interactable;
using UnityEngine;

namespace game
{
    public class GrowGoldSpell : MonoBehaviour
    {
        public void Cast()
        {
            // A tagged object without an InteractableObject yields null and fails at the
            // transition check.
            GameObject.FindGameObjectsWithTag("GrowGold")
                .Select(obj => obj.GetComponent<InteractableObject>()).ToList().ForEach(obj =>
                {
                    if (!obj.CurrentStateData.Transition.InProgress)
                    {
                        obj.StatesApi.ForwardToState("grow");
                        obj.ActivateManualTimeState();
                    }
                });
        }
    }
}
