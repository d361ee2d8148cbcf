/*
 * Fires enable and disable events when the level's weather switches to or away from a target
 * weather. It subscribes to the weather controller's change event in Awake.
 */
using UnityEngine;

namespace game
{
    public class WeatherActivationProcessor : MonoBehaviour
    {
        [SerializeField] private WeatherTypes TargetWeather;
        [SerializeField] private WeatherActivationEvents _activationEvents;

        private WeatherTypes PrevWeather;
        
        private WeatherController _weatherController;
        
        private bool _isWeatherActive = false;
        
        private void Awake()
        {
            _weatherController = CLevelController.Instance.WeatherController;
            _weatherController.OnWeatherChange.AddListener(OnWeatherChange);
        }

        private void OnWeatherChange(WeatherTypes weatherType)
        {
            // A change to the target while the target was already the previous weather restarts
            // the effect by firing disable and then enable.
            if (weatherType == TargetWeather && PrevWeather == TargetWeather)
            {
                _activationEvents.OnDisable.Invoke();
                _activationEvents.OnEnable.Invoke();
            }
            else
            {
                // Otherwise, enable fires only when entering the target, and disable fires once
                // when leaving it. Changes between two non-target weathers fire nothing.
                if (weatherType == TargetWeather && !_isWeatherActive)
                {
                    _isWeatherActive = true;
                    _activationEvents.OnEnable.Invoke();
                }
                else if (_isWeatherActive)
                {
                    _isWeatherActive = false;
                    _activationEvents.OnDisable.Invoke();
                }
            }
            // Stored after the checks so the next change can compare against it. It starts at the
            // enum's default value.
            PrevWeather = weatherType;
        }
    }
}
