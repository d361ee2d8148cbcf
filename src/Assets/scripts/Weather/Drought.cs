/*
 * Lengthens the parent field's "cooldown" state while drought weather is on. Start finds the
 * field, records its original cooldown work time, subscribes to weather changes and hides this
 * object. OnWeatherChange shows the object on DROUGHT and resets its own interactable to "init".
 * On any other weather it restores the cooldown, cancels the interaction and hides the object
 * again.
 */
using Interactable;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    public class Drought : MonoBehaviour
    {
        /// <summary>
        /// Seconds added to the field's original cooldown by Activate; with an original of 5 and
        /// this at 10, the cooldown becomes 15.
        /// </summary>
        public float CooldownIncreaseTime = 10f;
        private InteractableObject _field;
        private InteractableObject _interactableObject;
        private float _initialCooldownTime;
        private bool _firstStart = true;
        private void Start()
        {
            // The search starts at the parent transform and walks up, so this object's own
            // InteractableObject is skipped.
            _field = transform.parent.GetComponentInParent<InteractableObject>();
            if (_field == null || !_field.gameObject.CompareTag("Field"))
            {
                Debug.LogError("Drought component failed to find parent Field object.");
                return;
            }
            _interactableObject = GetComponent<InteractableObject>();
            _initialCooldownTime = _field.StatesApi.GetStateByName("cooldown").WorkTime;
            CLevelController.Instance.WeatherController.OnWeatherChange.AddListener(OnWeatherChange);

            if (_firstStart)
            {
                _firstStart = false;
                // The object is hidden only after subscribing, and the listener stays registered
                // while it is inactive, so a later DROUGHT event can show it again.
                gameObject.SetActive(false);
            }
        }

        private void OnWeatherChange(WeatherTypes weatherType)
        {
            if (weatherType == WeatherTypes.DROUGHT)
            {
                gameObject.SetActive(true);
                _interactableObject.StatesApi.SetStateByName("init");
            }
            else
            {
                // Only a visible drought restores the cooldown, so weather changes while it is
                // hidden leave the field untouched.
                if (gameObject.activeSelf)
                {
                    Deactivate();
                    _interactableObject.CancelInteraction();
                    gameObject.SetActive(false);
                }
            }
        }

        public void Activate()
        {
            _field.StatesApi.GetStateByName("cooldown").WorkTime = _initialCooldownTime + CooldownIncreaseTime;
        }
        
        public void Deactivate()
        {
            _field.StatesApi.GetStateByName("cooldown").WorkTime = _initialCooldownTime;
        }
    }
}
