/*
 * Runs the level's weather. Awake copies the weather list from the level config and waits for the
 * level to start. At start, no entries means nothing happens, one entry is set permanently, and
 * more entries are rotated by WeatherCoroutine, each for its WeatherCycleLength in seconds. Every
 * switch goes through SetWeather, which raises the old weather's OnDisable, then OnWeatherChange,
 * then the new weather's OnEnable. RemoveWeather can drop an entry mid-level and falls back to an
 * endless day weather when the active one is removed.
 */
using System.Collections;
using System.Collections.Generic;
using Interactable;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    public class WeatherController : MonoBehaviour
    {
        public readonly WeatherChangeEvent OnWeatherChange = new WeatherChangeEvent();
        
        /// <summary>
        /// Reports NONE until a weather has been set.
        /// </summary>
        public WeatherTypes ActiveWeather => _activeWeather?.Type ?? WeatherTypes.NONE;
        /// <summary>
        /// With 30 s passed in a 60 s weather this gives 0.5; with one weather or none it is fixed
        /// at 1.
        /// </summary>
        public float ActiveWeatherNormalizedTime
        {
            get
            {
                if (_weathers.Count > 1)
                    return _currentWeatherActiveTime / _weathers[_currentWeatherIndex].WeatherCycleLength;
                return 1f;
            }
        }

        private readonly List<WeatherData> _weathers = new List<WeatherData>();
        private WeatherData _activeWeather;

        private CLevelController _levelController;
        private CLevelConfig _levelConfig;
        
        private Coroutine _weatherCoroutine;

        private int _currentWeatherIndex = 0;
        private float _currentWeatherActiveTime = 0f;


        public void SetDayWeather()
        {
            // This entry is never added to _weathers; its 99999-second length stands for no end.
            var dayWeather = new WeatherData
            {
                Type = WeatherTypes.DAY,
                WeatherCycleLength = 99999, //inf
                ActivationEvents = new WeatherActivationEvents()
            };
            SetWeather(dayWeather);
        }

        public void RemoveWeather(WeatherTypes targetWeather)
        {
            foreach (var w in _weathers)
            {
                if (w.Type == targetWeather)
                {
                    // An active weather among others is skipped first, so the coroutine can move
                    // on before the entry is taken out.
                    if (w.Type == _activeWeather.Type && _weathers.Count > 1)
                    {
                        this.SkipCurrentWeather();
                        // The retry runs 0.1 s later, after the coroutine has advanced to another
                        // weather, so it reaches the removal branch.
                        StartCoroutine(DoAfterDelay(() => RemoveWeather(targetWeather), 0.1f));
                    }
                    else
                    {
                        // Keeps the index on the same upcoming entry: with [A,B,C] and index 2,
                        // removing A turns the index to 1, which is still C.
                        if (_weathers.IndexOf(w) < _currentWeatherIndex)
                            _currentWeatherIndex--;
                        _weathers.Remove(w);
                        if (w.Type == _activeWeather.Type)
                        {
                            if (_weatherCoroutine != null)
                                StopCoroutine(_weatherCoroutine);
                            SetDayWeather();
                        }
                        // Returning right after Remove keeps the foreach from continuing over a
                        // list that has just changed.
                        return;
                    }
                }
            }
        }
        
        public void RemoveBreakWeather ()
        {
            RemoveWeather(WeatherTypes.BREAK);
        }

        public void RemoveDroughtWeather()
        {
            RemoveWeather(WeatherTypes.DROUGHT);
        }

        private IEnumerator DoAfterDelay(System.Action action, float delay)
        {
            yield return new WaitForSeconds(delay);
            action();
            yield return null;
        }

        private void SetWeather(WeatherData weatherData)
        {
            // Re-setting the same instance skips its OnDisable, so only a real change turns the
            // old weather off.
            if (_activeWeather != null)
                if (_activeWeather != weatherData)
                    _activeWeather.ActivationEvents.OnDisable.Invoke();
            
            _activeWeather = weatherData;
            OnWeatherChange.Invoke(ActiveWeather);
            weatherData.ActivationEvents.OnEnable.Invoke();
        }
        
        private void Awake()
        {
            _levelController = CLevelController.Instance;
            _levelConfig = _levelController.GetLevelConfig();
            // Entries are copied into a local list, so later removals leave the config's own list
            // intact.
            _weathers.AddRange(_levelConfig.WeatherCycles);

            _levelController.OnLevelStarted.AddListener(OnLevelStarted);
        }

        private void OnLevelStarted()
        {
            switch (_weathers.Count)
            {
                case 0: return;
                case 1: SetWeather(_weathers[_currentWeatherIndex]); return;
                default: _weatherCoroutine = StartCoroutine(WeatherCoroutine()); return;
            }
        }

        private IEnumerator WeatherCoroutine()
        {
            while (true)
            {
                // Wraps to the first entry after the last, and also after removals shrink the
                // list.
                if (_currentWeatherIndex >= _weathers.Count)
                {
                    _currentWeatherIndex = 0;
                }
                _currentWeatherActiveTime = 0f;
                var weatherData = _weathers[_currentWeatherIndex];
                SetWeather(weatherData);
                // Elapsed time is summed from frame deltas; SkipCurrentWeather ends the wait on
                // the next frame.
                while (_currentWeatherActiveTime < weatherData.WeatherCycleLength && !skipCurrentWeather)
                {
                    _currentWeatherActiveTime += Time.deltaTime;
                    yield return null;
                }
                // The flag is cleared so the next weather runs its full length.
                skipCurrentWeather = false;
                _currentWeatherIndex++;
            }
        }

        private bool skipCurrentWeather = false;

        public void SkipCurrentWeather()
        {
            skipCurrentWeather = true;
        }
    }

    [System.Serializable]
    public class WeatherData
    {
        public WeatherTypes Type;
        /// <summary>
        /// Length in seconds, since WeatherCoroutine compares it with summed Time.deltaTime.
        /// </summary>
        public int WeatherCycleLength = 60;
        public WeatherActivationEvents ActivationEvents;
    }

    [System.Serializable]
    public class WeatherActivationEvents
    {
        public UnityEvent OnEnable = new UnityEvent();
        public UnityEvent OnDisable = new UnityEvent();
    }

    public class WeatherChangeEvent : UnityEvent<WeatherTypes> { }
}
