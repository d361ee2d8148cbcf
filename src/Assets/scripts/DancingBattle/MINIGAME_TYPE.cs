/*
 * Lists the two minigame kinds, MG_POTIONCRAFT and MG_DANCING_BATTLE.
 */
namespace game
{
    public enum MINIGAME_TYPE
    {
        MG_POTIONCRAFT,
        MG_DANCING_BATTLE
    }
}
