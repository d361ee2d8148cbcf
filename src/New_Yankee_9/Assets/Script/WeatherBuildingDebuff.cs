/*
 * Applies a weather-linked penalty to TargetBuilding. Start records the building's original work
 * cycle length, subscribes to weather changes, and then hides and disables this object. The object
 * stays subscribed, so OnWeatherChange can re-enable it when its weather arrives. Activate either
 * stretches the building's cycle by WorkTimeMultiplier and turns its progress bar red, or, for
 * BREAK weather, blocks the building. Deactivate undoes the change using the recorded length.
 */
using Interactable;
using UnityEngine;

namespace game
{
    public class WeatherBuildingDebuff : MonoBehaviour
    {
        public YankeeBuilding TargetBuilding;
        public float WorkTimeMultiplier = 2;
        
        [SerializeField] private WeatherTypes _weatherType;

        private bool _firstStart = true;
        
        private InteractableObject _interactableObject;
        private float _buildingInitialCycleLength;

        private void Start()
        {
            if (TargetBuilding == null)
            {
                Debug.LogError("WeatherBuildingDebuff component TargetBuilding is null.");
                return;
            }
            // Cached before any debuff alters it, so Deactivate restores the exact base value.
            _buildingInitialCycleLength = TargetBuilding.WorkCycleLength;
            _interactableObject = GetComponent<InteractableObject>();
            
            var weatherController = CLevelController.Instance.WeatherController;
            weatherController.OnWeatherChange.AddListener(OnWeatherChange);

            if (_firstStart)
            {
                _firstStart = false;
                _interactableObject.MainImage.DisableRenderers();
                gameObject.SetActive(false);
            }
        }

        private void OnWeatherChange(WeatherTypes weatherType)
        {
            // The object is shown again only for its own weather type and only while the building
            // component is enabled; its interactable restarts from the "init" state.
            if (!gameObject.activeSelf
                && TargetBuilding.enabled            
                && weatherType == _weatherType)
            {
                gameObject.SetActive(true);
                _interactableObject.StatesApi.SetStateByName("init");
            }
            else if (gameObject.activeSelf
                    && _weatherType != WeatherTypes.BREAK)
            {
                // Once shown, any further weather change removes a non-BREAK debuff: the building
                // is restored before the object is hidden. A shown BREAK debuff ignores weather
                // changes.
                Deactivate();
                _interactableObject.CancelInteraction();
                gameObject.SetActive(false);
            }
        }

        public void Activate()
        {
            if (_weatherType != WeatherTypes.BREAK)
            {
                // e.g. a 10-second cycle with the default multiplier of 2 becomes 20 seconds.
                TargetBuilding.WorkCycleLength = _buildingInitialCycleLength * WorkTimeMultiplier;
                TargetBuilding.GetComponentInChildren<CProgressBar>(true).SetBarColor(Color.red);
            }
            else
                TargetBuilding.BlockBuilding();
        }

        private void Deactivate()
        {
            if (_weatherType != WeatherTypes.BREAK)
            {
                TargetBuilding.WorkCycleLength = _buildingInitialCycleLength;
                TargetBuilding.GetComponentInChildren<CProgressBar>(true).SetDefaultBarColor();
            }
            else
                TargetBuilding.FreeBuilding();
        }
    }
}
