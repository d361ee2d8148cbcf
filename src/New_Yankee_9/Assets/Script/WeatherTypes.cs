/*
 * Enumerates weather kinds: NONE plus four named values.
 */
namespace game
{
    public enum WeatherTypes
    {
        NONE,
        DAY,
        MOON,
        BREAK,
        DROUGHT
    }
}
