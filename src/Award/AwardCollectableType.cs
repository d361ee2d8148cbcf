/*
 * Enumerates the collectable counters that awards are tied to, plus NONE.
 */
namespace game
{
    public enum AwardCollectableType
    {
        NONE,
        CATCH_X_SHEEP,
        ESCORT_X_CARAVANS,
        KILL_X_SKELETONS_HERO,
        KILL_X_TIGERS_HERO
    }
}
