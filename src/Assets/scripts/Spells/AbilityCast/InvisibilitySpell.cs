/*
 * Activate gives every worker of type E_WORKER an invisibility effect. Its length is the WorkTime
 * of the "cast_duration" state on this object's InteractableObject, read again on each call.
 */
using Interactable;
using UnityEngine;

namespace game
{
    public class InvisibilitySpell : MonoBehaviour
    {
        private InteractableObject _altar;

        private void Awake()
        {
            _altar = GetComponent<InteractableObject>();
        }

        public void Activate()
        {
            var duration = _altar.StatesApi.GetStateByName("cast_duration").WorkTime;
            
            CLevelController.Instance.GetUnitController().GetWorkers(E_PEOPLE_TYPE.E_WORKER).ForEach(w => {
                w.CharacterController.ApplyEffect(new InvisibilityEffect(w.CharacterController, duration));
            });
        }
    }
}
