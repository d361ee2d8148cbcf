/*
 * Activate gives every worker returned by the unit controller a shield effect. Its length is the
 * WorkTime of the "cast_duration" state on this object's InteractableObject.
 */
using Interactable;
using UnityEngine;

namespace game
{
    public class ShieldSpell : MonoBehaviour
    {
        private InteractableObject _altar;
        
        private void Awake()
        {
            _altar = GetComponent<InteractableObject>();
        }

        public void Activate()
        {
            var duration = _altar.StatesApi.GetStateByName("cast_duration").WorkTime;

            CLevelController.Instance.GetUnitController().GetWorkers().ForEach(w => {
                w.CharacterController.ApplyEffect(new ShieldEffect(w.CharacterController, duration));
            });
        }
    }
}
