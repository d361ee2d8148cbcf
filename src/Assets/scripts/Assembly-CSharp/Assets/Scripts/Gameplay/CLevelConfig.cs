/*
 * Serializable level settings, which here hold only the list of weather cycles.
 */
using System;
using System.Collections.Generic;

namespace game
{
    [Serializable]
    public class CLevelConfig
    {
        public List<WeatherData> WeatherCycles = new List<WeatherData>();
    }
}
