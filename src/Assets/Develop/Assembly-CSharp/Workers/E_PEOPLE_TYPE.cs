/*
 * Lists the kinds of people a worker can be. CUnitController filters workers by this value and
 * matches it against the type a target requires.
 */
namespace game
{
    public enum E_PEOPLE_TYPE
    {
        E_WORKER,
        E_HERO,
        E_DOG,
        E_AXEMAN,
        E_GREMLIN,
        E_GREMLIN_BIG,
        E_MAGIC_BOOK,
        E_MERCENARY,
        E_MILITIA,
        E_RAVEN,
        E_TIME,
        E_VILLAGER,
        E_WIFE
    }
}
